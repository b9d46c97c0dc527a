namespace com.zenravan.oauth2.Model
{
    /// <summary>
    /// 设置角色结果
    /// </summary>
    public class SetRoleResult
    {     
        /// <summary>
        /// 域ID
        /// </summary>
        public string domain_id { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public int user_id { get; set; }
    }
}
