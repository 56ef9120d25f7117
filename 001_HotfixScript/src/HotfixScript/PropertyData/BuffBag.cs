/*
 * Converts a list of buff records to and from a keyed byte layout whose only key, 1, holds the
 * array. GetBytes writes the element count and, for each buff, a 4-byte length plus that buff's
 * own encoding. It then wraps the payload in a header made of a 4-byte length and a
 * "key,offset,length;" index. ApplyBytes reads the index, cuts the body off after it and rebuilds
 * each buff from its own slice.
 */
using System.Collections.Generic;
using System;
namespace HotfixScript.PropertyData
{
	public class BuffBag:PropertyBasics 
	{
		public BuffPro[] buffPros;

		public BuffBag()
		{
		}

		public BuffBag(byte[] bytes)
		{
			int index = 0;
			ApplyBytes(bytes, ref index);
		}

		public BuffBag(byte[] bytes,ref int index)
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
			// Index offsets count from the body start, so the header is dropped first.
			bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
			if (indexDic.ContainsKey(1))
			{
				byte[] vbytes = BtConvent.ArraySubToCount(bytes, indexDic[1][0], indexDic[1][1]);
				int vindex = 0;
				int len = BtConvent.ReadInt(vbytes, ref vindex);
				// Each buff needs at least its 4-byte length prefix, so len may not exceed the
				// remaining bytes divided by 4. A corrupt count is rejected before allocation.
				if (len < 0 || len > (vbytes.Length - vindex) / 4)
				{
					throw new ArgumentOutOfRangeException("len");
				}
				buffPros = new BuffPro[len];
				for (int i = 0; i < len; i++)
				{
					int count = BtConvent.ReadInt(vbytes, ref vindex);
					if (count < 0 || count > vbytes.Length - vindex)
					{
						throw new ArgumentOutOfRangeException("count");
					}
					int indext = 0;
					buffPros[i] = new BuffPro(BtConvent.ArraySubToCount(vbytes, vindex, count),ref indext);
					vindex += count;
				}
			}
			else
			{
				// An absent key, which GetBytes produces for a null or empty list, yields an empty
				// array.
				buffPros = new BuffPro[0];
			}
		}

		public override byte[] GetBytes()
		{
			Dictionary<int, byte[]> dic = new Dictionary<int, byte[]>();
			if (buffPros != null && buffPros.Length >0)
			{
				List<byte> vbytes = new List<byte>();
				vbytes.AddRange(BitConverter.GetBytes(buffPros.Length));
				for (int i = 0; i < buffPros.Length; i++)
				{
					byte[] bs = buffPros[i].GetBytes();
					vbytes.AddRange(BitConverter.GetBytes(bs.Length));
					vbytes.AddRange(bs);
				}
				dic.Add(1, vbytes.ToArray());
			}
			string indexStr = "";
			Dictionary<int, byte[]>.Enumerator e = dic.GetEnumerator();
			List<byte> bytes = new List<byte>();
			while (e.MoveNext())
			{
				int lenI = e.Current.Value.Length;
				// With one buff whose encoding is 10 bytes long, the payload is 4 + 4 + 10 = 18
				// bytes and the index is "1,0,18;".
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
