/*
 * Loads the EquipWordConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class EquipWordConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Not serialized by either library; it only gains rows in AfterDeserialization, so it is
        /// empty until then.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, EquipWordConfig> dict = new Dictionary<int, EquipWordConfig>();

        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<EquipWordConfig> list = new List<EquipWordConfig>();

        public static EquipWordConfigCategory Instance;

        public EquipWordConfigCategory()
        {
            // Instance switches to this object as soon as it is built, before its rows arrive, so
            // a read during a load sees an empty table.
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (EquipWordConfig config in list)
            {
                // If Add throws on a repeated Id, the rest of this method is skipped: list keeps
                // its rows and EndInit is not called.
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
        }

        public EquipWordConfig Get(int id)
        {
            this.dict.TryGetValue(id, out EquipWordConfig itemConfig);

            // TryGetValue gives null for an unknown id, so this throws with the table name and id;
            // Contain tests without the exception.
            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(EquipWordConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, EquipWordConfig> GetAll()
        {
            // Gives out the same dictionary Get reads, so changes a caller makes show up in every
            // later lookup.
            return this.dict;
        }

        public EquipWordConfig GetOne()
        {
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            // Returns the first value the dictionary enumerates; Dictionary fixes no order, so
            // this is any one word row.
            var enumerator = this.dict.Values.GetEnumerator();
            enumerator.MoveNext();
            return enumerator.Current;
        }
    }
}
