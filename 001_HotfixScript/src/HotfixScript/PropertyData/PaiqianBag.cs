/*
 * Wraps an array of PaiqianPro objects and converts it to and from the keyed layout. Key 1 holds
 * one block: a 4-byte element count, then each element's 4-byte length followed by that element's
 * own keyed bytes. ApplyBytes slices out each element and lets PaiqianPro parse it. GetBytes calls
 * each element's GetBytes to build the block.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript.PropertyData
{
	public class PaiqianBag : PropertyBasics
	{
		public PaiqianPro[] paiqians;
		public PaiqianBag()
		{
		}
		public PaiqianBag(byte[] bytes)
		{
			int index = 0;
			ApplyBytes(bytes,ref index);
		}
		public PaiqianBag(byte[] bytes,ref int index)
		{
			ApplyBytes(bytes,ref index);
		}
		public override void ApplyBytes(byte[] bytes,ref int index)
		{
			Dictionary<int,int[]> dictionaryByteIndex = new Dictionary<int, int[]>();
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
			// The offset of the key 1 block counts from the payload start, so the payload is
			// sliced off first.
			bytes = BtConvent.ArraySubStartToEnd(bytes,index,bytes.Length);
			if(dictionaryByteIndex.ContainsKey(1))
			{
				// The block is copied into its own array, so the count and element reads below
				// start from 0.
				byte[] bytesSubTemp1 = BtConvent.ArraySubToCount(bytes,dictionaryByteIndex[1][0],dictionaryByteIndex[1][1]);
				int indexSubTemp1 = 0;
				int paiqiansLength = BtConvent.ReadInt(bytesSubTemp1,ref indexSubTemp1);
				paiqians = new PaiqianPro[paiqiansLength];
				for (int i=0;i<paiqiansLength;i++)
				{
					int bytesSubLengthTemp1 = BtConvent.ReadInt(bytesSubTemp1,ref indexSubTemp1);
					int indexSubTemp = 0;
					// Each element is parsed from an exact slice of its recorded length. Its
					// internal offsets then count from the start of that slice.
					paiqians[i] = new PaiqianPro(BtConvent.ArraySubToCount(bytesSubTemp1,indexSubTemp1,bytesSubLengthTemp1), ref indexSubTemp);
					// The element's ApplyBytes does not report how far it read, so the cursor
					// steps by the stored element length instead.
					indexSubTemp1 = indexSubTemp1 + bytesSubLengthTemp1;
				}
			}
			else
			{
				// An absent key yields an empty array, so both a null and an empty paiqians read
				// back as a zero-length array.
				paiqians = new PaiqianPro[0];
			}
		}
		public override byte[] GetBytes()
		{
			Dictionary<int, byte[]> proBytes = new Dictionary<int, byte[]>();
			// A null or empty array is written as no key at all.
			if(paiqians != null && paiqians.Length > 0)
			{
				List<byte> bytesSubLength = new List<byte>();
				bytesSubLength.AddRange(BitConverter.GetBytes(paiqians.Length));
				for(int i=0;i<paiqians.Length;i++)
				{
					byte[] paiqiansBytes = paiqians[i].GetBytes();
					// Example: two elements of 20 and 24 bytes make a block of 4 + (4 + 20) + (4 +
					// 24) = 56 bytes.
					bytesSubLength.AddRange(BitConverter.GetBytes(paiqiansBytes.Length));
					bytesSubLength.AddRange(paiqiansBytes);
				}
				proBytes.Add(1,bytesSubLength.ToArray());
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
