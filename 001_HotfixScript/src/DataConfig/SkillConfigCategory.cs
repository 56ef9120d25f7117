/*
 * Loads the SkillConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class SkillConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Lookup keyed by SkillConfig.Id; the serializers skip it, so it is built from list each
        /// time a table is deserialized.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, SkillConfig> dict = new Dictionary<int, SkillConfig>();

        /// <summary>
        /// The only field that protobuf-net and BSON carry; after AfterDeserialization it holds no
        /// rows.
        /// </summary>
        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<SkillConfig> list = new List<SkillConfig>();

        public static SkillConfigCategory Instance;

        /// <summary>
        /// Instance is overwritten here, at construction, not when loading finishes.
        /// </summary>
        public SkillConfigCategory()
        {
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (SkillConfig config in list)
            {
                // Add is used rather than the indexer, so a duplicate Id stops the load with
                // ArgumentException before list is cleared or EndInit runs.
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
        }

        public SkillConfig Get(int id)
        {
            // An unknown id ends in an exception that carries the table name and the id.
            this.dict.TryGetValue(id, out SkillConfig itemConfig);

            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(SkillConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, SkillConfig> GetAll()
        {
            return this.dict;
        }

        /// <summary>
        /// Returns null for an empty table, else the first value that dict.Values yields.
        /// </summary>
        public SkillConfig GetOne()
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
