using System;

namespace Ant.SOA.Core.Enums
{
    /// <summary>
    /// 发出的消息异常
    /// </summary>
    [Obsolete("请使用ResponseCode.MessageError")]
    public enum RspCodeMessageError
    {
        /// <summary>
        /// 签名错误(sign)
        /// </summary>
        C6000 = 6000,

        /// <summary>
        /// 返回结果验证sign错误
        /// </summary>
        C6001 = 6001,

        /// <summary>
        /// 签名错误(无法识别调用者)
        /// </summary>
        C6002 = 6002,

        /// <summary>
        /// 消息头格式错误
        /// </summary>
        C6003 = 6003,

        /// <summary>
        /// 消息体格式错误
        /// </summary>
        C6004 = 6004,

        /// <summary>
        /// 不受理此种请求
        /// </summary>
        C6005 = 6005,

        /// <summary>
        /// 协议版本号错误
        /// </summary>
        C6006 = 6006
    }
}
