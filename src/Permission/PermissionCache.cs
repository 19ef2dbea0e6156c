/*
 * One cached permission result, keyed by account ID, namespace and method name copied from a
 * request header. The DataMember properties are what a list of these keeps when it is written to
 * the JSON cache file and read back.
 */
using System;
using System.Runtime.Serialization;
using System.Web;
using Ant.SOA.Core.Entities.ESB;

namespace Ant.SOA.Core.Permission
{
    [DataContract]
    class PermissionCache
    {
        public PermissionCache(Entities.RequestHeaderEntity header, PermissionResponseEntity result)
        {
            AccountID = header.AccountID;
            Namespace = header.Namespace;
            Method = header.MethodName;
            ResultEntity = result;
        }


        [DataMember]
        public Guid AccountID { get; set; }
        [DataMember]
        public string Namespace { get; set; }
        [DataMember]
        public string Method { get; set; }
        [DataMember]
        public PermissionResponseEntity ResultEntity { get; set; }
    }
}
