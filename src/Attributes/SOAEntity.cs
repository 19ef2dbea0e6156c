using System;

namespace Ant.SOA.Core.Attributes
{
    /// <summary>
    ///  SOA实体类标签类
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class SOAEntity : Attribute
    {
        /// <summary>
        /// 保留字段:是否被压缩 XML转为EntityJson后,将CDataJson中此字段压缩后(make to gzip and base64) ToString()
        /// </summary>
        [Obsolete]
        public bool IsCompress { get; set; }
        /// <summary>
        /// 保留字段:是否被加密 XML转为EntityJson后,将CDataJson中此字段加密后(make to des) ToString()
        /// </summary>
        [Obsolete]
        public bool IsEncrypt { get; set; }

        /// <summary>
        /// 编码属性:XML转为EntityJson时,会被特殊处理(压缩&DES加密&OR)
        /// </summary>
        public bool Encodable { get; set; }
    }
}
