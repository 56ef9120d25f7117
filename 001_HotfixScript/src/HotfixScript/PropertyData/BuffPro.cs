/*
 * Holds one active buff and converts it to and from the ProBytes record format. GetBytes writes
 * all four ints under keys 1 to 4. ApplyBytes reads the header and sets only the fields whose key
 * appears, so a record missing a key leaves that field at its current value.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript.PropertyData
{
    /// <summary>
    /// 生效中的buff
    /// </summary>
    public class BuffPro
    {
        public int Id;
        public int configId;
        /// <summary>
        /// 剩余时间(毫秒)
        /// </summary>
        public int lifeMilliTime;
        /// <summary>
        /// 叠加层数
        /// </summary>
        public int currLayer;
        public BuffPro()
        {
        }
        public BuffPro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        public void ApplyBytes(byte[] bytes, ref int index)
        {
            // After this call the local bytes is the data body, so each start offset in dic counts
            // from the body's first byte.
            Dictionary<int, int[]> dic = ProBytes.ReadIndex(ref bytes, ref index);
            if (dic.ContainsKey(1)) Id = BtConvent.ReadInt(bytes, ref dic[1][0]);
            if (dic.ContainsKey(2)) configId = BtConvent.ReadInt(bytes, ref dic[2][0]);
            if (dic.ContainsKey(3)) lifeMilliTime = BtConvent.ReadInt(bytes, ref dic[3][0]);
            if (dic.ContainsKey(4)) currLayer = BtConvent.ReadInt(bytes, ref dic[4][0]);
        }
        public byte[] GetBytes()
        {
            Dictionary<int, byte[]> proBytes = new Dictionary<int, byte[]>();
            proBytes.Add(1, BitConverter.GetBytes(Id));
            proBytes.Add(2, BitConverter.GetBytes(configId));
            proBytes.Add(3, BitConverter.GetBytes(lifeMilliTime));
            proBytes.Add(4, BitConverter.GetBytes(currLayer));
            return ProBytes.GetBytes(proBytes);
        }
    }
}
