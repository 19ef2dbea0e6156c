/*
 * Builds the header sent with each SOA request: account, protocol version, method name and
 * version, request time, namespace and client machine name. Several getters fill themselves lazily
 * from SOAConfig or the environment. JSONSerialization caches the header's JSON the first time it
 * is read. ValideHeader reads those lazy properties, so it can throw configuration errors as well
 * as missing-field errors.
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
    /// 请求实体头
    /// </summary>
    [DataContract]
    public sealed class RequestHeaderEntity : IHeaderEntity
    {
        #region 字段\属性
        private Guid _accountID = Guid.Empty;
        [SOAField(IsRequisite = true)]
        [DataMember]
        public Guid AccountID
        {
            get
            {
                // An unset AccountID is taken from SOAConfig on first read and cached; if the
                // config also yields Guid.Empty, the lookup repeats on every read.
                if (_accountID == Guid.Empty) _accountID = SOAConfig.Instance.AccountID;
                return _accountID;
            }
            set
            {
                this._accountID = value;
            }
        }

        [DataMember]
        public string Version
        {
            get
            {
                // A stored version wins. Otherwise the configured ProtocolVersion must parse as an
                // unsigned integer, and it is cached only if Enum.GetName finds a ProtocolVersion
                // name for it. For example, "abc" throws C7000, while a number with no enum name
                // returns null, which ValideHeader then reports as C6004.
                if (!string.IsNullOrEmpty(_version)) return _version;
                string strVersion = SOAConfig.Instance.ProtocolVersion;
                if (string.IsNullOrWhiteSpace(strVersion))
                    throw new SOAException(ResponseCode.ConfigError.C7000, "未配置有效的协议版本");

                ulong version;
                if (!ulong.TryParse(strVersion, out version))
                    throw new SOAException(ResponseCode.ConfigError.C7000, "未配置有效的协议版本");
                string versionName = Enum.GetName(typeof(ProtocolVersion), version);
                if (!string.IsNullOrWhiteSpace(versionName))
                {
                    // Stores the raw configured string, not versionName, so the header carries the
                    // numeric form.
                    _version = SOAConfig.Instance.ProtocolVersion;

                }
                return _version;
            }
            internal set
            {
                this._version = value;
            }
        }
        private string _version = null;
        [SOAField(IsRequisite = true)]
        [DataMember]
        public string MethodName { get; set; }
        [DataMember]
        public int? MethodVersion { get; set; }
        [DataMember]
        public DateTime ReqTime { get; set; }
        [DataMember]
        public string Namespace { get; set; }
        /// <summary>
        /// IgnoreDataMember keeps this client-side timeout out of the serialized header; it
        /// defaults to 30000.
        /// </summary>
        [IgnoreDataMember]
        public int RequestTimeout
        {
            get { return _requestTimeout; }
            set
            {
                _requestTimeout = value;
            }
        }
        private int _requestTimeout = 30000;

        [DataMember]
        public string ComputerName
        {
            get
            {
                // Falls back to this machine's name when the value is unset or blank, then caches
                // it.
                if (!string.IsNullOrWhiteSpace(_computerName)) return _computerName;
                _computerName = Environment.MachineName;
                return _computerName;
            }
            internal set
            {
                this._computerName = value;
            }
        }
        private string _computerName = null;
        [IgnoreDataMember]
        public string JSONSerialization
        {
            get
            {
                // The JSON is produced once and cached; later property changes do not refresh it,
                // so read this only when the header is complete. Serializing runs the lazy
                // getters, so this can throw the Version errors.
                if (!string.IsNullOrWhiteSpace(_json)) return _json;
                _json = SerializerFactory.ToSerialize(this, SerializerType.JSON);
                return _json;
            }
        }
        private string _json = null;
        #endregion

        #region 构造方法
        /// <summary>
        /// 请求实体头
        /// </summary>
        /// <param name="methodName"></param>
        /// <param name="methodVersion"></param>
        public RequestHeaderEntity(string methodName, int methodVersion = 1)
        {
            // Rejects a blank method name with C4000; the parameterless constructor skips this
            // check, leaving ValideHeader to catch it.
            if (string.IsNullOrWhiteSpace(methodName))
                throw new SOAException(ResponseCode.AppError.C4000, "方法名不能为空");
            MethodName = methodName;
            MethodVersion = methodVersion;
            ReqTime = DateTime.Now;
        }

        public RequestHeaderEntity()
        {
            ReqTime = DateTime.Now;
        }
        #endregion

        #region 公共方法


        /// <summary>
        /// 验证头（检查是否必要字段是否赋值）
        /// </summary>
        public void ValideHeader()
        {
            // The checks run in order: account, method, version. Each runs a lazy getter, so
            // AccountID and Version may be pulled from SOAConfig here, and Version may throw C7000
            // before C6004 is reached.
            if (AccountID == Guid.Empty)
                throw new SOAException(ResponseCode.AccessError.C5000, "认证帐号不能为空");
            if (string.IsNullOrWhiteSpace(MethodName))
                throw new SOAException(ResponseCode.MessageError.C6005, "请求方法不能为空");
            if (string.IsNullOrWhiteSpace(Version))
                throw new SOAException(ResponseCode.MessageError.C6004, "未读取到协议版本");
        }

        public void Authorization()
        {

        }

        internal Type ResponseEntityType { get; set; }


        #endregion
    }
}
