/*
 * Keeps the ReLifeConfig table as a dictionary keyed by Id. Deserialization fills the private
 * list. AfterDeserialization then adds each row under its Id, failing on duplicates, and empties
 * the list before calling EndInit. Lookups throw on a missing id through Get, answer true or false
 * through Contain, and return null from GetOne when empty.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class ReLifeConfigCategory: HUnityFrame.ProtoObject
    {
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, ReLifeConfig> dict = new Dictionary<int, ReLifeConfig>();
        
        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<ReLifeConfig> list = new List<ReLifeConfig>();
        
        public static ReLifeConfigCategory Instance;

        public ReLifeConfigCategory()
        {
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (ReLifeConfig config in list)
            {
                this.dict.Add(config.Id, config);
            }
            
            this.list.Clear();
this.EndInit();
        }

        public ReLifeConfig Get(int id)
        {
            this.dict.TryGetValue(id, out ReLifeConfig itemConfig);

            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(ReLifeConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        /// <summary>
        /// Hands back the live dictionary, not a copy. Any Add or Remove by a caller changes what
        /// Get and Contain see for everyone.
        /// </summary>
        public Dictionary<int, ReLifeConfig> GetAll()
        {
            return this.dict;
        }

        public ReLifeConfig GetOne()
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
