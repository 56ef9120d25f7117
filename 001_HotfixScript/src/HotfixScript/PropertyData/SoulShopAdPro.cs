/*
 * Holds an integer and an array of SoulShopAdItem, and converts them to and from the keyed layout:
 * a 4-byte length, an index string of "key,start,length;" entries, then the payloads. Key 1 holds
 * the integer. Key 2 holds a block of a 4-byte count, then each item's 4-byte length followed by
 * the bytes that item's GetBytes produced. ApplyBytes rebuilds each item from an exact slice, so
 * SoulShopAdItem must accept a byte array with a ref index and be able to read back its own
 * GetBytes output.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript.PropertyData
{
	public class SoulShopAdPro : PropertyBasics
	{
		public int nextRefshTime;
		public SoulShopAdItem[] soulItems;
		public SoulShopAdPro()
		{
		}
		public SoulShopAdPro(byte[] bytes)
		{
			int index = 0;
			ApplyBytes(bytes,ref index);
		}
		public SoulShopAdPro(byte[] bytes,ref int index)
		{
			ApplyBytes(bytes,ref index);
		}
		public override void ApplyBytes(byte[] bytes,ref int index)
		{
			Dictionary<int,int[]> dictionaryByteIndex = new Dictionary<int, int[]>();
			// Reading the index string moves index to the first payload byte, and that position is
			// used for the slice below.
			string[] dbis = BtConvent.ReadLengthString(bytes,ref index).Split(';');
			for (int i=0;i<dbis.Length;i++)
			{
				if(string.IsNullOrEmpty(dbis[i]))
				{
					continue;
				}
				string[] dbi = dbis[i].Split(',');
				int key,start,length;
				int.TryParse(dbi[0],out key);
				int.TryParse(dbi[1],out start);
				int.TryParse(dbi[2],out length);
				dictionaryByteIndex.Add(key,new int[]{start,length});
			}
			// Recorded starts count from the payload, not from the start of the whole array.
			bytes = BtConvent.ArraySubStartToEnd(bytes,index,bytes.Length);
			if(dictionaryByteIndex.ContainsKey(1))
			{
				nextRefshTime = BtConvent.ReadInt(bytes,ref dictionaryByteIndex[1][0]);
			}
			if(dictionaryByteIndex.ContainsKey(2))
			{
				// The item block is sliced to its recorded length, so reading cannot run into
				// bytes that belong to other keys.
				byte[] bytesSubTemp1 = BtConvent.ArraySubToCount(bytes,dictionaryByteIndex[2][0],dictionaryByteIndex[2][1]);
				int indexSubTemp1 = 0;
				int soulItemsLength = BtConvent.ReadInt(bytesSubTemp1,ref indexSubTemp1);
				soulItems = new SoulShopAdItem[soulItemsLength];
				for (int i=0;i<soulItemsLength;i++)
				{
					int bytesSubLengthTemp1 = BtConvent.ReadInt(bytesSubTemp1,ref indexSubTemp1);
					int indexSubTemp = 0;
					// Each item receives only its own bytes and a fresh index of 0.
					soulItems[i] = new SoulShopAdItem(BtConvent.ArraySubToCount(bytesSubTemp1,indexSubTemp1,bytesSubLengthTemp1), ref indexSubTemp);
					// The cursor steps by the stored item length, because the item's parse does
					// not move this cursor.
					indexSubTemp1 = indexSubTemp1 + bytesSubLengthTemp1;
				}
			}
			else
			{
				// A missing key 2 gives an empty array, so a soulItems that was null before
				// serializing comes back empty.
				soulItems = new SoulShopAdItem[0];
			}
		}
		public override byte[] GetBytes()
		{
			Dictionary<int, byte[]> proBytes = new Dictionary<int, byte[]>();
			proBytes.Add(1,BitConverter.GetBytes(nextRefshTime));
			// A null or empty soulItems adds no key, and only nextRefshTime is written.
			if(soulItems != null && soulItems.Length > 0)
			{
				List<byte> bytesSubLength = new List<byte>();
				bytesSubLength.AddRange(BitConverter.GetBytes(soulItems.Length));
				for(int i=0;i<soulItems.Length;i++)
				{
					byte[] soulItemsBytes = soulItems[i].GetBytes();
					// Example: three items of 16 bytes each make a block of 4 + 3 × (4 + 16) = 64
					// bytes, recorded as "2,4,64;".
					bytesSubLength.AddRange(BitConverter.GetBytes(soulItemsBytes.Length));
					bytesSubLength.AddRange(soulItemsBytes);
				}
				proBytes.Add(2,bytesSubLength.ToArray());
			}
			string bytesIndex = "";
			Dictionary<int, byte[]>.Enumerator dictionaryInt32Byte = proBytes.GetEnumerator();
			List<byte> allBytesList = new List<byte>();
			while(dictionaryInt32Byte.MoveNext())
			{
				var pairData = dictionaryInt32Byte.Current;
				int length = pairData.Value.Length;
				bytesIndex = string.Concat(bytesIndex,pairData.Key.ToString(),",",allBytesList.Count.ToString(),",",length.ToString(),";");
				allBytesList.AddRange(pairData.Value);
			}
			byte[] bytesIndexBytes = BtConvent.GetStringBytes(bytesIndex);
			List<byte> retBytesList = new List<byte>();
			retBytesList.AddRange(BitConverter.GetBytes(bytesIndexBytes.Length));
			retBytesList.AddRange(bytesIndexBytes);
			retBytesList.AddRange(allBytesList);
			return retBytesList.ToArray();
		}
	}
}
