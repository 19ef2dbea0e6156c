/*
 * One trace entry with its text and the local time AddData stamped on it, both serialized as data
 * members.
 */
using System;
using System.Runtime.Serialization;


namespace Ant.SOA.Core.DataTrack
{
    /// <summary>
    /// 跟踪数据
    /// </summary>
    [DataContract]
    public class SOADataContent
    {
        internal SOADataContent()
        {

        }

        [DataMember]
        public String Content { get; internal set; }
        [DataMember]
        public DateTime CreationTime { get; internal set; }
    }
}
