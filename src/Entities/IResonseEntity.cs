using System;
using System.Xml;

namespace Ant.SOA.Core.Entities
{
    /// <summary>
    /// Body响应基类
    /// </summary>
    public interface IResonseEntity
    {
        /// <summary>
        /// 设置实体的内容
        /// </summary>
        /// <param name="nodeBody"></param>
        [Obsolete("废弃的方法定义，请勿使用")]
        void SetEntity(XmlNode nodeBody);

        /// <summary>
        /// 返回XML格式
        /// </summary>
        /// <returns></returns>
        [Obsolete("废弃的方法定义，请勿使用")]
        string ToXml();
    }
}
