/*
 * Loads the EquipConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class EquipConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Neither serializer touches this dictionary; AfterDeserialization alone fills it, so it
        /// is empty until a load completes.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, EquipConfig> dict = new Dictionary<int, EquipConfig>();

        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<EquipConfig> list = new List<EquipConfig>();

        public static EquipConfigCategory Instance;

        public EquipConfigCategory()
        {
            // Points Instance at this object before rows are read, so a read of Instance during a
            // load finds no equipment rows.
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (EquipConfig config in list)
            {
                // On a repeated Id this Add throws, so list is not cleared, EndInit is not called
                // and earlier rows stay in dict.
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
        }

        public EquipConfig Get(int id)
        {
            this.dict.TryGetValue(id, out EquipConfig itemConfig);

            // A missing id leaves itemConfig null from TryGetValue, so Get(99) without row 99
            // throws; use Contain when the id may be absent.
            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(EquipConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, EquipConfig> GetAll()
        {
            // Returns the dictionary lookups use, not a copy, so caller edits change the equipment
            // table.
            return this.dict;
        }

        public EquipConfig GetOne()
        {
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            // The first value Dictionary enumerates is returned; its order is undefined, so this
            // is just some row.
            var enumerator = this.dict.Values.GetEnumerator();
            enumerator.MoveNext();
            return enumerator.Current;
        }
    }
}
