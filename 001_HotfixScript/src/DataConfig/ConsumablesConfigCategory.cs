/*
 * Loads the ConsumablesConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class ConsumablesConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Only AfterDeserialization fills this, and neither serializer writes it, so it stays
        /// empty until a load ends.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, ConsumablesConfig> dict = new Dictionary<int, ConsumablesConfig>();

        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<ConsumablesConfig> list = new List<ConsumablesConfig>();

        public static ConsumablesConfigCategory Instance;

        public ConsumablesConfigCategory()
        {
            // Each new instance takes over Instance before its rows exist, so readers during a
            // load see an empty table.
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (ConsumablesConfig config in list)
            {
                // A repeated Id throws here, which skips the clear and EndInit below and leaves
                // the earlier rows in dict.
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
        }

        public ConsumablesConfig Get(int id)
        {
            this.dict.TryGetValue(id, out ConsumablesConfig itemConfig);

            // itemConfig stays null when TryGetValue misses, so Get on a missing consumable id
            // throws rather than returning null; Contain checks without throwing.
            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(ConsumablesConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, ConsumablesConfig> GetAll()
        {
            // This is the table's own dictionary, not a copy; changes made through it reach every
            // later lookup.
            return this.dict;
        }

        public ConsumablesConfig GetOne()
        {
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            // MoveNext is safe here because the count check above proved at least one row; which
            // row comes first is not defined.
            var enumerator = this.dict.Values.GetEnumerator();
            enumerator.MoveNext();
            return enumerator.Current;
        }
    }
}
