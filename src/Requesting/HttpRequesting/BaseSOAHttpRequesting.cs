/*
 * Holds the setup shared by the HTTP requesters. The constructor rejects a null entity or header
 * with its own error code, copies the entity's namespace into the header, validates the header and
 * runs the field filter check. It then captures the timeout, the URL and the serialized body.
 * Subclasses supply the response call, the log form of the data and the body serialization.
 */
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Entities.Filters;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;

namespace Ant.SOA.Core.Requesting.HttpRequesting
{
    internal  abstract class BaseSOAHttpRequesting : ISOAHttpRequesting
    {
        protected BaseSOAHttpRequesting( IRequestEntity entity,  RequestHeaderEntity header)
        {
            if (entity == null) throw new SOAException(ResponseCode.MessageError.C6006, "请求实体不能为null");
            if (header == null) throw new SOAException(ResponseCode.MessageError.C6001, "报文头实体RequestHeaderEntity为null");
            // The namespace is copied before ValideHeader, so header validation sees the entity's
            // namespace.
            header.Namespace = entity.Namespace;
            header.ValideHeader();
            FieldFilter = new SOAFieldsFilter(entity);
            FieldFilter.Check();
            RequestingTimeout = header.RequestTimeout;
            RequestingUrl = entity.UrlConfig.Url;
            RequestEntity = entity;
            RequestHeader = header;
            // GetRequestingData is an abstract call made last in the base constructor. An override
            // therefore runs before any subclass constructor body and can rely only on the
            // properties set above.
            RequestingData = GetRequestingData();
        }

        /// <summary>
        /// 请求的响应
        /// </summary>
        /// <returns>请求的响应实体</returns>
        public abstract ISOAResponseEntity GetResponse();
        public abstract string GetLogRequestingData();
        protected abstract string GetRequestingData();

        protected SOAFieldsFilter FieldFilter { get; set; }

        public int RequestingTimeout { get; protected set; }

        public string RequestingData { get; protected set;}

        public string RequestingUrl { get; protected set; }

        public RequestHeaderEntity RequestHeader { get; private set; }

        public IRequestEntity RequestEntity { get; private set; }
    }
}
