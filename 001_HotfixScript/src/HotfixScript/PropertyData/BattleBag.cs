/*
 * Converts a bag of items, equipment, skills and in-use equipment, plus an equipment cap, to and
 * from a keyed byte layout. GetBytes encodes each field as a numbered payload, with keys 1 to 4
 * for the arrays and key 5 for the cap. It joins the payloads into one body and puts a 4-byte
 * length and a text index of "key,offset,length;" entries in front of it. ApplyBytes reads that
 * index, cuts the body off after it and decodes each key it finds. An array payload holds an
 * element count and then, for each element, a 4-byte length followed by that element's own
 * encoding.
 */
using System.Collections.Generic;
using System;
namespace HotfixScript.PropertyData
{
	public class BattleBag:PropertyBasics 
	{
		public ItemPro[] items;
		public EquipPro[] equips;
		public SkillPro[] skills;
		public EquipPro[] useEquips;
		public int equipMaxNum;

		public BattleBag()
		{
		}

		/// <summary>
		/// Decodes from the start of the buffer; use the ref overload to read from an offset inside
		/// a larger buffer.
		/// </summary>
		public BattleBag(byte[] bytes)
		{
			int index = 0;
			ApplyBytes(bytes, ref index);
		}

		public BattleBag(byte[] bytes,ref int index)
		{
			ApplyBytes(bytes, ref index);
		}

		public override void ApplyBytes (byte[] bytes, ref int index)
		{
			// Maps each key to {start, length}, both counted within the body that follows the
			// index.
			Dictionary<int, int[]> indexDic = new Dictionary<int, int[]>();
			// The trailing ';' written by GetBytes leaves a final empty entry, which is skipped
			// below. An entry such as "5,40,4" becomes key 5 at body offset 40, 4 bytes long.
			string[] vstr = BtConvent.ReadLengthString(bytes, ref index).Split(';');
			for (int i = 0; i < vstr.Length; i++)
			{
				if (string.IsNullOrEmpty(vstr[i]))
				{
					continue;
				}
				string[] str = vstr[i].Split(',');
				int key;
				// A part that cannot be parsed falls back to 0. An entry with fewer than three
				// parts throws IndexOutOfRangeException, and a repeated key makes Add throw
				// ArgumentException.
				int.TryParse(str[0], out key);
				int start;
				int.TryParse(str[1], out start);
				int count;
				int.TryParse(str[2], out count);
				indexDic.Add(key, new int[] { start, count });
			}
			// From here on, bytes holds only the body, so the index offsets, which GetBytes
			// counted from the body start, line up directly.
			bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
			if (indexDic.ContainsKey(1))
			{
				byte[] vbytes = BtConvent.ArraySubToCount(bytes, indexDic[1][0], indexDic[1][1]);
				int vindex = 0;
				int len = BtConvent.ReadInt(vbytes, ref vindex);
				// Every element needs at least its 4-byte length prefix, so len cannot exceed the
				// remaining bytes divided by 4. With a 20-byte payload, 16 bytes remain after the
				// count, so len may be at most 4. A corrupt count is rejected before the array is
				// allocated.
				if (len < 0 || len > (vbytes.Length - vindex) / 4)
				{
					throw new ArgumentOutOfRangeException("len");
				}
				items = new ItemPro[len];
				for (int i = 0; i < len; i++)
				{
					int count = BtConvent.ReadInt(vbytes, ref vindex);
					// The element's declared length must fit in what is left of this payload, so
					// the slice never reaches past it.
					if (count < 0 || count > vbytes.Length - vindex)
					{
						throw new ArgumentOutOfRangeException("count");
					}
					// Each element decodes from its own slice starting at 0. vindex then moves by
					// the declared length, not by what the element actually consumed.
					int indext = 0;
					items[i] = new ItemPro(BtConvent.ArraySubToCount(vbytes, vindex, count),ref indext);
					vindex += count;
				}
			}
			else
			{
				// A missing key gives an empty array, so after decoding each of the four arrays is
				// non-null.
				items = new ItemPro[0];
			}
			if (indexDic.ContainsKey(2))
			{
				byte[] vbytes = BtConvent.ArraySubToCount(bytes, indexDic[2][0], indexDic[2][1]);
				int vindex = 0;
				int len = BtConvent.ReadInt(vbytes, ref vindex);
				if (len < 0 || len > (vbytes.Length - vindex) / 4)
				{
					throw new ArgumentOutOfRangeException("len");
				}
				equips = new EquipPro[len];
				for (int i = 0; i < len; i++)
				{
					int count = BtConvent.ReadInt(vbytes, ref vindex);
					if (count < 0 || count > vbytes.Length - vindex)
					{
						throw new ArgumentOutOfRangeException("count");
					}
					int indext = 0;
					equips[i] = new EquipPro(BtConvent.ArraySubToCount(vbytes, vindex, count),ref indext);
					vindex += count;
				}
			}
			else
			{
				equips = new EquipPro[0];
			}
			if (indexDic.ContainsKey(3))
			{
				byte[] vbytes = BtConvent.ArraySubToCount(bytes, indexDic[3][0], indexDic[3][1]);
				int vindex = 0;
				int len = BtConvent.ReadInt(vbytes, ref vindex);
				if (len < 0 || len > (vbytes.Length - vindex) / 4)
				{
					throw new ArgumentOutOfRangeException("len");
				}
				skills = new SkillPro[len];
				for (int i = 0; i < len; i++)
				{
					int count = BtConvent.ReadInt(vbytes, ref vindex);
					if (count < 0 || count > vbytes.Length - vindex)
					{
						throw new ArgumentOutOfRangeException("count");
					}
					int indext = 0;
					skills[i] = new SkillPro(BtConvent.ArraySubToCount(vbytes, vindex, count),ref indext);
					vindex += count;
				}
			}
			else
			{
				skills = new SkillPro[0];
			}
			if (indexDic.ContainsKey(4))
			{
				byte[] vbytes = BtConvent.ArraySubToCount(bytes, indexDic[4][0], indexDic[4][1]);
				int vindex = 0;
				int len = BtConvent.ReadInt(vbytes, ref vindex);
				if (len < 0 || len > (vbytes.Length - vindex) / 4)
				{
					throw new ArgumentOutOfRangeException("len");
				}
				useEquips = new EquipPro[len];
				for (int i = 0; i < len; i++)
				{
					int count = BtConvent.ReadInt(vbytes, ref vindex);
					if (count < 0 || count > vbytes.Length - vindex)
					{
						throw new ArgumentOutOfRangeException("count");
					}
					int indext = 0;
					useEquips[i] = new EquipPro(BtConvent.ArraySubToCount(vbytes, vindex, count),ref indext);
					vindex += count;
				}
			}
			else
			{
				useEquips = new EquipPro[0];
			}
			if (indexDic.ContainsKey(5))
			{
				 // ReadInt advances the start stored in indexDic, which is not read again.
				 // equipMaxNum keeps its previous value when key 5 is absent.
				 equipMaxNum = BtConvent.ReadInt(bytes, ref indexDic[5][0]);
			}
		}

		public override byte[] GetBytes()
		{
			Dictionary<int, byte[]> dic = new Dictionary<int, byte[]>();
			// Null and empty arrays are both left out, and both decode back as empty arrays.
			if (items != null && items.Length >0)
			{
				List<byte> vbytes = new List<byte>();
				vbytes.AddRange(BitConverter.GetBytes(items.Length));
				for (int i = 0; i < items.Length; i++)
				{
					byte[] bs = items[i].GetBytes();
					vbytes.AddRange(BitConverter.GetBytes(bs.Length));
					vbytes.AddRange(bs);
				}
				dic.Add(1, vbytes.ToArray());
			}
			if (equips != null && equips.Length >0)
			{
				List<byte> vbytes = new List<byte>();
				vbytes.AddRange(BitConverter.GetBytes(equips.Length));
				for (int i = 0; i < equips.Length; i++)
				{
					byte[] bs = equips[i].GetBytes();
					vbytes.AddRange(BitConverter.GetBytes(bs.Length));
					vbytes.AddRange(bs);
				}
				dic.Add(2, vbytes.ToArray());
			}
			if (skills != null && skills.Length >0)
			{
				List<byte> vbytes = new List<byte>();
				vbytes.AddRange(BitConverter.GetBytes(skills.Length));
				for (int i = 0; i < skills.Length; i++)
				{
					byte[] bs = skills[i].GetBytes();
					vbytes.AddRange(BitConverter.GetBytes(bs.Length));
					vbytes.AddRange(bs);
				}
				dic.Add(3, vbytes.ToArray());
			}
			if (useEquips != null && useEquips.Length >0)
			{
				List<byte> vbytes = new List<byte>();
				vbytes.AddRange(BitConverter.GetBytes(useEquips.Length));
				for (int i = 0; i < useEquips.Length; i++)
				{
					byte[] bs = useEquips[i].GetBytes();
					vbytes.AddRange(BitConverter.GetBytes(bs.Length));
					vbytes.AddRange(bs);
				}
				dic.Add(4, vbytes.ToArray());
			}
			// The cap is written even when it is 0, so key 5 is always present in output from this
			// method.
			dic.Add(5, BitConverter.GetBytes(equipMaxNum));
			string indexStr = "";
			Dictionary<int, byte[]>.Enumerator e = dic.GetEnumerator();
			List<byte> bytes = new List<byte>();
			while (e.MoveNext())
			{
				int lenI = e.Current.Value.Length;
				// Each offset is bytes.Count at the moment its payload is appended, so the index
				// matches the body whatever order the dictionary enumerates in.
				indexStr += e.Current.Key + "," + bytes.Count + "," + lenI + ";";
				bytes.AddRange(e.Current.Value);
			}
			byte[] nums = BtConvent.GetStringBytes(indexStr);
			List<byte> backBytes = new List<byte>();
			// Layout: a 4-byte index length in the machine's byte order (BitConverter), then the
			// index text, then the body.
			backBytes.AddRange(BitConverter.GetBytes(nums.Length));
			backBytes.AddRange(nums);
			backBytes.AddRange(bytes);
			return backBytes.ToArray();
		}
	}
}
