namespace Ant.SOA.Core.Enums
{
    /// <summary>
    /// SOA角色类型
    /// </summary>
    public enum SOARoleType
    {
        /// <summary>
        ///API提供者
        /// </summary>
        APIProvider,

        /// <summary>
        /// API调用方
        /// </summary>
        APICaller
    }
}
