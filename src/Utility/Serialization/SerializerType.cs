namespace Ant.SOA.Core.Utility.Serialization
{
    /// <summary>
    /// 序列化器类型
    /// </summary>
    public enum SerializerType
    {
        /// <summary>
        /// XML序列化器
        /// </summary>
        XML,

        /// <summary>
        /// Json序列化器
        /// </summary>
        JSON
    }
}
