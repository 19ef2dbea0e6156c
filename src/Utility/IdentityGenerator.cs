/*
 * Builds a GUID that mixes random bytes with the current UTC tick count.
 */
using System;

namespace Ant.SOA.Core.Utility
{
    /// <summary>
    /// 唯一标识生成器
    /// </summary>
    public class IdentityGenerator
    {
        /// <summary>
        /// 创建一个新的GUID
        /// </summary>
        public static Guid NewSequentialGuid()
        {
            byte[] guidArray = Guid.NewGuid().ToByteArray();
            byte[] timeArray = BitConverter.GetBytes(DateTime.UtcNow.Ticks);

            byte[] data = new byte[guidArray.Length];
            data[0] = guidArray[0];
            data[1] = guidArray[1];
            data[2] = guidArray[2];
            data[3] = guidArray[3];
            data[4] = guidArray[4];
            data[5] = guidArray[5];
            data[6] = guidArray[6];
            // Keeps the low four bits of random byte 7 and sets its top two bits.
            data[7] = (byte)(0xC0 | (0x0F & guidArray[7]));
            // Bytes 8–15 hold only tick bytes. Byte 10 gets the most significant tick byte,
            // running down to byte 15. Then byte 8 gets tick byte 1 and byte 9 gets tick byte 0.
            data[9] = timeArray[0];
            data[8] = timeArray[1];
            data[15] = timeArray[2];
            data[14] = timeArray[3];
            data[13] = timeArray[4];
            data[12] = timeArray[5];
            data[11] = timeArray[6];
            data[10] = timeArray[7];

            return new Guid(data);
        }
    }
}
