/*
 * Carries one monitored SOA request as a log record: identity, entity and method, response code,
 * timing points and exception text, each serialized under a short data member name. The internal
 * constructor fills the request-side fields from a request header and an optional request entity,
 * and callers set the response, timing and exception fields afterwards. Both constructors run the
 * field initializers, so a new record starts with two fresh random Guids and six timestamps equal
 * to its creation time even if no caller overwrites them.
 */
using System;
using System.Runtime.Serialization;
using Ant.SOA.Core.Enums;

namespace Ant.SOA.Core.Entities.ESB
{
    /// <summary>
    /// SOA请求日志实体
    /// </summary>
    [DataContract]
    public sealed class MonitorLogEntity
    {
        /// <summary>
        /// 请求全局标记
        /// </summary>
        [DataMember(Name = "tranId")]
        public Guid TransacationId
        {
            get
            {
                return _transacationId;
            }
            set
            {
                _transacationId = value;
            }
        }
        /// <summary>
        /// Set by Guid.NewGuid when the object is constructed, so each new record has its own
        /// transaction id until a caller assigns a shared one.
        /// </summary>
        private Guid _transacationId = Guid.NewGuid();

        /// <summary>
        /// 获取或设置 ESB协议版本
        /// </summary>
        [DataMember(Name = "pv")]
        public string ProtocolVersion { get; set; }

        /// <summary>
        /// 获取或设置 账户标识
        /// </summary>
        [DataMember(Name = "ai")]
        public Guid AccountID { get; set; }

        /// <summary>
        /// 获取或设置 SOA核心库版本
        /// </summary>
        [DataMember(Name = "cv")]
        public string CoreVersion { get; set; }

        /// <summary>
        /// 获取或设置 实体名称
        /// </summary>
        [DataMember(Name = "en")]
        public string EntityName { get; set; }

        /// <summary>
        /// 获取或设置 实体版本
        /// </summary>
        [DataMember(Name = "ev")]
        public string EntityVersion { get; set; }

        /// <summary>
        /// 获取或设置 方法名称
        /// </summary>
        [DataMember(Name = "mn")]
        public string MethodName { get; set; }

        /// <summary>
        /// 获取或设置 方法版本
        /// </summary>
        [DataMember(Name = "mv")]
        public int MethodVersion { get; set; }

        /// <summary>
        /// 获取或设置 响应码
        /// </summary>
        [DataMember(Name = "rc")]
        public string RspCode { get; set; }

        /// <summary>
        /// 获取或设置 响应描述
        /// </summary>
        [DataMember(Name = "rd")]
        public string RspDesc { get; set; }

        /// <summary>
        /// The wire name is "id" although the property holds input data, so the property can be
        /// renamed freely, but changing this Name changes the serialized contract.
        /// </summary>
        [DataMember(Name = "id")]
        public string InputData { get; set; }

        /// <summary>
        /// BeginTime and EndTime both default to the construction time, so their difference is
        /// about zero until callers set them; for example, a BeginTime of 10:00:00.000 and an
        /// EndTime of 10:00:01.250 give a span of 1.25 seconds.
        /// </summary>
        [DataMember(Name = "bt")]
        public DateTime BeginTime
        {
            get
            {
                return _beginTime;
            }
            set
            {
                _beginTime = value;
            }
        }
        private DateTime _beginTime = DateTime.Now;

        [DataMember(Name = "et")]
        public DateTime EndTime
        {
            get
            {
                return _endTime;
            }
            set
            {
                _endTime = value;
            }
        }
        private DateTime _endTime = DateTime.Now;

        /// <summary>
        /// 获取或设置 客户端验证实体开始时间
        /// </summary>
        [DataMember(Name = "vbt")]
        public DateTime ValBeginTime
        {
            get
            {
                return valBeginTime;
            }
            set
            {
                valBeginTime = value;
            }
        }
        /// <summary>
        /// Like the other timestamps, this one defaults to the construction time, so a validation
        /// window that is never set reads as almost zero length rather than as a year-one date.
        /// </summary>
        private DateTime valBeginTime = DateTime.Now;

        /// <summary>
        /// 获取或设置 服务端验证实体结束时间
        /// </summary>
        [DataMember(Name = "vet")]
        public DateTime ValEndTime
        {
            get
            {
                return valEndTime;
            }
            set
            {
                valEndTime = value;
            }
        }
        private DateTime valEndTime = DateTime.Now;

        /// <summary>
        /// 获取或设置 客户端请求发出时间
        /// </summary>
        [DataMember(Name = "rst")]
        public DateTime ReqSentTime
        {
            get
            {
                return _reqSentTime;
            }
            set
            {
                _reqSentTime = value;
            }
        }
        /// <summary>
        /// Defaults to the construction time, the same as RspRcvdTime, so the send-to-receive span
        /// is near zero unless both ends are set explicitly.
        /// </summary>
        private DateTime _reqSentTime = DateTime.Now;

        /// <summary>
        /// 获取或设置 客户端收到响应时间
        /// </summary>
        [DataMember(Name = "rrt")]
        public DateTime RspRcvdTime
        {
            get
            {
                return _rspRcvdTime;
            }
            set
            {
                _rspRcvdTime = value;
            }
        }
        private DateTime _rspRcvdTime = DateTime.Now;

        /// <summary>
        /// 获取或设置 异常
        /// </summary>
        [DataMember(Name = "ex")]
        public string Exception { get; set; }

        /// <summary>
        /// 获取或设置 异常现场
        /// </summary>
        [DataMember(Name = "es")]
        public string ExceptionStack { get; set; }

        /// <summary>
        /// 获取或设置 内部异常
        /// </summary>
        [DataMember(Name = "iex")]
        public string InnerException { get; set; }

        /// <summary>
        /// 获取或设置 内部异常现场
        /// </summary>
        [DataMember(Name = "ies")]
        public string InnerExceptionStack { get; set; }

        /// <summary>
        /// 获取或设置 日志优先级
        /// </summary>
        [DataMember(Name = "lp")]
        public byte LogPriority { get; set; }

        /// <summary>
        /// 请求方法命名空间
        /// </summary>
        [DataMember(Name="ns")]
        public string NameSpace { get; set; }

        /// <summary>
        /// 源服务器名称
        /// </summary>
        [DataMember(Name = "sn")]
        public string SrcSrvName { get; set; }

        /// <summary>
        /// 目标服务器名称
        /// </summary>
        [DataMember(Name = "dn")]
        public string DstSrvName { get; set; }


        /// <summary>
        /// 请求唯一标记
        /// </summary>
        [DataMember(Name = "ru")]
        public Guid ReqUID
        {
            get
            {
                return _reqUid;
            }
            set
            {
                _reqUid = value;
            }
        }
        /// <summary>
        /// Created separately from the transaction id, so the two Guids always differ on a new
        /// record and can identify a single request inside a wider transaction.
        /// </summary>
        private Guid _reqUid = Guid.NewGuid();

        /// <summary>
        /// 异常类型
        /// </summary>
        [DataMember(Name = "extp")]
        public int ExceptionType
        {
            get
            {
                return _exceptionType;
            }
            set
            {
                _exceptionType = value;
            }
        }
        /// <summary>
        /// 默认异常类型是不明异常
        /// </summary>
        private int _exceptionType = SOAExceptionType.Unspecified.GetHashCode();
        /// <summary>
        /// 请求的客户端包含方法名的URL地址
        /// </summary>
        [DataMember(Name = "requrl")]
        public string RequestUrl { get; set; }

        /// <summary>
        /// Leaves every string null, MethodVersion and LogPriority at 0, and the ids and times at
        /// their initializer values.
        /// </summary>
        public MonitorLogEntity() { }

        /// <summary>
        /// Copies the request-side fields from the header. reqHeader must not be null, because its
        /// first use dereferences it. requestEntity may be null.
        /// </summary>
        internal MonitorLogEntity(IRequestEntity requestEntity, RequestHeaderEntity reqHeader)
        {
            AccountID = reqHeader.AccountID;
            // GetCallingAssembly returns the assembly of the code that invoked this constructor,
            // so CoreVersion records that assembly's version and not the version of the entity
            // assembly.
            CoreVersion = System.Reflection.Assembly.GetCallingAssembly().GetName().Version.ToString();
            MethodName = reqHeader.MethodName;
            // A header without a method version is logged as version 0. For example, null gives 0
            // and 3 gives 3.
            MethodVersion = reqHeader.MethodVersion.HasValue ? reqHeader.MethodVersion.Value : 0;
            NameSpace = reqHeader.Namespace;
            ProtocolVersion = reqHeader.Version;
            SrcSrvName = reqHeader.ComputerName;
            // Without a request entity, EntityVersion and EntityName stay null, while every
            // header-derived field is still filled.
            if (requestEntity != null)
            {
                // The version comes from the assembly that defines the request's EntityType, which
                // can differ from the assembly that CoreVersion reports.
                EntityVersion = requestEntity.EntityType.Assembly.GetName().Version.ToString();
                EntityName = requestEntity.EntityType.FullName;
            }
        }

       
    }

}
