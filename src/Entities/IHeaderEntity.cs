namespace Ant.SOA.Core.Entities
{
    /// <summary>
    /// 消息头
    /// </summary>
    internal interface IHeaderEntity
    {
        /// <summary>
        /// Json序列化
        /// </summary>
        string JSONSerialization { get; }

        /// <summary>
        /// 逻辑有效验证
        /// </summary>
        void ValideHeader();

        /// <summary>
        /// 消息授权
        /// </summary>
        void Authorization();
    }
}
