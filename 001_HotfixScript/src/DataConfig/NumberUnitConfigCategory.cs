/*
 * Loads the NumberUnitConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class NumberUnitConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Ignored by protobuf and BSON, so rows reach it only through AfterDeserialization.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, NumberUnitConfig> dict = new Dictionary<int, NumberUnitConfig>();

        /// <summary>
        /// Holds rows only between protobuf-net reading tag 1 and AfterDeserialization; after that
        /// it is empty.
        /// </summary>
        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<NumberUnitConfig> list = new List<NumberUnitConfig>();

        public static NumberUnitConfigCategory Instance;

        /// <summary>
        /// The constructor assigns Instance, so creating a second table switches every Instance
        /// reader to it, even before its rows arrive.
        /// </summary>
        public NumberUnitConfigCategory()
        {
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (NumberUnitConfig config in list)
            {
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
        }

        public NumberUnitConfig Get(int id)
        {
            // TryGetValue leaves itemConfig null for an unknown id, and that becomes an exception
            // instead of a null result.
            this.dict.TryGetValue(id, out NumberUnitConfig itemConfig);

            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(NumberUnitConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, NumberUnitConfig> GetAll()
        {
            // The caller gets the table's own dictionary, not a copy.
            return this.dict;
        }

        /// <summary>
        /// With rows present, returns the first value the dictionary enumerates; with none, returns
        /// null.
        /// </summary>
        public NumberUnitConfig GetOne()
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
