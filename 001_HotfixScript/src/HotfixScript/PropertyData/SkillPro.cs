/*
 * Holds one learned skill and converts it to and from a ProBytes record, with Id, configId and
 * sourceConfigId as 4-byte ints under keys 1 to 3. GetBytes writes all three every time.
 * ApplyBytes sets only the keys found in the header, so a record lacking key 3 leaves
 * sourceConfigId at 0 on a new SkillPro.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript.PropertyData
{
    /// <summary>
    /// 技能
    /// </summary>
    public class SkillPro
    {
        public int Id;
        /// <summary>
        /// 当前等级的技能配置id
        /// </summary>
        public int configId;
        /// <summary>
        /// 1级的技能配置id
        /// </summary>
        public int sourceConfigId;
        public SkillPro()
        {
        }
        public SkillPro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }
        public void ApplyBytes(byte[] bytes, ref int index)
        {
            // From here on, bytes is the data body.
            Dictionary<int, int[]> dic = ProBytes.ReadIndex(ref bytes, ref index);
            if (dic.ContainsKey(1)) Id = BtConvent.ReadInt(bytes, ref dic[1][0]);
            if (dic.ContainsKey(2)) configId = BtConvent.ReadInt(bytes, ref dic[2][0]);
            if (dic.ContainsKey(3)) sourceConfigId = BtConvent.ReadInt(bytes, ref dic[3][0]);
        }
        public byte[] GetBytes()
        {
            Dictionary<int, byte[]> proBytes = new Dictionary<int, byte[]>();
            proBytes.Add(1, BitConverter.GetBytes(Id));
            proBytes.Add(2, BitConverter.GetBytes(configId));
            proBytes.Add(3, BitConverter.GetBytes(sourceConfigId));
            return ProBytes.GetBytes(proBytes);
        }
    }
}
