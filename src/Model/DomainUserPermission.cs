using System.Collections.Generic;

namespace com.zenravan.oauth2.Model
{
    /// <summary>
    /// 用户的域权限
    /// </summary>
    public class DomainUserPermission
    {
        /// <summary>
        /// 域
        /// </summary>
        public Domain domain { get; set; }

        /// <summary>
        /// 用户ID
        /// </summary>
        public string user_id { get; set; }

        /// <summary>
        /// 权限列表
        /// </summary>
        public List<Permission> permissions { get; set; }
    }
}
