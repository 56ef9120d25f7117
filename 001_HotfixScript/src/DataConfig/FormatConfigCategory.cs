/*
 * Loads the FormatConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class FormatConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Both serializers skip this field, so it is empty until AfterDeserialization has moved
        /// the rows in.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, FormatConfig> dict = new Dictionary<int, FormatConfig>();

        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<FormatConfig> list = new List<FormatConfig>();

        public static FormatConfigCategory Instance;

        public FormatConfigCategory()
        {
            // Replaced on each construction, before rows are read, so code reading Instance
            // mid-load sees a table with no slots.
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (FormatConfig config in list)
            {
                // When Add throws on a repeated Id, the clear and EndInit below never run and the
                // slots added before it remain.
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
        }

        public FormatConfig Get(int id)
        {
            this.dict.TryGetValue(id, out FormatConfig itemConfig);

            // TryGetValue sets itemConfig to null on a miss, so Get on an unknown slot id throws;
            // check Contain first when unsure.
            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(FormatConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, FormatConfig> GetAll()
        {
            // This is the live dictionary, not a copy, so callers changing it change every later
            // lookup.
            return this.dict;
        }

        public FormatConfig GetOne()
        {
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            // Returns whichever slot the dictionary enumerates first; Dictionary leaves that order
            // undefined.
            var enumerator = this.dict.Values.GetEnumerator();
            enumerator.MoveNext();
            return enumerator.Current;
        }
    }
}
