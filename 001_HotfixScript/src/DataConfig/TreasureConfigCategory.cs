/*
 * Loads the treasure table the same way as the other categories. The list tagged 1 is the
 * serialized form; AfterDeserialization indexes it by Id into a dictionary and clears it. The
 * constructor points the static Instance at the new object.
 */
namespace DataConfig
{
    using System;
    using System.Collections.Generic;
    using ProtoBuf;
    using MongoDB.Bson.Serialization.Attributes;
    using HUnityFrame;
    [ProtoContract]
    public class TreasureConfigCategory : ProtoObject
    {
        public static TreasureConfigCategory Instance;
        [ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, TreasureConfig> dict = new Dictionary<int, TreasureConfig>();
        [ProtoMember(1)]
        [BsonElement]
        private List<TreasureConfig> list = new List<TreasureConfig>();

        public TreasureConfigCategory()
        {
            Instance = this;
        }


		[ProtoAfterDeserialization]
		public  void AfterDeserialization()
		{
			foreach (TreasureConfig config in list)
            {
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
		}


		 public TreasureConfig Get(int id)
         {
            TreasureConfig item;
            // TryGetValue leaves item null when the Id is absent, and the null check turns that
            // into an exception naming the table and Id. Callers that may ask for unknown ids
            // should test Contain first.
            this.dict.TryGetValue(id, out item);

            if (item == null)
            {
                throw new Exception(string.Format("配置找不到，配置表名: {0}，配置id: {1}", "TreasureConfig", id));
            }

            return item;
         }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        /// <summary>
        /// The returned dictionary is the live index itself, so adding or removing through it
        /// changes what Get and Contain see.
        /// </summary>
        public Dictionary<int, TreasureConfig> GetAll()
        {
            return this.dict;
        }

        public TreasureConfig GetOne()
        {
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            foreach (TreasureConfig config in this.dict.Values)
            {
                return config;
            }
            return null;
        }
    }
}
