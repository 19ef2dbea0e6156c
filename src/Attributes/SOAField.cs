using System;

namespace Ant.SOA.Core.Attributes
{
    /// <summary>
    /// SOA实体字段标签类
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class SOAField : Attribute
    {
        /// <summary>
        /// 是否必填
        /// </summary>
        public bool IsRequisite { get; set; }
        /// <summary>
        /// 是否需要被CDATA包围
        /// </summary>
        [Obsolete("无用的属性")]
        public bool IsCdata { get; set; }
        /// <summary>
        /// 字段正则表达式
        /// </summary>
        public string Regex { get; set; }
        /// <summary>
        /// 正则表达式错误的描述
        /// </summary>
        public string RegexDesc { get; set; }
        /// <summary>
        /// 字段的最大长度
        /// </summary>
        public int MaxLength { get; set; }
        /// <summary>
        /// 不在日志中记录此字段
        /// </summary>
        public bool UnSaveLog { get; set; }
        /// <summary>
        /// 本字段是否Base64编码
        /// </summary>
        public bool Base64Encode { get; set; }
    }
}
