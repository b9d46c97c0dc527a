namespace com.zenravan.oauth2.Model
{
    /// <summary>
    /// 应用实体
    /// </summary>
    public class App
    {
        /// <summary>
        /// 应用ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 应用名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 应用标题
        /// </summary>
        public string title { get; set; }
    }
}
