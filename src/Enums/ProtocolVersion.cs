using System;

namespace Ant.SOA.Core.Enums
{
    /// <summary>
    /// 协议版本号
    /// </summary>
    public enum ProtocolVersion : ulong
    {
        /// <summary>
        /// 废弃的版本号
        /// </summary>
        [Obsolete("废弃的版本号")]
        V201203151422 = 201203151422,

        /// <summary>
        /// V201204261002
        /// </summary>
        V201204261002 = 201204261002,

        /// <summary>
        /// for ant.soa.test
        /// </summary>
        Unidentifiability = 0
    }
}
