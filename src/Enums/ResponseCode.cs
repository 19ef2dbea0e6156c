using Ant.SOA.Core.Attributes;
using System;

namespace Ant.SOA.Core.Enums
{
    /// <summary>
    /// Each nested enum holds one thousand-wide range, and its first digit matches the Start value
    /// on its attribute. For example, NetworkError uses 3000-3999 with Start = 3.
    /// </summary>
    public static  class ResponseCode
    {
        /// <summary>
        /// Pads the numeric value with leading zeros to four characters; for example, 1 gives
        /// "0001" and 3003 stays "3003". Values with more than four digits are returned unchanged.
        /// </summary>
        public static string GetRspCode(this Enum rspCode)
        {
            try
            {
                string code = rspCode.ToString("d");
                while (code.Length < 4)
                {
                    code = String.Format("0{0}", code);
                }
                return code;
            }
            catch (Exception)
            {
                // Any failure, such as a null argument, yields "4000" instead of throwing.
                return ResponseCode.AppError.C4000.ToString("d");
            }
        }

        /// <summary>
        /// 0000-0999 成功类响应码
        /// </summary>
        [SOAResponseCode(Start = 0)]
        public enum Success
        {
            /// <summary>
            /// 请求响应成功
            /// </summary>
            C0000 = 0,
            /// <summary>
            /// 请求响应成功但返回数据为空
            /// </summary>
            C0001 = 1,
        }

        /// <summary>
        /// 1000-1999 请求类响应码
        /// </summary>
        [SOAResponseCode(Start = 1)]
        public enum ParamError
        {
            /// <summary>
            /// 协议头参数为空
            /// </summary>
            C1000 = 1000,
            /// <summary>
            /// 请求参数为空/请求参数不正确
            /// </summary>
            C1001 = 1001,
            /// <summary>
            /// 请求参数错误
            /// </summary>
            C1002 = 1002,
            /// <summary>
            /// 消息包请求体juse值与实际不符
            /// </summary>
            C1003 = 1003,
        }

        /// <summary>
        /// 2000-2999 数据类响应码
        /// </summary>
        [SOAResponseCode(Start = 2)]
        public enum DataError
        {
            /// <summary>
            /// 动态查询失败或者该结果为空
            /// </summary>
            C2000 = 2000,
            /// <summary>
            ///  数据查询失败或者该结果为空
            /// </summary>
            C2001 = 2001,
            /// <summary>
            /// 数据写入/更新失败
            /// </summary>
            C2002 = 2002,
            /// <summary>
            /// 数据插入重复
            /// </summary>
            C2003 = 2003,
            /// <summary>
            /// 数据验证错误
            /// </summary>
            C2004 = 2004,
            /// <summary>
            /// 批量操作失败
            /// </summary>
            C2005 = 2005,
        }

        /// <summary>
        /// 3000-3999 组件类响应码
        /// </summary>
        [SOAResponseCode(Start = 3)]
        public enum NetworkError
        {
            /// <summary>
            /// 网络错误
            /// </summary>
            C3000 = 3000,
            /// <summary>
            /// 连接失败
            /// </summary>
            C3001 = 3001,
            /// <summary>
            /// DNS失败
            /// </summary>
            C3002 = 3002,
            /// <summary>
            /// 请求超时
            /// </summary>
            C3003 = 3003,
        }

        /// <summary>
        /// 4000-4999 应用类响应码。
        /// </summary>
        [SOAResponseCode(Start = 4)]
        public enum AppError
        {
            /// <summary>
            /// 程序异常，需要技术人员维护
            /// </summary>
            C4000 = 4000,
        }

        /// <summary>
        /// 5000-5999 访问响应
        /// </summary>
        [SOAResponseCode(Start = 5)]
        public enum AccessError
        {
            /// <summary>
            /// 访问认证失败
            /// </summary>
            C5000 = 5000,
            /// <summary>
            /// 访问认证过期
            /// </summary>
            C5001 = 5001,
        }

        /// <summary>
        /// 6000-6999 消息包响应码
        /// </summary>
        [SOAResponseCode(Start = 6)]
        public enum MessageError
        {
            /// <summary>
            /// 消息包请求体反序列化失败
            /// </summary>
            C6000 = 6000,
            /// <summary>
            /// 消息包响应头反序列化失败
            /// </summary>
            C6001 = 6001,
            /// <summary>
            /// 消息包请求体反序列化失败
            /// </summary>
            C6002 = 6002,
            /// <summary>
            /// 消息包响应体反序列化失败
            /// </summary>
            C6003 = 6003,
            /// <summary>
            /// 未读取到协议版本
            /// </summary>
            C6004 = 6004,
            /// <summary>
            /// 请求方法不能为空
            /// </summary>
            C6005 = 6005,
            /// <summary>
            /// 程序异常，需要技术人员维护
            /// </summary>
            C6006 = 6006,
        }

        /// <summary>
        /// 7000-7999 配置响应码
        /// </summary>
        [SOAResponseCode(Start = 7)]
        public enum ConfigError
        {
            /// <summary>
            /// SDK配置文件中行不存在或SetnsorEndpointApiUrl配置为空
            /// </summary>
            C7000 = 7000,
            /// <summary>
            /// 客户端SDK配置文件中
            /// appSettings/ConfigurationSection下行
            /// NotifyPeriodInSeconds值小于零
            /// </summary>
            C7001 = 7001,
            /// <summary>
            /// 客户端SDK配置文件中
            /// appSettings/ConfigurationSection下行
            /// MetadataCachingPeriodInSeconds值小于零
            /// </summary>
            C7002 = 7002,
            /// <summary>
            /// 客户端SDK配置文件中
            /// appSettings/ConfigurationSection下行
            /// RequestCachingLifetimeInSeconds值小于零
            /// </summary>
            C7003 = 7003,
            /// <summary>
            /// 应用程序缺少必要的配置项/服务端未配置配置项
            /// </summary>
            C7004 = 7004,
        }

        /// <summary>
        /// 8000-8999为业务级的处理，对应用程序不具有任何通用性，由各个调用的方法来自行界定，以下代码只是建议代码定义，仅供参考
        /// </summary>
        [SOAResponseCode(Start = 8)]
        public enum BusinessError
        {
            /// <summary>
            /// 业务逻辑错误，描述应当由 Desc 或 InnerExceptionMsg来提供
            /// </summary>
            C8000 = 8000,
        }
    }
}
