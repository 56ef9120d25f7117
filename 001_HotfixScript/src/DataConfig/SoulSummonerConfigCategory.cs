/*
 * Makes SoulSummonerConfig rows available by Id. The serialized form is the list on tag 1. The
 * runtime form is dict, filled in AfterDeserialization, after which the list is emptied. Get
 * throws for unknown ids, while Contain and GetOne answer without throwing. The constructor
 * assigns the static Instance.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class SoulSummonerConfigCategory: HUnityFrame.ProtoObject
    {
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, SoulSummonerConfig> dict = new Dictionary<int, SoulSummonerConfig>();
        
        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<SoulSummonerConfig> list = new List<SoulSummonerConfig>();
        
        public static SoulSummonerConfigCategory Instance;

        public SoulSummonerConfigCategory()
        {
            Instance = this;
        }

        /// <summary>
        /// Protobuf-net calls this after list is filled. EndInit runs only after the dictionary is
        /// complete.
        /// </summary>
        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (SoulSummonerConfig config in list)
            {
                this.dict.Add(config.Id, config);
            }
            
            this.list.Clear();
this.EndInit();
        }

        public SoulSummonerConfig Get(int id)
        {
            this.dict.TryGetValue(id, out SoulSummonerConfig itemConfig);

            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(SoulSummonerConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, SoulSummonerConfig> GetAll()
        {
            return this.dict;
        }

        public SoulSummonerConfig GetOne()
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
