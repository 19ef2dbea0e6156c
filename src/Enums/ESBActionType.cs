namespace Ant.SOA.Core.Enums
{
    /// <summary>
    /// 使用Action，定位ESB服务
    /// </summary>
    public enum ESBActionType
    {
        /// <summary>
        /// 授权检查
        /// </summary>
        validate,

        /// <summary>
        /// 日志服务
        /// </summary>
        log,

        /// <summary>
        /// 配置服务
        /// </summary>
        config,

        /// <summary>
        /// 服务端服务
        /// </summary>
        server,

        /// <summary>
        /// 客户端服务
        /// </summary>
        client,

        /// <summary>
        /// 远程实体
        /// </summary>
        entity,

        /// <summary>
        /// 异常日志
        /// </summary>
        exceptionlog,

        /// <summary>
        /// 数据追踪
        /// </summary>
        datatracker,

        /// <summary>
        /// 日志记录服务
        /// </summary>
        logSrv,

        /// <summary>
        /// 当前系统中暴露的接口地址
        /// </summary>
        InterfaceUrl,

        /// <summary>
        /// 返回测试URL
        /// </summary>
        TestUrl,

        /// <summary>
        /// 提交异常信息
        /// </summary>
        HandleException,

        /// <summary>
        /// 返回ESBClient的配置状态
        /// </summary>
        ESBStatus
    }
}
