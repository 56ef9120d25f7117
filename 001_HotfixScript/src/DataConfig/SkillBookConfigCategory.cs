/*
 * Holds the SkillBookConfig rows keyed by Id. Protobuf-net deserializes them into list.
 * AfterDeserialization moves them into dict, throwing on a repeated Id, and clears list before
 * EndInit. Get, Contain, GetAll and GetOne read dict alone.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class SkillBookConfigCategory: HUnityFrame.ProtoObject
    {
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, SkillBookConfig> dict = new Dictionary<int, SkillBookConfig>();
        
        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<SkillBookConfig> list = new List<SkillBookConfig>();
        
        public static SkillBookConfigCategory Instance;

        /// <summary>
        /// Each construction, including the one the deserializer makes, overwrites the static
        /// Instance, so the table built last is the one reached through Instance.
        /// </summary>
        public SkillBookConfigCategory()
        {
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (SkillBookConfig config in list)
            {
                this.dict.Add(config.Id, config);
            }
            
            this.list.Clear();
this.EndInit();
        }

        public SkillBookConfig Get(int id)
        {
            this.dict.TryGetValue(id, out SkillBookConfig itemConfig);

            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(SkillBookConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, SkillBookConfig> GetAll()
        {
            return this.dict;
        }

        public SkillBookConfig GetOne()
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
