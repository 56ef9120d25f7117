/*
 * Loads the SummonedConfig table into a dictionary keyed by Id. Protobuf-net fills list.
 * AfterDeserialization adds each row to dict, where a duplicate Id throws, clears list and calls
 * EndInit. Lookups use dict only, and the static Instance refers to the last instance constructed.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class SummonedConfigCategory: HUnityFrame.ProtoObject
    {
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, SummonedConfig> dict = new Dictionary<int, SummonedConfig>();
        
        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<SummonedConfig> list = new List<SummonedConfig>();
        
        public static SummonedConfigCategory Instance;

        public SummonedConfigCategory()
        {
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (SummonedConfig config in list)
            {
                this.dict.Add(config.Id, config);
            }
            
            this.list.Clear();
this.EndInit();
        }

        public SummonedConfig Get(int id)
        {
            // On a miss itemConfig stays null and an exception follows. Its message carries
            // nameof(SummonedConfig) and the requested id, so Get(7) against ids 1 to 5 reports
            // SummonedConfig and 7.
            this.dict.TryGetValue(id, out SummonedConfig itemConfig);

            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(SummonedConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, SummonedConfig> GetAll()
        {
            return this.dict;
        }

        public SummonedConfig GetOne()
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
