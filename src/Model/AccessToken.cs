namespace com.zenravan.oauth2.Model
{
    /// <summary>
    /// 访问令牌
    /// </summary>
    public class AccessToken
    {
        /// <summary>
        /// 访问令牌
        /// </summary>
        public string access_token { get; set; }

        /// <summary>
        /// 刷新令牌
        /// </summary>
        public string refresh_token { get; set; }
    }
}
