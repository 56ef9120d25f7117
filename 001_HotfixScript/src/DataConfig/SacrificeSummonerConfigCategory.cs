/*
 * Builds the SacrificeSummonerConfig lookup from serialized rows. Protobuf-net reads list from tag
 * 1. AfterDeserialization indexes each row by Id into dict, clears list and calls EndInit. From
 * then on only dict holds entries. Every construction sets the static Instance, so the latest
 * table is the one others reach.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class SacrificeSummonerConfigCategory: HUnityFrame.ProtoObject
    {
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, SacrificeSummonerConfig> dict = new Dictionary<int, SacrificeSummonerConfig>();
        
        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<SacrificeSummonerConfig> list = new List<SacrificeSummonerConfig>();
        
        public static SacrificeSummonerConfigCategory Instance;

        public SacrificeSummonerConfigCategory()
        {
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (SacrificeSummonerConfig config in list)
            {
                this.dict.Add(config.Id, config);
            }
            
            this.list.Clear();
this.EndInit();
        }

        public SacrificeSummonerConfig Get(int id)
        {
            this.dict.TryGetValue(id, out SacrificeSummonerConfig itemConfig);

            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(SacrificeSummonerConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, SacrificeSummonerConfig> GetAll()
        {
            return this.dict;
        }

        public SacrificeSummonerConfig GetOne()
        {
            // An empty table yields null rather than an exception. Otherwise the result is
            // whichever value the dictionary enumerates first, and Dictionary does not promise
            // that this is the lowest Id or the first row read.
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
