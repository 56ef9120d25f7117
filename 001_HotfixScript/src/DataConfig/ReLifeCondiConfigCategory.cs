/*
 * Turns the serialized ReLifeCondiConfig rows into an id-keyed table. Protobuf-net reads the rows
 * into list (tag 1). AfterDeserialization then copies them into dict and clears list, so Get,
 * Contain, GetAll and GetOne all work on dict. Whichever instance was constructed last is the one
 * exposed as Instance.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class ReLifeCondiConfigCategory: HUnityFrame.ProtoObject
    {
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, ReLifeCondiConfig> dict = new Dictionary<int, ReLifeCondiConfig>();
        
        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<ReLifeCondiConfig> list = new List<ReLifeCondiConfig>();
        
        public static ReLifeCondiConfigCategory Instance;

        public ReLifeCondiConfigCategory()
        {
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (ReLifeCondiConfig config in list)
            {
                this.dict.Add(config.Id, config);
            }
            
            this.list.Clear();
this.EndInit();
        }

        public ReLifeCondiConfig Get(int id)
        {
            // TryGetValue leaves itemConfig null on a miss. If only ids 1 to 5 were loaded, Get(7)
            // throws an exception naming the table and id 7, so call Contain first where a miss is
            // normal.
            this.dict.TryGetValue(id, out ReLifeCondiConfig itemConfig);

            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(ReLifeCondiConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, ReLifeCondiConfig> GetAll()
        {
            return this.dict;
        }

        public ReLifeCondiConfig GetOne()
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
