using Ant.SOA.Core.Exceptions;

namespace Ant.SOA.Core.Entities
{
    /// <summary>
    /// 请求实体
    /// </summary>
    internal sealed class SOARequestEntity : ISOARequestEntity
    {
        /// <summary>
        /// 构造实体
        /// </summary>
        /// <param name="header"></param>
        /// <param name="body"></param>
        public SOARequestEntity(RequestHeaderEntity header, IRequestEntity body)
        {
            // Header and body are stored as given, without null checks, and only this class can
            // replace them.
            Header = header;
            Body = body;
        }

        /// <summary>
        /// 实体头
        /// </summary>
        public RequestHeaderEntity Header
        {
            get;
            private set;
        }

        /// <summary>
        /// 实体体
        /// </summary>
        public IRequestEntity Body
        {
            get;
            private set;
        }
    }
}
