namespace com.zenravan.oauth2.Model
{
    /// <summary>
    /// 权限实体
    /// </summary>
    public class Permission
    {
        /// <summary>
        /// 权限ID
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// 权限名
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 权限标题
        /// </summary>
        public string title { get; set; }
    }
}
