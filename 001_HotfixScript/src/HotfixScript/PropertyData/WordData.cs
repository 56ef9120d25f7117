/*
 * Holds one floating-text parameter set (a type code, a config id, a float value, a percent flag
 * and two optional strings). It converts that set to and from the keyed header-plus-payload layout
 * used by the property classes, though it does not derive from PropertyBasics. GetBytes always
 * writes keys 1 to 4 and adds keys 5 and 6 only for non-empty strings. ApplyBytes reads whichever
 * keys appear. WordParseData nests these byte blocks, each preceded by its length.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HotfixScript.PropertyData
{
    //游戏属性 hotfix同款
    public class WordData
    {
        /// <summary>
        /// 1伤 2回血 3药效 4鼓舞 5暴伤 6盾值 7vip提升
        /// </summary>
        public int wordType;

        /// <summary>
        /// 配置id （例如 如果是药效 就是药品id 如果是鼓舞就是召唤boss组id）
        /// </summary>
        public int configId;

        /// <summary>
        /// 值
        /// </summary>
        public float value;

        /// <summary>
        /// 是否百分比
        /// </summary>
        public bool isPer;
        
        /// <summary>
        /// 拓展
        /// </summary>
        public string valueStr;
        
        /// <summary>
        /// 小数点
        /// </summary>
        public string numberDec;

        /// <summary>
        /// Numeric fields start at zero, isPer at false and both strings at null.
        /// </summary>
        public WordData()
        {
        }

        public WordData(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }

        /// <summary>
        /// WordParseData calls this with a slice holding exactly one item and an index of 0.
        /// </summary>
        public WordData(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }

        /// <summary>
        /// 转换成对应的Property对象
        /// </summary>
        public void ApplyBytes(byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> serverIndexDic = new();
            string lengthStr = BtConvent.ReadLengthString(bytes, ref index);
            string[] lengthStrs = lengthStr.Split(';');
            for (int i = 0; i < lengthStrs.Length; i++)
            {
                // Skips the empty piece left by the header's trailing ';'.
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

            // Payload slice; header offsets count from its first byte.
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            if (serverIndexDic.ContainsKey(1))
            {
                wordType = BtConvent.ReadInt(bytes, ref serverIndexDic[1][0]);
            }

            if (serverIndexDic.ContainsKey(2))
            {
                configId = BtConvent.ReadInt(bytes, ref serverIndexDic[2][0]);
            }

            if (serverIndexDic.ContainsKey(3))
            {
                // Key 3 holds a 4-byte float in machine byte order, as written by
                // BitConverter.GetBytes(float).
                value = BtConvent.ReadFloat(bytes, ref serverIndexDic[3][0]);
            }

            if (serverIndexDic.ContainsKey(4))
            {
                // One byte; any nonzero value reads as true.
                isPer = BitConverter.ToBoolean(bytes, serverIndexDic[4][0]);
            }

            if (serverIndexDic.ContainsKey(5))
            {
                // Strings use the entry's length as their byte count; absent keys leave valueStr
                // and numberDec unchanged.
                valueStr = BtConvent.ReadString(bytes, serverIndexDic[5][1], ref serverIndexDic[5][0]);
            }
            
            if (serverIndexDic.ContainsKey(6))
            {
                numberDec = BtConvent.ReadString(bytes, serverIndexDic[6][1], ref serverIndexDic[6][0]);
            }
        }

        public byte[] GetBytes()
        {
            Dictionary<int, byte[]> dictionary = new Dictionary<int, byte[]>();
            // With both strings empty, the payload is 4 + 4 + 4 + 1 = 13 bytes under keys 1 to 4.
            dictionary.Add(1, BitConverter.GetBytes(wordType));
            dictionary.Add(2, BitConverter.GetBytes(configId));
            dictionary.Add(3, BitConverter.GetBytes(value));
            dictionary.Add(4, BitConverter.GetBytes(isPer));
            if (!String.IsNullOrEmpty(valueStr))
            {
                dictionary.Add(5, BtConvent.GetStringBytes(valueStr));
            }

            if (!String.IsNullOrEmpty(numberDec))
            {
                dictionary.Add(6, BtConvent.GetStringBytes(numberDec));
            }

            string index = "";
            var enumerator = dictionary.GetEnumerator();
            List<byte> listByte = new List<byte>();
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, byte[]> keyValuePair = enumerator.Current;
                int length = keyValuePair.Value.Length;
                // For that case, enumerated in insertion order, the header is
                // "1,0,4;2,4,4;3,8,4;4,12,1;".
                index = index + keyValuePair.Key + "," + listByte.Count + "," + length + ";";
                listByte.AddRange(keyValuePair.Value);
            }

            byte[] bytes = BtConvent.GetStringBytes(index);
            List<byte> wordDataByte = new List<byte>();
            // Header byte count as a 4-byte int, then the header, then the payload.
            wordDataByte.AddRange(BitConverter.GetBytes(bytes.Length));
            wordDataByte.AddRange(bytes);
            wordDataByte.AddRange(listByte);
            return wordDataByte.ToArray();
        }
    }
}
