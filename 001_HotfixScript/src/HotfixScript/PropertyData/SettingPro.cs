/*
 * Stores game settings (save info, counters and two on/off switches) in the same keyed layout as
 * the other property classes: a length-prefixed header of "key,offset,length;" entries followed by
 * packed field bytes. GetBytes writes keys 2 to 6 every time and key 1 only when saveDate is not
 * null or empty. ApplyBytes reads back whichever keys the header lists and leaves the other fields
 * as they were.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HotfixScript.PropertyData
{
    //游戏属性 hotfix同款
    public class SettingPro : PropertyBasics
    {
        /** 保存日期 */
        public string saveDate;
        /** 用于清除数据的版本号 当自动流程没更新保存版本号 就会触发一次初始化 */
        public int dataClearVersion;
        /** 保存次数 */
        public int saveNum;
        /** 下包次数 每次开始重置流程时加1次 如果出现重复下包 就直接上热更流程 */
        public int downNum;
        /** 是否开启音效 */
        public bool isOpenEffect;
        /** 是否打开碰撞飘字 */
        public bool isOpenPopupHurt;

        /// <summary>
        /// Fields keep their defaults: null saveDate, zero counters and false flags.
        /// </summary>
        public SettingPro()
        {
        }

        public SettingPro(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }

        /// <summary>
        /// Starts parsing at the given index instead of 0.
        /// </summary>
        public SettingPro(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }

        /// <summary>
        /// 转换成对应的Property对象
        /// </summary>
        public override void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> serverIndexDic = new();
            string lengthStr = BtConvent.ReadLengthString(bytes, ref index);
            string[] lengthStrs = lengthStr.Split(';');
            for (int i = 0; i < lengthStrs.Length; i++)
            {
                // The trailing ';' of the header leaves an empty last piece, which is skipped.
                if (!String.IsNullOrEmpty(lengthStrs[i]))
                {
                    string[] strings = lengthStrs[i].Split(',');
                    // 0是键 1是位置 2是长度
                    int.TryParse(strings[0], out int key);
                    int.TryParse(strings[1], out int start);
                    int.TryParse(strings[2], out int length);
                    serverIndexDic.Add(key, new[] { start, length });
                }
            }

            // Payload slice; header offsets are relative to its first byte.
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);

            if (serverIndexDic.ContainsKey(1))
            {
                saveDate = BtConvent.ReadString(bytes, serverIndexDic[1][1], ref serverIndexDic[1][0]);
            }

            if (serverIndexDic.ContainsKey(2))
            {
                dataClearVersion = BtConvent.ReadInt(bytes, ref serverIndexDic[2][0]);
            }

            if (serverIndexDic.ContainsKey(3))
            {
                saveNum = BtConvent.ReadInt(bytes, ref serverIndexDic[3][0]);
            }

            if (serverIndexDic.ContainsKey(4))
            {
                downNum = BtConvent.ReadInt(bytes, ref serverIndexDic[4][0]);
            }

            if (serverIndexDic.ContainsKey(5))
            {
                // Booleans take one byte; BitConverter.ToBoolean reads only the byte at the offset
                // and treats any nonzero value as true.
                isOpenEffect = BitConverter.ToBoolean(bytes, serverIndexDic[5][0]);
            }

            if (serverIndexDic.ContainsKey(6))
            {
                isOpenPopupHurt = BitConverter.ToBoolean(bytes, serverIndexDic[6][0]);
            }
        }

        public override byte[] GetBytes()
        {
            Dictionary<int, byte[]> dictionary = new Dictionary<int, byte[]>();
            if (!String.IsNullOrEmpty(saveDate))
            {
                dictionary.Add(1, BtConvent.GetStringBytes(saveDate));
            }

            // Keys 2 to 4 are 4-byte ints and keys 5 and 6 are one-byte booleans. With no
            // saveDate, enumerated in insertion order, the header is
            // "2,0,4;3,4,4;4,8,4;5,12,1;6,13,1;" and the payload is 14 bytes.
            dictionary.Add(2, BitConverter.GetBytes(dataClearVersion));
            dictionary.Add(3, BitConverter.GetBytes(saveNum));
            dictionary.Add(4, BitConverter.GetBytes(downNum));
            dictionary.Add(5, BitConverter.GetBytes(isOpenEffect));
            dictionary.Add(6, BitConverter.GetBytes(isOpenPopupHurt));

            string index = "";
            var enumerator = dictionary.GetEnumerator();
            List<byte> listByte = new List<byte>();
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, byte[]> keyValuePair = enumerator.Current;
                int length = keyValuePair.Value.Length;
                // Offsets come from the running payload size, so each entry points at the bytes
                // appended right after it.
                index = index + keyValuePair.Key + "," + listByte.Count + "," + length + ";";
                listByte.AddRange(keyValuePair.Value);
            }

            byte[] bytes = BtConvent.GetStringBytes(index);
            List<byte> settingProByte = new List<byte>();
            // Header byte count as a 4-byte int, then the header, then the payload.
            settingProByte.AddRange(BitConverter.GetBytes(bytes.Length));
            settingProByte.AddRange(bytes);
            settingProByte.AddRange(listByte);
            return settingProByte.ToArray();
        }
    }
}
