/*
 * Converts two numbers held as strings and a level id to and from a keyed byte layout, with keys 1
 * and 2 for the strings and key 3 for the id. GetBytes leaves out null or empty strings, always
 * writes the id, and puts a 4-byte length and a "key,offset,length;" index in front of the joined
 * payloads. ApplyBytes parses that index and assigns only the fields whose keys it finds.
 */
using System.Collections.Generic;
using System;
namespace HotfixScript.PropertyData
{
	public class UpLostLevelPro:PropertyBasics 
	{
		public string numberMaxHp;
		public string numberAddLevelGold;
		public int levelId;

		public UpLostLevelPro()
		{
		}

		public UpLostLevelPro(byte[] bytes)
		{
			int index = 0;
			ApplyBytes(bytes, ref index);
		}

		public UpLostLevelPro(byte[] bytes,ref int index)
		{
			ApplyBytes(bytes, ref index);
		}

		public override void ApplyBytes (byte[] bytes, ref int index)
		{
			Dictionary<int, int[]> indexDic = new Dictionary<int, int[]>();
			string[] vstr = BtConvent.ReadLengthString(bytes, ref index).Split(';');
			for (int i = 0; i < vstr.Length; i++)
			{
				if (string.IsNullOrEmpty(vstr[i]))
				{
					continue;
				}
				string[] str = vstr[i].Split(',');
				int key;
				int.TryParse(str[0], out key);
				int start;
				int.TryParse(str[1], out start);
				int count;
				int.TryParse(str[2], out count);
				indexDic.Add(key, new int[] { start, count });
			}
			// Offsets are relative to the body, so the header is cut off before reading.
			bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
			if (indexDic.ContainsKey(1))
			{
				 // Strings are read using the payload length from their index entry. A string
				 // absent from the data is left unassigned.
				 numberMaxHp = BtConvent.ReadString(bytes, indexDic[1][1], ref indexDic[1][0]);
			}
			if (indexDic.ContainsKey(2))
			{
				 numberAddLevelGold = BtConvent.ReadString(bytes, indexDic[2][1], ref indexDic[2][0]);
			}
			if (indexDic.ContainsKey(3))
			{
				 levelId = BtConvent.ReadInt(bytes, ref indexDic[3][0]);
			}
		}

		public override byte[] GetBytes()
		{
			Dictionary<int, byte[]> dic = new Dictionary<int, byte[]>();
			if (!string.IsNullOrEmpty(numberMaxHp))
			{
				dic.Add(1, BtConvent.GetStringBytes(numberMaxHp));
			}
			if (!string.IsNullOrEmpty(numberAddLevelGold))
			{
				dic.Add(2, BtConvent.GetStringBytes(numberAddLevelGold));
			}
			// With both strings empty, only this key is written, and the index is "3,0,4;".
			dic.Add(3, BitConverter.GetBytes(levelId));
			string indexStr = "";
			Dictionary<int, byte[]>.Enumerator e = dic.GetEnumerator();
			List<byte> bytes = new List<byte>();
			while (e.MoveNext())
			{
				int lenI = e.Current.Value.Length;
				indexStr += e.Current.Key + "," + bytes.Count + "," + lenI + ";";
				bytes.AddRange(e.Current.Value);
			}
			byte[] nums = BtConvent.GetStringBytes(indexStr);
			List<byte> backBytes = new List<byte>();
			backBytes.AddRange(BitConverter.GetBytes(nums.Length));
			backBytes.AddRange(nums);
			backBytes.AddRange(bytes);
			return backBytes.ToArray();
		}
	}
}
