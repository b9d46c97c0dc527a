using System.Collections.Generic;

namespace com.zenravan.oauth2.Model
{
    /// <summary>
    /// 域及其用户
    /// </summary>
    public class DomainUsers
    {
        /// <summary>
        /// 域
        /// </summary>
        public Domain domain { get; set; }

        /// <summary>
        /// 用户列表
        /// </summary>
        public List<User> users { get; set; }
    }
}
