/*
 * Turns the raw request text into a request entity. The text starts with a fixed-length protocol
 * version name, and that version decides how the rest is parsed. For the one known version, the
 * rest is split on the split mark into either a header alone or four parts: header JSON, entity
 * type name, assembly name and entity JSON. The entity type is taken only from the loaded contract
 * assemblies and must be a concrete IRequestEntity before its JSON is deserialized.
 */
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Utility;
using System.Linq;
using Ant.SOA.Core.Utility.Serialization;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;
using Ant.SOA.Core.Assert;
using System;
using System.Text.RegularExpressions;
using System.Reflection;
using Ant.SOA.Core.SOAAssembly;


namespace Ant.SOA.Core.Respond
{
    static class SOARequestEntityFactory
    {
        public static ISOARequestEntity GetSOARequest()
        {
            string request = HttpHelper.GetRequest();
            SOADebugger.AssertIsNotNullOrWhiteSpace(request, new SOAException(ResponseCode.ParamError.C1001, "未获取到请求：请求为空"));
            // Only the version prefix is read here; HandleRequest parses the rest.
            var version = GetProtocolFromRequest(request);

            switch (version)
            {//新增协议请按照版本号依次新增case
                case ProtocolVersion.V201204261002:
                    // The version prefix is removed so that only header and body remain.
                    return HandleRequest(request.Substring(SOAConst.SOAProtocolVersionLength));
                default:
                    throw new SOAException(ResponseCode.ConfigError.C7003, "协议版本未识别");
            }

        }

        private static ISOARequestEntity HandleRequest(string request)
        {//当前协议格式为#antsoa#为分隔符，将请求头转化为 当前请求头相关对象，将请求体 转化为 请求体相关对象
            // The split mark is used as a regex pattern and matched ignoring case; one part means
            // a header-only request, four mean a request with an entity, and any other count is
            // rejected.
            string[] parts = Regex.Split(request, SOAConst.SOA_SERIALIZE_SPLITMARK, RegexOptions.IgnoreCase);
            RequestHeaderEntity header;
            IRequestEntity entity = null;
            switch (parts.Length)
            {
                case 1:
                    header = SerializerFactory.ToObject<RequestHeaderEntity>(parts[0], SerializerType.JSON);
                    break;
                case 4:
                    header = SerializerFactory.ToObject<RequestHeaderEntity>(parts[0], SerializerType.JSON);
                    // The entity is looked up only among the loaded contract assemblies, by name.
                    var assemblyName = new AssemblyName(parts[2]).Name;
                    // The assembly is matched on its simple name ignoring case, so version or
                    // culture details in parts[2] do not affect the match.
                    var assembly = EntityAssembly.Instance.CurrentAssemblyList.Find(p => p.GetName().Name.Equals(assemblyName, StringComparison.OrdinalIgnoreCase));
                    // throwOnError is false and the match is case-sensitive, so an unknown type
                    // name gives null instead of an exception.
                    var entityType = assembly == null ? null : assembly.GetType(parts[1], false, false);
                    if (entityType == null || entityType.IsAbstract || !typeof(IRequestEntity).IsAssignableFrom(entityType))
                        throw new SOAException(ResponseCode.AppError.C4000, "初始化请求实体失败");
                    entity = (IRequestEntity)SerializerFactory.ToObject(parts[3], entityType, SerializerType.JSON);
                    break;
                default:
                    throw new SOAException(ResponseCode.AppError.C4000, "请求数据无效");
            }
            return new SOARequestEntity(header, entity);
        }

        private static ProtocolVersion GetProtocolFromRequest(string request)
        {
            //根据协议判断当前请求的版本，以协议作为分割区分，老版本和新版本之间独立，不能有任何依赖
            string version = request.Substring(0, SOAConst.SOAProtocolVersionLength);
            ProtocolVersion protocolVersion;
            // The TryParse result is not used; the name check that follows rejects any value
            // without a defined name, including numeric strings that parse to undefined values,
            // and also rejects Unidentifiability.
            Enum.TryParse(version, false, out protocolVersion);
            //throw ex if version is not defined (if name is not exist)
            if (!Enum.GetNames(typeof(ProtocolVersion)).Any(p => p.Equals(protocolVersion.ToString(), StringComparison.OrdinalIgnoreCase)) || protocolVersion == ProtocolVersion.Unidentifiability) throw new SOAException(ResponseCode.ConfigError.C7003, "协议版本未识别");

            return protocolVersion;
        }
    }
}
