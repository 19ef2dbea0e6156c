using System;
using Ant.SOA.Core.Config;

namespace Ant.SOA.Core.Entities
{
    /// <summary>
    /// Body请求基类
    /// </summary>
    public interface IRequestEntity
    {
        /// <summary>
        /// 获取Url请求地址
        /// </summary>
        /// <returns></returns>
        UrlConfig GetUrl();

        /// <summary>
        /// 当前类型
        /// </summary>
        Type EntityType { get; }

        /// <summary>
        /// 配置的URL
        /// </summary>
        UrlConfig UrlConfig { get; }

        /// <summary>
        /// 获取契约的命名控件
        /// </summary>
        string Namespace { get; }
    }
}
