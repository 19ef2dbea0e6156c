/*
 * Base for request types that find their endpoint from their own type name. Namespace takes the
 * full type name up to the first ".entities." segment, ignoring case. UrlConfig resolves that
 * through SOAConfig.GetUrl once and caches the result per instance. Failures surface as
 * SOAException, given code C7001 when none was set.
 */
using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using Ant.SOA.Core.Utility;
using Ant.SOA.Core.Config;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Enums;

namespace Ant.SOA.Core.Entities
{
    [DataContract]
    public abstract class BaseRequestEntity : IRequestEntity
    {
        /// <summary>
        /// These caches carry no DataMember, so the data-contract serializer skips them and they
        /// are recomputed after deserialization.
        /// </summary>
        private Type _entityType;
        private UrlConfig _urlConfig;
        private String _namespace;

        public UrlConfig GetUrl()
        {
            try
            {
                return SOAConfig.Instance.GetUrl(Namespace);
            }
            catch (SOAException ex)
            {
                // Keeps a code already set, so GetUrl's C7000 passes through; only a null code
                // becomes C7001.
                if (ex.RspCode == null) ex.RspCode = ResponseCode.ConfigError.C7001;
                throw;
            }
        }

        public Type EntityType
        {
            get
            {
                return _entityType ?? (_entityType = this.GetType());
            }

        }

        public UrlConfig UrlConfig
        {
            get 
            {
                if (_urlConfig == null)
                {
                    _urlConfig=GetUrl();
                    if (_urlConfig == null || String.IsNullOrWhiteSpace(_urlConfig.Url))
                    { 
                        var exportString = !String.IsNullOrWhiteSpace(EntityType.FullName) 
                            ? String.Format("未获取到请求地址|{0}|{1}", Environment.MachineName, EntityType.FullName) 
                            : String.Format("未获取到请求地址|{0}", Environment.MachineName);
                        // The cache is cleared before throwing so the next access calls GetUrl
                        // again instead of reusing the bad result.
                        _urlConfig = null;

                        throw new SOAException(ResponseCode.ConfigError.C7001, exportString);
                    }
                }
                return _urlConfig;
            }
        }

        public String Namespace
        {
            get
            {
                if (String.IsNullOrWhiteSpace(_namespace))
                    _namespace = Regex.Split(EntityType.FullName, @"\.entities\.", RegexOptions.IgnoreCase)[0];
                return _namespace;
            }
        }
    }
}
