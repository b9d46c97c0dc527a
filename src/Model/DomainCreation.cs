namespace com.zenravan.oauth2.Model
{
    /// <summary>
    /// 创建域结果
    /// </summary>
    public class DomainCreation
    {
        /// <summary>
        /// 新域ID
        /// </summary>
        public string domain_id { get; set; }
    }
}
