namespace com.zenravan.oauth2.Model
{
    /// <summary>
    /// 角色实体，
    /// </summary>
    public class Role
    {
        /// <summary>
        /// 角色ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 角色名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 角色标题
        /// </summary>
        public string title { get; set; }
    }
}
