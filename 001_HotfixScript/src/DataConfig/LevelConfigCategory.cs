/*
 * Holds the level config table. The protobuf-filled list is moved into an Id-keyed dictionary
 * after deserialization and then cleared. Get, Contain, GetAll and GetOne all read that
 * dictionary. The static Instance points at the most recently constructed category, so code
 * elsewhere reaches the table through it once it has been created.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using HUnityFrame;
using MongoDB.Bson.Serialization.Attributes;


namespace DataConfig
{
	[ProtoContract]
	public class LevelConfigCategory: ProtoObject
	{
		public static LevelConfigCategory Instance;
	
		[ProtoIgnore]
		[BsonIgnore]
		private Dictionary<int, LevelConfig> dict = new Dictionary<int, LevelConfig>();
	
		[BsonElement]
		[ProtoMember(1)]
		private List<LevelConfig> list = new List<LevelConfig>();
		
		public LevelConfigCategory()
		{
			Instance = this;
		}

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			foreach (LevelConfig config in list)
			{
				// Add rather than the indexer makes a duplicate Id throw instead of silently
				// replacing the earlier row.
				this.dict.Add(config.Id, config);
			}

			this.list.Clear();
			this.EndInit();
		}
		
		public LevelConfig Get(int id)
		{
			// TryGetValue leaves item null for an unknown id, and that null is converted into an
			// exception carrying the table name and id.
			this.dict.TryGetValue(id, out LevelConfig item);

			if (item == null)
			{
				throw new Exception($"配置找不到，配置表名: {nameof (LevelConfig)}，配置id: {id}");
			}

			return item;
		}
		
		public bool Contain(int id)
		{
			return this.dict.ContainsKey(id);
		}

		public Dictionary<int, LevelConfig> GetAll()
		{
			// Returns the live dictionary itself, so callers that modify it change the table for
			// everyone.
			return this.dict;
		}

		public LevelConfig GetOne()
		{
			if (this.dict == null || this.dict.Count <= 0)
			{
				return null;
			}
			// The first row in enumeration order, which depends on the dictionary and not on Id;
			// null was already returned above when the table is empty.
			var enumerator = this.dict.Values.GetEnumerator();
			enumerator.MoveNext();
			return enumerator.Current;
		}
	}
	/// <summary>
	/// One row of the level table; every member is marked IsRequired, so protobuf writes each field
	/// even when it holds its default value.
	/// </summary>
	[ProtoContract]
	public class LevelConfig: ProtoObject, IConfig
	{
			/// <summary>
			/// 系统ID
			/// </summary>
			[ProtoMember(1, IsRequired  = true)]
			public int Id{ get; set; }
			/// <summary>
			/// 关卡数量
			/// </summary>
			[ProtoMember(2, IsRequired  = true)]
			public int levelRect{ get; set; }
			[ProtoMember(3, IsRequired  = true)]
			public int inheritHpRatio{ get; set; }
			[ProtoMember(4, IsRequired  = true)]
			public int[] upHpRatios{ get; set; }
			/// <summary>
			/// 怪物ids
			/// </summary>
			[ProtoMember(5, IsRequired  = true)]
			public int[] monsterIds{ get; set; }
			/// <summary>
			/// 随机产出组件的数量
			/// </summary>
			[ProtoMember(6, IsRequired  = true)]
			public int[] countRect{ get; set; }
			[ProtoMember(7, IsRequired  = true)]
			public int inheritGoldRatioo{ get; set; }
			[ProtoMember(8, IsRequired  = true)]
			public int[] upGoldRatios{ get; set; }

		[ProtoAfterDeserialization]
		public void AfterDeserialization()
		{
			this.EndInit();
		}
	}
}
