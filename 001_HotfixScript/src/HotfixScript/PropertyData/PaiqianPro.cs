/*
 * Holds six integers and an array of PaiqianAwardPro, and converts them to and from the keyed
 * layout. Keys 1 to 6 are the integers. Key 7 is a nested block: a 4-byte count, then each award's
 * length followed by that award's bytes. GetBytes calls each award's GetBytes. ApplyBytes rebuilds
 * the awards from exact slices of the block. This class is itself serialized as one element of
 * PaiqianBag.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript.PropertyData
{
	public class PaiqianPro
	{
		public int Id;
		public int summonedId;
		public int startTime;
		public int endTime;
		public int minInterval;
		public int xunbaoConfigId;
		public PaiqianAwardPro[] awards;
		public PaiqianPro()
		{
		}
		public PaiqianPro(byte[] bytes)
		{
			int index = 0;
			ApplyBytes(bytes,ref index);
		}
		/// <summary>
		/// Only the index string moves the index. A caller reading a run of these objects must step
		/// over each one by its known length, as PaiqianBag does.
		/// </summary>
		public PaiqianPro(byte[] bytes,ref int index)
		{
			ApplyBytes(bytes,ref index);
		}
		public void ApplyBytes(byte[] bytes,ref int index)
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
			// From here on, bytes is the payload alone, so every recorded start counts from 0.
			bytes = BtConvent.ArraySubStartToEnd(bytes,index,bytes.Length);
			if(dictionaryByteIndex.ContainsKey(1))
			{
				// The read advances the start stored in the dictionary entry. If a key is missing,
				// its integer keeps its existing value.
				Id = BtConvent.ReadInt(bytes,ref dictionaryByteIndex[1][0]);
			}
			if(dictionaryByteIndex.ContainsKey(2))
			{
				summonedId = BtConvent.ReadInt(bytes,ref dictionaryByteIndex[2][0]);
			}
			if(dictionaryByteIndex.ContainsKey(3))
			{
				startTime = BtConvent.ReadInt(bytes,ref dictionaryByteIndex[3][0]);
			}
			if(dictionaryByteIndex.ContainsKey(4))
			{
				endTime = BtConvent.ReadInt(bytes,ref dictionaryByteIndex[4][0]);
			}
			if(dictionaryByteIndex.ContainsKey(5))
			{
				minInterval = BtConvent.ReadInt(bytes,ref dictionaryByteIndex[5][0]);
			}
			if(dictionaryByteIndex.ContainsKey(6))
			{
				xunbaoConfigId = BtConvent.ReadInt(bytes,ref dictionaryByteIndex[6][0]);
			}
			if(dictionaryByteIndex.ContainsKey(7))
			{
				// The award block is copied out so its count and its per-award lengths read from
				// offset 0.
				byte[] bytesSubTemp1 = BtConvent.ArraySubToCount(bytes,dictionaryByteIndex[7][0],dictionaryByteIndex[7][1]);
				int indexSubTemp1 = 0;
				int awardsLength = BtConvent.ReadInt(bytesSubTemp1,ref indexSubTemp1);
				awards = new PaiqianAwardPro[awardsLength];
				for (int i=0;i<awardsLength;i++)
				{
					int bytesSubLengthTemp1 = BtConvent.ReadInt(bytesSubTemp1,ref indexSubTemp1);
					int indexSubTemp = 0;
					// Each award parses its own slice, which holds its own length prefix and index
					// string.
					awards[i] = new PaiqianAwardPro(BtConvent.ArraySubToCount(bytesSubTemp1,indexSubTemp1,bytesSubLengthTemp1), ref indexSubTemp);
					// The cursor moves by the stored award length because the award's parse moves
					// only its own local index.
					indexSubTemp1 = indexSubTemp1 + bytesSubLengthTemp1;
				}
			}
			else
			{
				// If key 7 is missing, the result is an empty array, not null.
				awards = new PaiqianAwardPro[0];
			}
		}
		public byte[] GetBytes()
		{
			Dictionary<int, byte[]> proBytes = new Dictionary<int, byte[]>();
			proBytes.Add(1,BitConverter.GetBytes(Id));
			proBytes.Add(2,BitConverter.GetBytes(summonedId));
			proBytes.Add(3,BitConverter.GetBytes(startTime));
			proBytes.Add(4,BitConverter.GetBytes(endTime));
			proBytes.Add(5,BitConverter.GetBytes(minInterval));
			proBytes.Add(6,BitConverter.GetBytes(xunbaoConfigId));
			// Awards that are null or empty are left out, and they read back as an empty array.
			if(awards != null && awards.Length > 0)
			{
				List<byte> bytesSubLength = new List<byte>();
				bytesSubLength.AddRange(BitConverter.GetBytes(awards.Length));
				for(int i=0;i<awards.Length;i++)
				{
					byte[] awardsBytes = awards[i].GetBytes();
					bytesSubLength.AddRange(BitConverter.GetBytes(awardsBytes.Length));
					bytesSubLength.AddRange(awardsBytes);
				}
				proBytes.Add(7,bytesSubLength.ToArray());
			}
			string bytesIndex = "";
			Dictionary<int, byte[]>.Enumerator dictionaryInt32Byte = proBytes.GetEnumerator();
			List<byte> allBytesList = new List<byte>();
			while(dictionaryInt32Byte.MoveNext())
			{
				var pairData = dictionaryInt32Byte.Current;
				int length = pairData.Value.Length;
				// The six integers take payload offsets 0, 4, 8, 12, 16 and 20, and the awards
				// block, if present, starts at 24.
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
