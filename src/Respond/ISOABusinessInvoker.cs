using Ant.SOA.Core.Entities;

namespace Ant.SOA.Core.Respond
{
    /// <summary>
    /// 针对某一请求响应的业务处理类型定义
    /// </summary>
    internal interface ISOABusinessInvoker
    {
        /// <summary>
        /// 响应的业务处理返回的实体对象
        /// </summary>
        IResonseEntity ResponseEntity { get; }
    }
}
