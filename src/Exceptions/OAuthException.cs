using System;

namespace com.zenravan.oauth2.Exceptions
{
    /// <summary>
    /// The server answered with a non-zero code; Message is the server's message.
    /// </summary>
    public class OAuthException : Exception
    {
        public OAuthException(int code, string message) : base(message)
        {
            Code = code;
        }

        /// <summary>
        /// The server's code.
        /// </summary>
        public int Code { get; private set; }
    }
}
