using System.Collections.Generic;

namespace com.zenravan.oauth2.Model
{
    /// <summary>
    /// 角色和权限对，
    /// </summary>
    public class RolePermissions : Role
    {
        /// <summary>
        /// 权限列表
        /// </summary>
        public List<Permission> permissions { get; set; }
    }
}
