using System.Collections.Generic;
namespace com.zenravan.oauth2.Model
{
    /// <summary>
    /// 用户的域角色
    /// </summary>
    public class DomainUserRole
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
        /// 角色列表
        /// </summary>
        public List<Role> roles { get; set; }
    }

    /// <summary>
    /// 用户的域角色及其权限
    /// </summary>
    public class DomainUserRolePermission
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
        /// 角色及权限
        /// </summary>
        public List<RolePermissions> roles { get; set; }
    }
}
