/*
 * Loads the BuffConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    /// <summary>
    /// The live table other code reads; each new instance replaces Instance at once, so while rows
    /// are still being read Instance points at an object whose dict is empty.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class BuffConfigCategory: HUnityFrame.ProtoObject
    {
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, BuffConfig> dict = new Dictionary<int, BuffConfig>();

        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<BuffConfig> list = new List<BuffConfig>();

        public static BuffConfigCategory Instance;

        public BuffConfigCategory()
        {
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (BuffConfig config in list)
            {
                // If Add throws on a repeated Id, the clear and EndInit below are skipped and the
                // buffs added before it stay in dict.
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
        }

        public BuffConfig Get(int id)
        {
            this.dict.TryGetValue(id, out BuffConfig itemConfig);

            // TryGetValue leaves itemConfig null when the id is absent, so Get(7) on a table
            // without buff 7 throws; call Contain first when a miss is expected.
            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(BuffConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, BuffConfig> GetAll()
        {
            // Returns the dictionary itself, not a copy, so any change a caller makes alters what
            // every later Get sees.
            return this.dict;
        }

        public BuffConfig GetOne()
        {
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            // Gives whichever row the dictionary enumerates first; Dictionary defines no order, so
            // treat it as any one buff.
            var enumerator = this.dict.Values.GetEnumerator();
            enumerator.MoveNext();
            return enumerator.Current;
        }
    }
}
