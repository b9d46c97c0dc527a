namespace com.zenravan.oauth2.Model
{
    /// <summary>
    /// 域实体
    /// </summary>
    public class Domain
    {
        /// <summary>
        /// 域ID
        /// </summary>
        public string domain_id { get; set; }

        /// <summary>
        /// 域名
        /// </summary>
        public string domain_name { get; set; }

        /// <summary>
        /// 域描述
        /// </summary>
        public string description { get; set; }
    }
}
