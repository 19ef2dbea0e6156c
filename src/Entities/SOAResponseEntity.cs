/*
 * Holds a service response: a header with the response code, the raw JSON body, and timing and
 * transaction data. The body is converted on first read and cached in one of three forms: a typed
 * object of BodyType, which is then field-decoded when its SOAEntity attribute is Encodable; a
 * dynamic object built straight from the JSON; or an SOAEntityDynamicObject wrapping the typed
 * object. The public Get methods catch conversion failures, put code C4000 in the header and
 * return null or an empty dictionary instead of throwing. Header and BodyJson must be set before
 * the body or the success flag is read.
 */
using System;
using Ant.SOA.Core.DynamicEntity;
using Ant.SOA.Core.Entities.Filters;
using Ant.SOA.Core.Assert;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Utility.Serialization;
using Ant.SOA.Core.Utility;
using Ant.SOA.Core.Attributes;


namespace Ant.SOA.Core.Entities
{
    public class SOAResponseEntity : ISOAResponseEntity
    {
        internal SOAResponseEntity()
        {
            // Both times start equal; ResponseTime changes only through SetResponseTime.
            RequestTime = ResponseTime = DateTime.Now;
            TransacationID = IdentityGenerator.NewSequentialGuid();
        }

        /// <summary>
        /// These are caches for the body forms. Nothing here resets them except the GenericBody
        /// setter, so changing BodyJson or BodyType after a first read does not refresh a cached
        /// value.
        /// </summary>
        private object _genericBody;

        private object _dynamicBody;
        private object _soaDynamicBody;
        private string requestUrlValue;

        public ResponseHeaderEntity Header
        {
            get;
            set;
        }
        public string RequestUrl
        {
            get
            {
                return requestUrlValue;
            }
            set
            {
                requestUrlValue = value;
            }
        }

        public bool IsRequestSuccess
        {
            get
            {
                // Exactly "0" or "1" count as success, and so does any other code starting with
                // "0". For example, "0" and "0100" are true, while "10" and "4000" are false. A
                // null Header or RspCode raises NullReferenceException at this point.
                if (Header.RspCode == "0" || Header.RspCode == "1")
                    return true;
                else
                    return Header.RspCode.StartsWith("0");
            }
        }

        public DateTime RequestTime { get; protected set; }

        public DateTime ResponseTime { get; protected set; }

        internal object GenericBody
        {
            get
            {
                // A cached object is returned whatever BodyType is now, so a later GetBody<T> with
                // a different T gets null from its as cast.
                if (_genericBody != null)
                    return _genericBody;
                SOADebugger.AssertIsNotNull(BodyType, new SOAException("响应实体类型读取失败"));
                SOADebugger.AssertIsNotNullOrWhiteSpace(BodyJson, new SOAException("序列化实体出错"));
                _genericBody = SerializerFactory.ToObject(BodyJson, BodyType, SerializerType.JSON);
                // Decoding runs after deserialization and only on the newly built object, never
                // again on the cached one.
                GetDecode(ref _genericBody);
                return _genericBody;
            }
            set
            {
                _genericBody = value;
            }
        }

        public T GetBody<T>()
            where T:class,IResonseEntity
        {
            try
            {
                // BodyType has to be set before GenericBody is read, because the deserializer
                // takes its target type from it.
                BodyType = typeof(T);
                return GenericBody as T;
            }
            catch (Exception ex)
            {
                // A failure is recorded in the header, with the exception, and null is returned
                // instead of throwing.
                Header.InitByCode(Enums.ResponseCode.AppError.C4000, "实体反序列化失败");
                Header.RspException = ex.ToString();
                // Because of the class constraint, default(T) is null.
                return default(T);
            }
        }

        public Type BodyType { get; set; }

        public IResonseEntity GetBody()
        {
            try
            {
                // Unlike GetBody<T>, this overload does not set BodyType, so it depends on a type
                // assigned earlier.
                return GenericBody as IResonseEntity;
            }
            catch (Exception ex)
            {
                Header.InitByCode(Enums.ResponseCode.AppError.C4000, "实体反序列化失败");
                Header.RspException = ex.ToString();
                return null;
            }
        }

        internal object DynamicBody
        {
            get
            {
                // The dynamic conversion reads only the JSON, so BodyType is not needed here.
                if (_dynamicBody!=null)
                    return _dynamicBody;
                SOADebugger.AssertIsNotNullOrWhiteSpace(BodyJson, new SOAException("序列化实体出错"));
                _dynamicBody = DynamicJsonConverter.ToObject(BodyJson);
                return _dynamicBody;
            }
        }

        internal object SOADynamicBody
        {
            get
            {
                if (_soaDynamicBody != null)
                    return _soaDynamicBody;
                SOADebugger.AssertIsNotNull(BodyType, new SOAException("响应实体类型读取失败"));
                SOADebugger.AssertIsNotNullOrWhiteSpace(BodyJson, new SOAException("序列化实体出错"));
                // When GenericBody is null, nothing is cached and null is returned, so the next
                // access tries the conversion again.
                if (GenericBody != null)
                {
                    _soaDynamicBody = new SOAEntityDynamicObject(GenericBody);
                }
                return _soaDynamicBody; 
            }
        }

        public object GetSOADynamicBody()
        {
            try
            {
                return SOADynamicBody;
            }
            catch (Exception ex)
            {
                // Unlike the GetBody methods, this records only the code and leaves RspException
                // unset.
                Header.InitByCode(Enums.ResponseCode.AppError.C4000, "实体反序列化失败");
                return null;
            }
        }

        public object GetDynamicBody()
        {
            try
            {
                return DynamicBody;
            }
            catch (Exception ex)
            {
                Header.InitByCode(Enums.ResponseCode.AppError.C4000, "实体反序列化失败");
                // On failure it returns an empty dictionary rather than null, so callers can still
                // index into the result.
                return new DynamicEntityDictionary();
            }
        }

        public Guid TransacationID
        {
            get;
            protected set;
        }

        /// <summary>
        /// Only this method moves ResponseTime away from RequestTime, and ResponseTime minus
        /// RequestTime gives the elapsed time.
        /// </summary>
        internal void SetResponseTime()
        {
            ResponseTime = DateTime.Now;
        }

        internal string BodyJson { get; set; }

        /// <summary>
        /// 根据实体的编码属性继续实体解码
        /// </summary>
        /// <param name="obj"></param>
        private void GetDecode(ref object obj)
        {
            if (obj == null)
                return;
            // Uses the declared BodyType when there is one, otherwise the object's runtime type,
            // so the SOAEntity attribute is looked up on the expected contract type.
            var type = this.BodyType ?? obj.GetType();
            var entityConfig = HandlerUtility.GetCustomAttr<SOAEntity>(type);
            if (entityConfig != null && entityConfig.Encodable)
            {
                SOAFieldsFilter filter = new SOAFieldsFilter(obj);
                filter.Decode();
            }
        }
    }
}
