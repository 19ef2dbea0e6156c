/*
 * Chooses the HTTP requesting implementation from the protocol version named in the header. The
 * version string is parsed case-sensitively as a ProtocolVersion name. Only V201204261002 maps to
 * the JSON requester; any other defined value raises config error C7003, and a name that is not
 * defined makes Enum.Parse throw.
 */
using Ant.SOA.Core.Entities;
using Ant.SOA.Core.Requesting.HttpRequesting;
using Ant.SOA.Core.Enums;
using Ant.SOA.Core.Exceptions;
using System;

namespace Ant.SOA.Core.Requesting
{
    internal static class SOARequestingFactory
    {
        internal static ISOAHttpRequesting GetRequesting(IRequestEntity entity, RequestHeaderEntity header)
        {
            ProtocolVersion version = (ProtocolVersion)Enum.Parse(typeof(ProtocolVersion), header.Version,false);
            switch (version)
            {
                case ProtocolVersion.V201204261002:
                    return new SOAHttpJsonRequesting(entity, header);
                default:
                    throw new SOAException(ResponseCode.ConfigError.C7003, "错误的版本协议");

            }
        }
    }
}
