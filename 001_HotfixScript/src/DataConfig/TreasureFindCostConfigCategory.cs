/*
 * Builds the treasure-hunt cost table. Protobuf-net fills the list tagged 1, then
 * AfterDeserialization copies each row into the Id dictionary and clears the list. From then on
 * Get, Contain, GetAll and GetOne read only the dictionary.
 */
namespace DataConfig
{
    using System;
    using System.Collections.Generic;
    using ProtoBuf;
    using MongoDB.Bson.Serialization.Attributes;
    using HUnityFrame;
    [ProtoContract]
    public class TreasureFindCostConfigCategory : ProtoObject
    {
        public static TreasureFindCostConfigCategory Instance;
        [ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, TreasureFindCostConfig> dict = new Dictionary<int, TreasureFindCostConfig>();
        [BsonElement]
        [ProtoMember(1)]
        private List<TreasureFindCostConfig> list = new List<TreasureFindCostConfig>();

        /// <summary>
        /// Each construction overwrites the static Instance, so loading the table again replaces
        /// what every caller sees through Instance.
        /// </summary>
        public TreasureFindCostConfigCategory()
        {
            Instance = this;
        }


		[ProtoAfterDeserialization]
		public  void AfterDeserialization()
		{
			foreach (TreasureFindCostConfig config in list)
            {
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
		}


		 public TreasureFindCostConfig Get(int id)
         {
            TreasureFindCostConfig item;
            this.dict.TryGetValue(id, out item);

            // An unknown Id throws, with the table name and Id in the message, rather than
            // returning null; use Contain to test first.
            if (item == null)
            {
                throw new Exception(string.Format("配置找不到，配置表名: {0}，配置id: {1}", "TreasureFindCostConfig", id));
            }

            return item;
         }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, TreasureFindCostConfig> GetAll()
        {
            return this.dict;
        }

        public TreasureFindCostConfig GetOne()
        {
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            foreach (TreasureFindCostConfig config in this.dict.Values)
            {
                return config;
            }
            return null;
        }
    }
}
