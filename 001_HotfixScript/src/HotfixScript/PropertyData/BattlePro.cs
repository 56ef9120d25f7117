/*
 * Converts a battle state snapshot to and from a keyed byte layout. The snapshot holds int ids and
 * counters, numbers carried as strings, formation and summoned arrays, an int drop list, a ulong
 * lifetime and a boss flag. GetBytes gives each field a fixed key from 1 to 21, joins the payloads
 * into one body, and puts a 4-byte length and a text index of "key,offset,length;" entries in
 * front of it. ApplyBytes parses that index, drops everything before the body and decodes only the
 * keys it finds. Fields whose key is absent keep their current values, except the arrays, which
 * become empty.
 */
using System.Collections.Generic;
using System;
namespace HotfixScript.PropertyData
{
	public class BattlePro:PropertyBasics 
	{
		public int playerFormationId;
		public int levelId;
		public string numberGold;
		public int playerLevel;
		public string attackNumber;
		public string upLevelCostNumber;
		public string numberHp;
		public string numberMaxHp;
		public string numberAddLevelGold;
		public int monsterId;
		public FormationDataPro[] formations;
		public SummonedPro[] summoneds;
		public int[] threeDrops;
		public string offlineTimeStr;
		public string summoerTotalSecoHurt;
		public ulong levelLifeTime;
		public int levelConfigId;
		public int bossClampIndex;
		public bool isBossLevel;
		public int threeEndSeed;
		public int levelBossNum;

		public BattlePro()
		{
		}

		public BattlePro(byte[] bytes)
		{
			int index = 0;
			ApplyBytes(bytes, ref index);
		}

		public BattlePro(byte[] bytes,ref int index)
		{
			ApplyBytes(bytes, ref index);
		}

		public override void ApplyBytes (byte[] bytes, ref int index)
		{
			// Holds key to {start, length}, relative to the body.
			Dictionary<int, int[]> indexDic = new Dictionary<int, int[]>();
			string[] vstr = BtConvent.ReadLengthString(bytes, ref index).Split(';');
			for (int i = 0; i < vstr.Length; i++)
			{
				if (string.IsNullOrEmpty(vstr[i]))
				{
					continue;
				}
				// An entry with fewer than three comma parts throws, a number that cannot be
				// parsed becomes 0, and a repeated key makes Add throw ArgumentException.
				string[] str = vstr[i].Split(',');
				int key;
				int.TryParse(str[0], out key);
				int start;
				int.TryParse(str[1], out start);
				int count;
				int.TryParse(str[2], out count);
				indexDic.Add(key, new int[] { start, count });
			}
			// Offsets in the index count from the body start, so the header is cut off before any
			// field is read.
			bytes = BtConvent.ArraySubStartToEnd(bytes, index, bytes.Length);
			if (indexDic.ContainsKey(1))
			{
				 playerFormationId = BtConvent.ReadInt(bytes, ref indexDic[1][0]);
			}
			if (indexDic.ContainsKey(2))
			{
				 levelId = BtConvent.ReadInt(bytes, ref indexDic[2][0]);
			}
			if (indexDic.ContainsKey(3))
			{
				 // Strings are read using the payload length taken from their index entry.
				 numberGold = BtConvent.ReadString(bytes, indexDic[3][1], ref indexDic[3][0]);
			}
			if (indexDic.ContainsKey(4))
			{
				 playerLevel = BtConvent.ReadInt(bytes, ref indexDic[4][0]);
			}
			if (indexDic.ContainsKey(5))
			{
				 attackNumber = BtConvent.ReadString(bytes, indexDic[5][1], ref indexDic[5][0]);
			}
			if (indexDic.ContainsKey(6))
			{
				 upLevelCostNumber = BtConvent.ReadString(bytes, indexDic[6][1], ref indexDic[6][0]);
			}
			if (indexDic.ContainsKey(7))
			{
				 numberHp = BtConvent.ReadString(bytes, indexDic[7][1], ref indexDic[7][0]);
			}
			if (indexDic.ContainsKey(8))
			{
				 numberMaxHp = BtConvent.ReadString(bytes, indexDic[8][1], ref indexDic[8][0]);
			}
			if (indexDic.ContainsKey(9))
			{
				 numberAddLevelGold = BtConvent.ReadString(bytes, indexDic[9][1], ref indexDic[9][0]);
			}
			if (indexDic.ContainsKey(10))
			{
				 monsterId = BtConvent.ReadInt(bytes, ref indexDic[10][0]);
			}
			if (indexDic.ContainsKey(11))
			{
				byte[] vbytes = BtConvent.ArraySubToCount(bytes, indexDic[11][0], indexDic[11][1]);
				int vindex = 0;
				int len = BtConvent.ReadInt(vbytes, ref vindex);
				// len is capped at the remaining bytes divided by 4, because each element carries
				// at least a 4-byte length prefix. This stops a corrupt count from allocating a
				// huge array.
				if (len < 0 || len > (vbytes.Length - vindex) / 4)
				{
					throw new ArgumentOutOfRangeException("len");
				}
				formations = new FormationDataPro[len];
				for (int i = 0; i < len; i++)
				{
					int count = BtConvent.ReadInt(vbytes, ref vindex);
					// Each element's length must fit in the rest of the payload before the slice
					// is taken.
					if (count < 0 || count > vbytes.Length - vindex)
					{
						throw new ArgumentOutOfRangeException("count");
					}
					// Elements decode from their own slice at offset 0, and vindex advances by the
					// declared length.
					int indext = 0;
					formations[i] = new FormationDataPro(BtConvent.ArraySubToCount(vbytes, vindex, count),ref indext);
					vindex += count;
				}
			}
			else
			{
				formations = new FormationDataPro[0];
			}
			if (indexDic.ContainsKey(12))
			{
				byte[] vbytes = BtConvent.ArraySubToCount(bytes, indexDic[12][0], indexDic[12][1]);
				int vindex = 0;
				int len = BtConvent.ReadInt(vbytes, ref vindex);
				if (len < 0 || len > (vbytes.Length - vindex) / 4)
				{
					throw new ArgumentOutOfRangeException("len");
				}
				summoneds = new SummonedPro[len];
				for (int i = 0; i < len; i++)
				{
					int count = BtConvent.ReadInt(vbytes, ref vindex);
					if (count < 0 || count > vbytes.Length - vindex)
					{
						throw new ArgumentOutOfRangeException("count");
					}
					int indext = 0;
					summoneds[i] = new SummonedPro(BtConvent.ArraySubToCount(vbytes, vindex, count),ref indext);
					vindex += count;
				}
			}
			else
			{
				summoneds = new SummonedPro[0];
			}
			if (indexDic.ContainsKey(13))
			{
				byte[] vbytes = BtConvent.ArraySubToCount(bytes, indexDic[13][0], indexDic[13][1]);
				int vindex = 0;
				int len = BtConvent.ReadInt(vbytes, ref vindex);
				// Here each element is exactly one 4-byte int, so the same bound keeps every
				// ReadInt in the loop inside vbytes. A 12-byte payload allows at most (12 - 4) / 4
				// = 2 values.
				if (len < 0 || len > (vbytes.Length - vindex) / 4)
				{
					throw new ArgumentOutOfRangeException("len");
				}
				threeDrops = new int[len];
				for (int i = 0; i < len; i++)
				{
					threeDrops[i] = BtConvent.ReadInt(vbytes, ref vindex);
				}
			}
			else
			{
				threeDrops = new int[0];
			}
			if (indexDic.ContainsKey(14))
			{
				 offlineTimeStr = BtConvent.ReadString(bytes, indexDic[14][1], ref indexDic[14][0]);
			}
			if (indexDic.ContainsKey(15))
			{
				 summoerTotalSecoHurt = BtConvent.ReadString(bytes, indexDic[15][1], ref indexDic[15][0]);
			}
			if (indexDic.ContainsKey(16))
			{
				 // levelLifeTime takes 8 bytes, matching BitConverter.GetBytes(ulong) in GetBytes.
				 levelLifeTime = BtConvent.ReadULong(bytes, ref indexDic[16][0]);
			}
			if (indexDic.ContainsKey(17))
			{
				 levelConfigId = BtConvent.ReadInt(bytes, ref indexDic[17][0]);
			}
			if (indexDic.ContainsKey(18))
			{
				 bossClampIndex = BtConvent.ReadInt(bytes, ref indexDic[18][0]);
			}
			if (indexDic.ContainsKey(19))
			{
				 // ToBoolean reads the single byte at the entry's start, and any nonzero byte is
				 // true.
				 isBossLevel = BitConverter.ToBoolean(bytes, indexDic[19][0]);
			}
			if (indexDic.ContainsKey(20))
			{
				 threeEndSeed = BtConvent.ReadInt(bytes, ref indexDic[20][0]);
			}
			if (indexDic.ContainsKey(21))
			{
				 levelBossNum = BtConvent.ReadInt(bytes, ref indexDic[21][0]);
			}
		}

		public override byte[] GetBytes()
		{
			Dictionary<int, byte[]> dic = new Dictionary<int, byte[]>();
			// Int, ulong and bool fields are written even when zero or false, so their keys are
			// always present in output from this method.
			dic.Add(1, BitConverter.GetBytes(playerFormationId));
			dic.Add(2, BitConverter.GetBytes(levelId));
			// Null and empty strings are both left out. On decode such a field is simply not
			// assigned, so a fresh instance ends up with null rather than an empty string.
			if (!string.IsNullOrEmpty(numberGold))
			{
				dic.Add(3, BtConvent.GetStringBytes(numberGold));
			}
			dic.Add(4, BitConverter.GetBytes(playerLevel));
			if (!string.IsNullOrEmpty(attackNumber))
			{
				dic.Add(5, BtConvent.GetStringBytes(attackNumber));
			}
			if (!string.IsNullOrEmpty(upLevelCostNumber))
			{
				dic.Add(6, BtConvent.GetStringBytes(upLevelCostNumber));
			}
			if (!string.IsNullOrEmpty(numberHp))
			{
				dic.Add(7, BtConvent.GetStringBytes(numberHp));
			}
			if (!string.IsNullOrEmpty(numberMaxHp))
			{
				dic.Add(8, BtConvent.GetStringBytes(numberMaxHp));
			}
			if (!string.IsNullOrEmpty(numberAddLevelGold))
			{
				dic.Add(9, BtConvent.GetStringBytes(numberAddLevelGold));
			}
			dic.Add(10, BitConverter.GetBytes(monsterId));
			// Arrays with no elements are left out and decode back as empty arrays.
			if (formations != null && formations.Length >0)
			{
				List<byte> vbytes = new List<byte>();
				vbytes.AddRange(BitConverter.GetBytes(formations.Length));
				for (int i = 0; i < formations.Length; i++)
				{
					byte[] bs = formations[i].GetBytes();
					vbytes.AddRange(BitConverter.GetBytes(bs.Length));
					vbytes.AddRange(bs);
				}
				dic.Add(11, vbytes.ToArray());
			}
			if (summoneds != null && summoneds.Length >0)
			{
				List<byte> vbytes = new List<byte>();
				vbytes.AddRange(BitConverter.GetBytes(summoneds.Length));
				for (int i = 0; i < summoneds.Length; i++)
				{
					byte[] bs = summoneds[i].GetBytes();
					vbytes.AddRange(BitConverter.GetBytes(bs.Length));
					vbytes.AddRange(bs);
				}
				dic.Add(12, vbytes.ToArray());
			}
			if (threeDrops != null && threeDrops.Length >0)
			{
				List<byte> vbytes = new List<byte>();
				vbytes.AddRange(BitConverter.GetBytes(threeDrops.Length));
				for (int i = 0; i < threeDrops.Length; i++)
				{
					vbytes.AddRange(BitConverter.GetBytes(threeDrops[i]));
				}
				dic.Add(13, vbytes.ToArray());
			}
			if (!string.IsNullOrEmpty(offlineTimeStr))
			{
				dic.Add(14, BtConvent.GetStringBytes(offlineTimeStr));
			}
			if (!string.IsNullOrEmpty(summoerTotalSecoHurt))
			{
				dic.Add(15, BtConvent.GetStringBytes(summoerTotalSecoHurt));
			}
			// With every string and array empty, the body holds keys 1, 2, 4 and 10 at 4 bytes
			// each, key 16 at 8 bytes, keys 17 and 18 at 4 each, key 19 at 1 byte, and keys 20 and
			// 21 at 4 each: 41 bytes in all.
			dic.Add(16, BitConverter.GetBytes(levelLifeTime));
			dic.Add(17, BitConverter.GetBytes(levelConfigId));
			dic.Add(18, BitConverter.GetBytes(bossClampIndex));
			dic.Add(19, BitConverter.GetBytes(isBossLevel));
			dic.Add(20, BitConverter.GetBytes(threeEndSeed));
			dic.Add(21, BitConverter.GetBytes(levelBossNum));
			string indexStr = "";
			Dictionary<int, byte[]>.Enumerator e = dic.GetEnumerator();
			List<byte> bytes = new List<byte>();
			while (e.MoveNext())
			{
				int lenI = e.Current.Value.Length;
				// Each offset is bytes.Count before the payload is appended, so the index matches
				// the body whatever order the dictionary yields.
				indexStr += e.Current.Key + "," + bytes.Count + "," + lenI + ";";
				bytes.AddRange(e.Current.Value);
			}
			byte[] nums = BtConvent.GetStringBytes(indexStr);
			List<byte> backBytes = new List<byte>();
			// Output is a 4-byte index length in the machine's byte order, then the index text,
			// then the body.
			backBytes.AddRange(BitConverter.GetBytes(nums.Length));
			backBytes.AddRange(nums);
			backBytes.AddRange(bytes);
			return backBytes.ToArray();
		}
	}
}
