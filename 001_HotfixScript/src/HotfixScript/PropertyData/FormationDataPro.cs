/*
 * Holds three integers and two optional strings, and converts them to and from the keyed layout: a
 * 4-byte length, an index string of "key,start,length;" entries, then the payloads. GetBytes
 * records where each field lands, and ApplyBytes reads each field back by key. This class does not
 * derive from PropertyBasics, so its ApplyBytes and GetBytes are plain methods called directly by
 * whatever holds it.
 */
using System;
using System.Collections.Generic;

namespace HotfixScript.PropertyData
{
	public class FormationDataPro
	{
		public int summonerId;
		public int configId;
		public int level;
		public string upLevelCostNumber;
		public string attackNumber;
		public FormationDataPro()
		{
		}
		public FormationDataPro(byte[] bytes)
		{
			int index = 0;
			ApplyBytes(bytes,ref index);
		}
		public FormationDataPro(byte[] bytes,ref int index)
		{
			ApplyBytes(bytes,ref index);
		}
		public void ApplyBytes(byte[] bytes,ref int index)
		{
			Dictionary<int,int[]> dictionaryByteIndex = new Dictionary<int, int[]>();
			// The index string ends where the payload begins. Reading it moves index to that
			// point, which the slice below relies on.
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
				// Each entry maps a key to its start and length within the payload, for example 4
				// -> {12, n} for the first string after the three ints.
				dictionaryByteIndex.Add(key,new int[]{start,length});
			}
			bytes = BtConvent.ArraySubStartToEnd(bytes,index,bytes.Length);
			if(dictionaryByteIndex.ContainsKey(1))
			{
				summonerId = BtConvent.ReadInt(bytes,ref dictionaryByteIndex[1][0]);
			}
			if(dictionaryByteIndex.ContainsKey(2))
			{
				configId = BtConvent.ReadInt(bytes,ref dictionaryByteIndex[2][0]);
			}
			if(dictionaryByteIndex.ContainsKey(3))
			{
				level = BtConvent.ReadInt(bytes,ref dictionaryByteIndex[3][0]);
			}
			if(dictionaryByteIndex.ContainsKey(4))
			{
				// The ints use fixed 4-byte reads, while the strings need the recorded length as
				// well as the start.
				upLevelCostNumber = BtConvent.ReadString(bytes,dictionaryByteIndex[4][1],ref dictionaryByteIndex[4][0]);
			}
			if(dictionaryByteIndex.ContainsKey(5))
			{
				attackNumber = BtConvent.ReadString(bytes,dictionaryByteIndex[5][1],ref dictionaryByteIndex[5][0]);
			}
		}
		public byte[] GetBytes()
		{
			Dictionary<int, byte[]> proBytes = new Dictionary<int, byte[]>();
			proBytes.Add(1,BitConverter.GetBytes(summonerId));
			proBytes.Add(2,BitConverter.GetBytes(configId));
			proBytes.Add(3,BitConverter.GetBytes(level));
			// Strings that are null or empty get no key. After a read they remain at their prior
			// value, which is null on a new instance.
			if(!string.IsNullOrEmpty(upLevelCostNumber))
			{
				proBytes.Add(4,BtConvent.GetStringBytes(upLevelCostNumber));
			}
			if(!string.IsNullOrEmpty(attackNumber))
			{
				proBytes.Add(5,BtConvent.GetStringBytes(attackNumber));
			}
			string bytesIndex = "";
			Dictionary<int, byte[]>.Enumerator dictionaryInt32Byte = proBytes.GetEnumerator();
			List<byte> allBytesList = new List<byte>();
			while(dictionaryInt32Byte.MoveNext())
			{
				var pairData = dictionaryInt32Byte.Current;
				int length = pairData.Value.Length;
				// The start is the byte count already appended. For example, key 3 starts at 8,
				// and key 4, if present, starts at 12.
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
