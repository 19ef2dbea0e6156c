/*
 * Data contracts for the Demo namespace, matched to methods by the config's request and response
 * names. The SOAField rules are checked on the caller's side before sending: A is required, Name
 * has at most 10 characters and Lang needs two lowercase letters. GreetResponse's text fields
 * carry the Base64 flag.
 */
using System.Runtime.Serialization;
using Ant.SOA.Core.Attributes;
using Ant.SOA.Core.Entities;

namespace Ant.SOA.Interface.Demo.Entities
{
    [DataContract]
    public class AddRequest : BaseRequestEntity
    {
        /// <summary>
        /// A is nullable, so a missing A fails the required rule (code 1001) instead of arriving as
        /// zero.
        /// </summary>
        [DataMember]
        [SOAField(IsRequisite = true)]
        public int? A { get; set; }

        [DataMember]
        public int B { get; set; }
    }

    [DataContract]
    public class AddResponse : BaseResponseEntity
    {
        [DataMember]
        public int Sum { get; set; }
    }

    [DataContract]
    public class GreetRequest : BaseRequestEntity
    {
        [DataMember]
        [SOAField(MaxLength = 10)]
        public string Name { get; set; }

        [DataMember]
        [SOAField(Regex = "^[a-z]{2}$", RegexDesc = "两位小写语言代码")]
        public string Lang { get; set; }
    }

    [DataContract]
    [SOAEntity(Encodable = true)]
    public class GreetResponse : BaseResponseEntity
    {
        [DataMember]
        [SOAField(Base64Encode = true)]
        public string Message { get; set; }

        [DataMember]
        [SOAField(Base64Encode = true)]
        public string Remark { get; set; }
    }
}
