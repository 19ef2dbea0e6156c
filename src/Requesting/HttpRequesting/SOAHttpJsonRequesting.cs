/*
 * Serializes a request entity to JSON, posts it over HTTP and turns the reply into a response
 * entity. GetRequestingData writes the header version, the JSON serialization marker, the entity's
 * type name, its assembly name and the JSON body, with SOA_SERIALIZE_SPLITMARK between the last
 * four. GetResponse posts that string through HttpHelper and splits the reply on the same mark
 * into a header and an optional body. GetLogRequestingData builds the same string after calling
 * FieldFilter.Filter.
 */
using System;
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Utility;
using Ant.SOA.Core.Utility.Serialization;

namespace Ant.SOA.Core.Requesting.HttpRequesting
{
   
    internal sealed class SOAHttpJsonRequesting : BaseSOAHttpRequesting
    {
        public SOAHttpJsonRequesting(IRequestEntity entity, RequestHeaderEntity header) : base(entity, header) { }

        public override ISOAResponseEntity GetResponse()
        {
            var response = new SOAResponseEntity{RequestUrl = RequestingUrl};
            var rs = HttpHelper.GetResponse(RequestingUrl, RequestingData, RequestingTimeout);
            response.SetResponseTime();
            // A null reply also lands here, for example when HttpHelper returns null for a URL
            // that does not create an HttpWebRequest.
            if (string.IsNullOrWhiteSpace(rs))
                throw new SOAException(ResponseCode.DataError.C2000, "返回数据为空");
            // Regex.Split reads the split mark as a regular expression pattern, not as literal
            // text.
            var contents = System.Text.RegularExpressions.Regex.Split(rs, SOAConst.SOA_SERIALIZE_SPLITMARK);

            // Regex.Split returns at least one element. One part means a header only. Two parts
            // mean a header plus a body, which stays as raw JSON. Three or more parts are
            // rejected.
            switch (contents.Length)
            {
                case 1:
                    response.Header = SerializerFactory.ToObject<ResponseHeaderEntity>(contents[0],SerializerType.JSON);
                    break;
                case 2:
                    response.Header = SerializerFactory.ToObject<ResponseHeaderEntity>(contents[0], SerializerType.JSON);
                    response.BodyJson = contents[1];
                    break;
                default: throw new SOAException(ResponseCode.AppError.C4000, "响应结果格式错误");
            }
            // The body type is taken from the request header, so the caller chooses how BodyJson
            // is later read.
            response.BodyType = RequestHeader.ResponseEntityType;

            return response;
        }

        public override string GetLogRequestingData()
        {
            // Apart from this call, the string built here matches GetRequestingData.
            FieldFilter.Filter();
            return string.Format("{5}{0}{4}{1}{4}{2}{4}{3}", RequestHeader.JSONSerialization,
                RequestEntity.EntityType.FullName, RequestEntity.EntityType.Assembly.FullName,
                SerializerFactory.ToSerialize(RequestEntity,SerializerType.JSON), SOAConst.SOA_SERIALIZE_SPLITMARK,RequestHeader.Version);
            
        }
        protected override string GetRequestingData()
        {
            return string.Format("{5}{0}{4}{1}{4}{2}{4}{3}", RequestHeader.JSONSerialization,
                RequestEntity.EntityType.FullName, RequestEntity.EntityType.Assembly.FullName,
                SerializerFactory.ToSerialize(RequestEntity, SerializerType.JSON), SOAConst.SOA_SERIALIZE_SPLITMARK,RequestHeader.Version);
           
        }
    }
}
