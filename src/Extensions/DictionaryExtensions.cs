using System.Collections.Generic;
using System.Net.Http;

namespace com.zenravan.oauth2.Extensions
{
    /// <summary>
    /// Builds request parameters in place: Append changes the dictionary it is given and returns it.
    /// </summary>
    public static class DictionaryExtensions
    {
        public static Dictionary<string, string> Append(this Dictionary<string, string> values, string key, string value)
        {
            values[key] = value;
            return values;
        }

        public static Dictionary<string, string> Append(this Dictionary<string, string> values, Dictionary<string, string> other)
        {
            foreach (KeyValuePair<string, string> pair in other)
                values[pair.Key] = pair.Value;
            return values;
        }

        /// <summary>
        /// key=value pairs joined by &amp;, encoded as a form body is.
        /// </summary>
        public static string ToQueryString(this Dictionary<string, string> values)
        {
            return new FormUrlEncodedContent(values).ReadAsStringAsync().Result;
        }
    }
}
