/*
 * Wraps an array of WordData entries and serializes it under the single key 1, in the same
 * header-plus-payload layout, nesting each entry's own serialized form. The key 1 payload is an
 * element count, followed for each entry by its byte length and the bytes from WordData.GetBytes.
 * ApplyBytes walks that sequence with a running index and rebuilds each WordData from its own
 * slice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HotfixScript.PropertyData
{
    //飘字属性 hotfix同款
    public class WordParseData
    {
        //飘字参数
        public WordData[] wordDatas;

        /// <summary>
        /// wordDatas stays null until it is assigned or parsed.
        /// </summary>
        public WordParseData()
        {
        }

        public WordParseData(byte[] bytes)
        {
            int index = 0;
            ApplyBytes(bytes, ref index);
        }

        public WordParseData(byte[] bytes, ref int index)
        {
            ApplyBytes(bytes, ref index);
        }

        /// <summary>
        /// 转换成对应的Property对象
        /// </summary>
        public void ApplyBytes(byte[] bytes, ref int index)
        {
            // Key to {offset, length} map built from the header; only key 1 is used.
            Dictionary<int, int[]> serverIndexDic = new();
            string lengthStr = BtConvent.ReadLengthString(bytes, ref index);
            string[] lengthStrs = lengthStr.Split(';');
            for (int i = 0; i < lengthStrs.Length; i++)
            {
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

            // Payload slice; the key 1 offset counts from its first byte.
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);

            if (serverIndexDic.ContainsKey(1))
            {
                // Copies the key 1 bytes; the first int is the number of entries.
                byte[] subBytes = BtConvent.ArraySubToCount(bytes, serverIndexDic[1][0], serverIndexDic[1][1]);
                int bytesIndex = 0;
                int itemsCount = BtConvent.ReadInt(subBytes, ref bytesIndex);
                wordDatas = new WordData[itemsCount];
                for (int i = 0; i < itemsCount; i++)
                {
                    // Each item is prefixed by its length, so the loop can cut out exactly that
                    // many bytes and pass them to WordData as a buffer of their own.
                    int itemLength = BtConvent.ReadInt(subBytes, ref bytesIndex);
                    int wordIndex = 0;
                    wordDatas[i] = new WordData(BtConvent.ArraySubToCount(subBytes, bytesIndex, itemLength), ref wordIndex);
                    // WordData parses its own copy, so the position in subBytes must be moved
                    // forward here. Example: items of 40 and 52 bytes start at 8 and 52, and key 1
                    // spans 4 + 4 + 40 + 4 + 52 = 104 bytes.
                    bytesIndex += itemLength;
                }
            }
            else
            {
                // An absent key gives an empty array rather than null.
                wordDatas = new WordData[] { };
            }
        }

        public byte[] GetBytes()
        {
            Dictionary<int, byte[]> serverIndexDic = new Dictionary<int, byte[]>();
            // A null or empty array writes no key at all, leaving an empty header; reading that
            // back gives an empty array.
            if (wordDatas is { Length: > 0 })
            {
                List<byte> lists = new List<byte>();
                lists.AddRange(BitConverter.GetBytes(wordDatas.Length));
                for (int i = 0; i < wordDatas.Length; i++)
                {
                    byte[] itemBytes = wordDatas[i].GetBytes();
                    lists.AddRange(BitConverter.GetBytes(itemBytes.Length));
                    lists.AddRange(itemBytes);
                }

                serverIndexDic.Add(1, lists.ToArray());
            }

            
            #region 转序列化字节

            // At most one entry, e.g. "1,0,104;" for the two-item example.
            string index = "";
            var enumerator = serverIndexDic.GetEnumerator();
            List<byte> listByte = new List<byte>();
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, byte[]> keyValuePair = enumerator.Current;
                int length = keyValuePair.Value.Length;
                index = index + keyValuePair.Key + "," + listByte.Count + "," + length + ";";
                listByte.AddRange(keyValuePair.Value);
            }

            byte[] bytes = BtConvent.GetStringBytes(index);
            List<byte> wordParseDataByte = new List<byte>();
            // Header byte count as a 4-byte int, then the header, then the payload.
            wordParseDataByte.AddRange(BitConverter.GetBytes(bytes.Length));
            wordParseDataByte.AddRange(bytes);
            wordParseDataByte.AddRange(listByte);
            return wordParseDataByte.ToArray();

            #endregion
        }
    }
}
