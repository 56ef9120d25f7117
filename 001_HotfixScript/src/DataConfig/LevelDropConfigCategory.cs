/*
 * Loads the LevelDropConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class LevelDropConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Ignored by both serializers and filled only in AfterDeserialization, so no drop rows are
        /// here until a load ends.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, LevelDropConfig> dict = new Dictionary<int, LevelDropConfig>();

        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<LevelDropConfig> list = new List<LevelDropConfig>();

        public static LevelDropConfigCategory Instance;

        public LevelDropConfigCategory()
        {
            // Instance is taken at construction, before rows are read, so code reading it during a
            // load sees no drop rows.
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (LevelDropConfig config in list)
            {
                // A repeated Id makes Add throw, which skips the clear and EndInit and leaves the
                // rows added so far in dict.
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
        }

        public LevelDropConfig Get(int id)
        {
            this.dict.TryGetValue(id, out LevelDropConfig itemConfig);

            // TryGetValue leaves itemConfig null on a miss, so Get on a drop id the table lacks
            // throws; Contain checks first without the exception.
            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(LevelDropConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, LevelDropConfig> GetAll()
        {
            // Returns the table's own dictionary, not a copy, so a caller's changes alter every
            // later lookup.
            return this.dict;
        }

        public LevelDropConfig GetOne()
        {
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            // Returns the first row the dictionary enumerates; Dictionary defines no order, so
            // this is any one drop row.
            var enumerator = this.dict.Values.GetEnumerator();
            enumerator.MoveNext();
            return enumerator.Current;
        }
    }
}
