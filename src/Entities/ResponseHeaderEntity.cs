/*
 * Builds the response header: a four-character response code, a description, a response time
 * string, processing start and end times, the responding machine's name and a sequential request
 * id. A code arrives either as a ResponseCode enum value, padded by GetRspCode, or as a string
 * that must be four characters long and parse as an integer. The Init methods reset the code and
 * description for success, empty-success, business-error or any chosen code, and JSONSerialization
 * caches the serialized header on first read.
 */
using Ant.SOA.Core.Attributes;
using Ant.SOA.Core.Config;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Utility;
using Ant.SOA.Core.Utility.Serialization;
using System;
using System.Runtime.Serialization;

namespace Ant.SOA.Core.Entities
{
    /// <summary>
    /// 响应实体头
    /// </summary>
    [DataContract]
    public sealed class ResponseHeaderEntity : IHeaderEntity
    {
        /// <summary>
        /// 响应实体头
        /// </summary>
        /// <param name="rspCode">响应代码</param>
        /// <param name="rspDesc">响应描述信息</param>
        public ResponseHeaderEntity(Enum rspCode, string rspDesc = "")
        {
            RspDesc = rspDesc;
            // GetRspCode pads the enum's numeric value to four digits, so Success.C0001 becomes
            // "0001"; the RspCode setter then checks that it parses as an integer.
            RspCode = rspCode.GetRspCode();
            // Kept as a local time string with millisecond precision, not as a DateTime.
            RspTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            InterfaceProcessStart = DateTime.Now;
            InterfaceProcessEnd = DateTime.Now;
            // A fresh sequential id is generated for each header, independent of any request id.
            ReqUID = IdentityGenerator.NewSequentialGuid();
            DstSystemName = Environment.MachineName;
        }


        /// <summary>
        /// 响应实体头
        /// </summary>
        /// <param name="rspCode">响应代码</param>
        /// <param name="rspDesc">响应描述信息</param> 
        public ResponseHeaderEntity(string rspCode, string rspDesc = "")
        {
            // Length is checked here and digits in the setter: "12" fails here, "12ab" passes here
            // but fails int.TryParse, and "0404" is accepted.
            if (string.IsNullOrWhiteSpace(rspCode) || rspCode.Length != 4)
            {
                throw new SOAException(ResponseCode.AppError.C4000, "RspCode设置错误[未定义的RspCode]");
            }
            RspCode = rspCode;
            RspDesc = rspDesc;
            RspTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            InterfaceProcessStart = DateTime.Now;
            InterfaceProcessEnd = DateTime.Now;
            ReqUID = IdentityGenerator.NewSequentialGuid();
            DstSystemName = Environment.MachineName;
        }

        /// <summary>
        /// 响应实体头
        /// </summary>
        public ResponseHeaderEntity()
        {
            // Leaves RspCode at the "4000" default, RspDesc null and both processing times at
            // DateTime.MinValue.
            RspTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
            ReqUID = IdentityGenerator.NewSequentialGuid();
            DstSystemName = Environment.MachineName;
        }

        /// <summary>
        /// 响应代码
        /// </summary>
        [DataMember]
        public string RspCode
        {
            get
            {
                return _rspCode;
            }
            set
            {
                int rspCode;
                // Only integer parsing is enforced here, so a direct assignment of "7" or "-1"
                // passes, unlike the string constructor's four-character rule.
                if (!int.TryParse(value, out rspCode))
                {
                    throw new SOAException(ResponseCode.AppError.C4000, "RspCode设置错误[未定义的RspCode]");
                }
                _rspCode = value;
            }
        }

        /// <summary>
        /// ToString("d") on 4000 yields "4000" directly; no padding is needed because the value
        /// already has four digits.
        /// </summary>
        private string _rspCode = ResponseCode.AppError.C4000.ToString("d");

        /// <summary>
        /// 响应描述信息
        /// </summary>
        [DataMember]
        public string RspDesc { get; set; }


        /// <summary>
        /// 响应时间
        /// </summary>
        [DataMember]
        public string RspTime
        {
            get;
            private set;
        }


        /// <summary>
        /// 错误详细信息
        /// </summary>
        [DataMember(Name = "RspExMsg")]
        public string RspExceptionMessage { get; set; }

        [DataMember(Name = "RspEx")]
        public string RspException { get; set; }

        /// <summary>
        ///  错误详细信息
        /// </summary>
        [DataMember(Name = "RspInExMsg")]
        public string RspInnerExceptionMessage { get; set; }

        [DataMember(Name = "RspInEx")]
        public string RspInnerException { get; set; }


        /// <summary>
        /// 接口处理请求开始时间
        /// </summary>
        [DataMember(Name = "IProcTimeS")]
        public DateTime InterfaceProcessStart { get; set; }

        /// <summary>
        /// 接口处理请求完成时间
        /// </summary>
        [DataMember(Name = "IProcTimeE")]
        public DateTime InterfaceProcessEnd { get; set; }

        /// <summary>
        /// 目标服务名
        /// </summary>
        [DataMember(Name = "DstName")]
        public string DstSystemName { get; set; }

        /// <summary>
        /// 请求包ID
        /// </summary>
        [DataMember]
        public Guid ReqUID { get; set; }

        public string JSONSerialization
        {
            get
            {
                // Cached after the first read; later changes such as Init calls are not reflected
                // in the cached JSON.
                if (!string.IsNullOrWhiteSpace(_json)) return _json;
                _json = SerializerFactory.ToSerialize(this, SerializerType.JSON);
                return _json;
            }
        }
        private string _json = null;

        public void ValideHeader()
        {

        }

        public void Authorization()
        {

        }

        /// <summary>
        /// 初始化时，判定请求为成功，并设置默认的提示
        /// </summary>
        public void InitSuccess(string desc = "请求处理成功")
        {
            // GetRspCode is called here as a static method with the same result as the extension
            // form: C0000 becomes "0000".
            RspCode = ResponseCode.GetRspCode(ResponseCode.Success.C0000);
            RspDesc = desc;
        }

        /// <summary>
        /// 初始化时，判定请求为成功，但根据业务的描述，可能对返回的结果并不是预期的结果，设置默认的提示
        /// </summary>
        public void InitUnexpected(string desc = "请求处理成功，无预期结果")
        {
            // Code "0001" marks a request that succeeded but did not produce the expected result.
            RspCode = ResponseCode.GetRspCode(ResponseCode.Success.C0001);
            RspDesc = desc;
        }

        /// <summary>
        /// 初始化时，根据业务逻辑，判定设置业务错误，内容由desc的内容来决定
        /// </summary>
        /// <param name="desc">业务描述信息</param>
        public void InitBusinessError(string desc)
        {
            // Business errors always use "8000"; the specific reason is carried only by desc.
            RspCode = ResponseCode.GetRspCode(ResponseCode.BusinessError.C8000);
            RspDesc = desc;
        }

        /// <summary>
        /// 初始化时，按指定代码
        /// </summary>
        /// <param name="code">响应代码</param>
        /// <param name="desc">响应描述信息</param>
        public void InitByCode(Enum code, string desc)
        {
            // A null code falls back to AppError C4000 and a blank desc to a default message, so
            // both fields always end up set.
            if (code == null)
            {
                code = ResponseCode.AppError.C4000;
            }
            if (string.IsNullOrWhiteSpace(desc))
            {
                desc = "初始化ResponseHeader错误";
            }
            RspCode = ResponseCode.GetRspCode(code);
            RspDesc = desc;
        }
    }
}
