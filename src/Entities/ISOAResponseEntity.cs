using System;

namespace Ant.SOA.Core.Entities
{
    /// <summary>
    /// 响应实体的定义
    /// </summary>
    public interface ISOAResponseEntity
    {
        /// <summary>
        /// 消息头
        /// </summary>
        ResponseHeaderEntity Header { get; set; }

        /// <summary>
        /// 请求的Url
        /// </summary>
        string RequestUrl { get; set; }

        /// <summary>
        /// 当前响应是否为请求正确的响应
        /// </summary>
        bool IsRequestSuccess { get; }

        /// <summary>
        /// 发起请求的时间
        /// </summary>
        DateTime RequestTime { get; }

        /// <summary>
        /// 响应的时间
        /// </summary>
        DateTime ResponseTime { get; }

        /// <summary>
        /// 设置Body的类型
        /// </summary>
        Type BodyType { get; set; }

        /// <summary>
        /// 获取请求ID
        /// </summary>
        Guid TransacationID { get; }

        /// <summary>
        /// 获取强类型的Body值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        T GetBody<T>() where T : class ,IResonseEntity;

        /// <summary>
        /// 返回IResonseEntity实现类的真实类型
        /// </summary>
        /// <returns></returns>
        IResonseEntity GetBody();

        /// <summary>
        /// 获取动态类型的Body
        /// </summary>
        /// <returns></returns>
        [Obsolete("废弃的方法请使用GetSOADynamicBody")]
        object GetDynamicBody();

        /// <summary>
        /// 返回动态类型的Body
        /// </summary>
        /// <returns></returns>
        object GetSOADynamicBody();
    }
}
