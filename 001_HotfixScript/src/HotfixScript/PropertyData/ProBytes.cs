/*
 * Implements the keyed record format that the PropertyData classes share. A writer fills a
 * key-to-bytes dictionary, using AddString and AddWord for values that may be absent, and GetBytes
 * lays the values end to end while building the index text. A reader calls ReadIndex to get key to
 * start and length plus the body, then decodes each field from its range. Absent keys are how
 * empty strings and null WordParseData are represented.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript.PropertyData
{
    /// <summary>
    /// 存档子对象的读写：int32 头长度 + 头"key,start,len;..." + 数据体（同 FormationDataPro）
    /// </summary>
    internal static class ProBytes
    {
        /// <summary>
        /// 读头，bytes 换成数据体，返回 key -> {start,len}
        /// </summary>
        public static Dictionary<int, int[]> ReadIndex(ref byte[] bytes, ref int index)
        {
            Dictionary<int, int[]> dictionaryByteIndex = new Dictionary<int, int[]>();
            string[] dbis = BtConvent.ReadLengthString(bytes, ref index).Split(';');
            for (int i = 0; i < dbis.Length; i++)
            {
                // Skips the empty piece after the final ';': "1,0,4;2,4,4;" splits into three
                // parts, the last one empty.
                if (string.IsNullOrEmpty(dbis[i]))
                {
                    continue;
                }
                string[] dbi = dbis[i].Split(',');
                int key, start, length;
                // Unparsable numbers become 0 through TryParse; an entry with fewer than three
                // comma-separated parts throws IndexOutOfRangeException, and a repeated key throws
                // from Add.
                int.TryParse(dbi[0], out key);
                int.TryParse(dbi[1], out start);
                int.TryParse(dbi[2], out length);
                dictionaryByteIndex.Add(key, new int[] { start, length });
            }
            bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
            return dictionaryByteIndex;
        }

        public static string ReadString(byte[] bytes, int[] pos)
        {
            return BtConvent.ReadString(bytes, pos[1], ref pos[0]);
        }

        public static WordParseData ReadWord(byte[] bytes, int[] pos)
        {
            int index = 0;
            return new WordParseData(BtConvent.ArraySubToCount(bytes, pos[0], pos[1]), ref index);
        }

        /// <summary>
        /// 写字符串，空串不写
        /// </summary>
        public static void AddString(Dictionary<int, byte[]> proBytes, int key, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                proBytes.Add(key, BtConvent.GetStringBytes(value));
            }
        }

        /// <summary>
        /// 写词条，null 不写
        /// </summary>
        public static void AddWord(Dictionary<int, byte[]> proBytes, int key, WordParseData value)
        {
            if (value != null)
            {
                proBytes.Add(key, value.GetBytes());
            }
        }

        public static byte[] GetBytes(Dictionary<int, byte[]> proBytes)
        {
            string bytesIndex = "";
            List<byte> allBytesList = new List<byte>();
            foreach (var pairData in proBytes)
            {
                // Start is the body length so far, so offsets are relative to the body: 4-byte
                // values enumerated under keys 1 then 2 give "1,0,4;2,4,4;".
                bytesIndex = string.Concat(bytesIndex, pairData.Key.ToString(), ",", allBytesList.Count.ToString(), ",", pairData.Value.Length.ToString(), ";");
                allBytesList.AddRange(pairData.Value);
            }
            byte[] bytesIndexBytes = BtConvent.GetStringBytes(bytesIndex);
            List<byte> retBytesList = new List<byte>();
            // The int32 prefix is the header's byte length, not its character count.
            retBytesList.AddRange(BitConverter.GetBytes(bytesIndexBytes.Length));
            retBytesList.AddRange(bytesIndexBytes);
            retBytesList.AddRange(allBytesList);
            return retBytesList.ToArray();
        }
    }
}
