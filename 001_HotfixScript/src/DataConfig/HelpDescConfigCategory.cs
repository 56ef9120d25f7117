/*
 * Loads the HelpDescConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class HelpDescConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Skipped by both serializers; AfterDeserialization alone fills it, so it is empty until a
        /// load completes.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, HelpDescConfig> dict = new Dictionary<int, HelpDescConfig>();

        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<HelpDescConfig> list = new List<HelpDescConfig>();

        public static HelpDescConfigCategory Instance;

        public HelpDescConfigCategory()
        {
            // Each new instance takes Instance before its rows are read, so a read during a load
            // sees no help rows.
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (HelpDescConfig config in list)
            {
                // On a repeated Id this Add throws, so list is not cleared, EndInit is skipped and
                // earlier rows stay in dict.
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
        }

        public HelpDescConfig Get(int id)
        {
            this.dict.TryGetValue(id, out HelpDescConfig itemConfig);

            // TryGetValue leaves itemConfig null for an unknown id, so Get on a missing help id
            // throws; Contain checks without throwing.
            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(HelpDescConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, HelpDescConfig> GetAll()
        {
            // Hands back the dictionary itself, not a copy, so a caller's edits change what every
            // lookup returns.
            return this.dict;
        }

        public HelpDescConfig GetOne()
        {
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            // The first enumerated value is returned; Dictionary gives no order, so this is any
            // one help row.
            var enumerator = this.dict.Values.GetEnumerator();
            enumerator.MoveNext();
            return enumerator.Current;
        }
    }
}
