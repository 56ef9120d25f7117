/*
 * Loads the MonsterConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class MonsterConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Not serialized by either protobuf or BSON; only AfterDeserialization fills it, so a
        /// table created with new stays empty.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, MonsterConfig> dict = new Dictionary<int, MonsterConfig>();

        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<MonsterConfig> list = new List<MonsterConfig>();

        public static MonsterConfigCategory Instance;

        /// <summary>
        /// Every construction replaces Instance, including the one protobuf-net makes before it
        /// reads any rows, so Instance can point at a table whose rows are not in yet.
        /// </summary>
        public MonsterConfigCategory()
        {
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (MonsterConfig config in list)
            {
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
        }

        public MonsterConfig Get(int id)
        {
            // A missing id leaves itemConfig null, and that becomes an exception naming the table
            // and the id; call Contain first when an id may be absent.
            this.dict.TryGetValue(id, out MonsterConfig itemConfig);

            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(MonsterConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        /// <summary>
        /// Returns the live dictionary, so adding or removing through it changes the table every
        /// caller sees.
        /// </summary>
        public Dictionary<int, MonsterConfig> GetAll()
        {
            return this.dict;
        }

        /// <summary>
        /// Returns the value the dictionary enumerates first, or null for an empty table.
        /// </summary>
        public MonsterConfig GetOne()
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
