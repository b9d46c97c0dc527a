using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace com.zenravan.oauth2.Model
{
    /// <summary>
    /// 用户详情项
    /// </summary>
    public class UserDetail
    {
        /// <summary>
        /// 标题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 值
        /// </summary>
        public string value { get; set; }
    }

    /// <summary>
    /// Date value as the service sends it: a moment plus the time zone it was recorded in. As a
    /// struct it is never null; a missing date reads as DateTime.MinValue with null zone strings.
    /// timezone_type stays a string, so whatever the service puts there is passed through unread.
    /// </summary>
    public struct DateStruct
    {
        /// <summary>
        /// 日期
        /// </summary>
        public DateTime date { get; set; }

        /// <summary>
        /// 时区类型
        /// </summary>
        public string timezone_type { get; set; }

        /// <summary>
        /// 时区
        /// </summary>
        public string timezone { get; set; }
    }

    /// <summary>
    /// 用户实体
    /// </summary>
    public class User
    {
        /// <summary>
        /// 用户ID{ 平台唯一 }
        /// </summary>
        public int user_id { get; set; }

        /// <summary>
        /// 用户名
        /// </summary>
        public string username { get; set; }

        /// <summary>
        /// 注册邮箱{ 平台唯一 }
        /// </summary>
        public string email { get; set; }

        /// <summary>
        /// 注册手机{ 平台唯一 }
        /// </summary>
        public string phone { get; set; }
     
        /// <summary>
        /// 用户详情
        /// </summary>
        public Dictionary<string, UserDetail> details { get; set; }
    }
}
