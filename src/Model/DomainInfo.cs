using System.Collections.Generic;

namespace com.zenravan.oauth2.Model
{
    /// <summary>
    /// 域及其可分配的角色
    /// </summary>
    public class DomainInfo
    {
        /// <summary>
        /// 域
        /// </summary>
        public Domain domain { get; set; }

        /// <summary>
        /// 角色列表
        /// </summary>
        public List<Role> roles { get; set; }
    }
}
