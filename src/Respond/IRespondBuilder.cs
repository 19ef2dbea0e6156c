using Ant.SOA.Core.Entities;

namespace Ant.SOA.Core.Respond
{
    /// <summary>
    /// 响应对象的内容构造器
    /// </summary>
    internal interface IRespondBuilder
    {
        /// <summary>
        /// 添加消息头
        /// </summary>
        /// <param name="header"></param>
        /// <returns></returns>
        IRespondBuilder AppendHeader(ResponseHeaderEntity header);

        /// <summary>
        /// 添加消息体
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        IRespondBuilder AppendBody(IResonseEntity entity);

        /// <summary>
        /// 获取响应的内容
        /// </summary>
        /// <returns></returns>
        string GetContent();
    }
}
