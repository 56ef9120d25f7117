/*
 * Holds the equipment-drop config table. Protobuf fills the list field, and after deserialization
 * each row is moved into a dictionary keyed by Id and the list is emptied. From then on every
 * lookup reads only the dictionary. The static Instance holds the most recently constructed
 * category.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using HUnityFrame;
using MongoDB.Bson.Serialization.Attributes;


namespace DataConfig
{
	[ProtoContract]
	public class EquipDropConfigCategory: ProtoObject
	{
		public static EquipDropConfigCategory Instance;
	
		[ProtoIgnore]
		[BsonIgnore]
		private Dictionary<int, EquipDropConfig> dict = new Dictionary<int, EquipDropConfig>();
	
		[BsonElement]
		[ProtoMember(1)]
		private List<EquipDropConfig> list = new List<EquipDropConfig>();
		
		public EquipDropConfigCategory()
		{
			Instance = this;
		}

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach (EquipDropConfig config in list)
			{
				// Dictionary.Add throws on a duplicate Id, so two rows sharing an Id make
				// deserialization fail.
				this.dict.Add(config.Id, config);
			}

			// Clearing after the copy leaves the rows only in the dictionary, so the serialized
			// list no longer holds them.
			this.list.Clear();
			this.EndInit();
		}
		
		public EquipDropConfig Get(int id)
		{
			// A missing id leaves item null, which becomes an exception naming the table and id;
			// call Contain first where absence is expected.
			this.dict.TryGetValue(id, out EquipDropConfig item);

			if (item == null)
			{
				throw new Exception($"配置找不到，配置表名: {nameof (EquipDropConfig)}，配置id: {id}");
			}

			return item;
		}
		
		public bool Contain(int id)
		{
			return this.dict.ContainsKey(id);
		}

		public Dictionary<int, EquipDropConfig> GetAll()
		{
			return this.dict;
		}

		public EquipDropConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			// Takes the first value in dictionary enumeration order, not a chosen row; the guard
			// above returns null for an empty table.
			var enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
	[ProtoContract]
	public class EquipDropConfig: ProtoObject, IConfig
	{
			/// <summary>
			/// id
			/// </summary>
			[ProtoMember(1, IsRequired  = true)]
			public int Id{ get; set; }
			/// <summary>
			/// 装备名
			/// </summary>
			[ProtoMember(2, IsRequired  = true)]
			public string name{ get; set; }

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
