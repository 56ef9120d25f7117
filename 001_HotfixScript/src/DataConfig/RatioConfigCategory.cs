/*
 * Loads the RatioConfig table. Protobuf-net fills the private list from tag 1, then
 * AfterDeserialization moves every row into a dictionary keyed by Id and empties the list. Every
 * later lookup reads that dictionary only, and the constructor publishes the newest instance
 * through the static Instance.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class RatioConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Built only in memory, since neither protobuf nor BSON stores it, so it stays empty until
        /// AfterDeserialization runs.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, RatioConfig> dict = new Dictionary<int, RatioConfig>();
        
        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<RatioConfig> list = new List<RatioConfig>();
        
        public static RatioConfigCategory Instance;

        public RatioConfigCategory()
        {
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (RatioConfig config in list)
            {
                // Add throws on a repeated Id, so two rows with the same Id stop the load.
                this.dict.Add(config.Id, config);
            }
            
            this.list.Clear();
this.EndInit();
        }

        public RatioConfig Get(int id)
        {
            this.dict.TryGetValue(id, out RatioConfig itemConfig);

            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(RatioConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, RatioConfig> GetAll()
        {
            return this.dict;
        }

        public RatioConfig GetOne()
        {
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            var enumerator = this.dict.Values.GetEnumerator();
            enumerator.MoveNext();
            return enumerator.Current;
        }
    }
}
