namespace Ant.SOA.Core.Utility
{
    /// <summary>
    /// SOA系统常量类
    /// </summary>
    public class SOAConst
    {
        /// <summary>
        /// 授权缓存失效时间[默认5分钟]
        /// </summary>
        public const int SOA_Authorization_Cache_Expire_Minutes = 5;

        /// <summary>
        /// 序列化 body -header 分隔标记
        /// </summary>
        public const string SOA_SERIALIZE_SPLITMARK = "#antsoa#";

        /// <summary>
        /// ESB服务命名空间
        /// </summary>
        public const string SOA_ESB_URL_NAMESPACE = "Ant.SOA.ESB";

        /// <summary>
        /// ESB日志服务的命名空间
        /// </summary>
        public const string SOA_ESB_LOG_URL_NAMESPACE = "Ant.SOA.ESB.Log";

        /// <summary>
        /// SOA缓存Key：SOA系统配置缓存的KEY
        /// </summary>
        public const string SOA_CACHE_KEY_CONFIG = "Ant.SOA.Config";

        /// <summary>
        /// 使用该字符串划分接口对应的命名空间和契约名
        /// </summary>
        public const string SOASplitNameSpace = ".entities.";

        /// <summary>
        /// SOA默认配置文档的路径
        /// </summary>
        public const string SOAConfigDefaultPath = @"App_Data\Config\Ant.SOA.Interface.Config";

        /// <summary>
        /// 记录URL配置的临时配置文件
        /// </summary>
        internal const string SOAConfigUrlTempPath = @"App_Data\Config\SOAConfig\Ant.SOA.Interface.Url.Config";

        /// <summary>
        /// 记录权限的临时配置文件
        /// </summary>
        internal const string SOAConfigPermissionTempPath = @"App_Data\Config\SOAConfig\Ant.SOA.Interface.Permission.Config";

        /// <summary>
        /// 所有接口契约的命名空间都是以该字符串开头
        /// </summary>
        public const string SOANamespacePrefixContract = "Ant.SOA.Interface.";

        /// <summary>
        /// 对外提供的协议版本号长度
        /// </summary>
        public const int SOAProtocolVersionLength = 12;
    }
}
