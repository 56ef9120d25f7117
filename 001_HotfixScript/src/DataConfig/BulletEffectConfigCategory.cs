/*
 * Loads the BulletEffectConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class BulletEffectConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Marked ignored for both serializers, so it holds rows only after AfterDeserialization
        /// has filled it.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, BulletEffectConfig> dict = new Dictionary<int, BulletEffectConfig>();

        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<BulletEffectConfig> list = new List<BulletEffectConfig>();

        public static BulletEffectConfigCategory Instance;

        public BulletEffectConfigCategory()
        {
            // Set before any rows are read, so code that reads Instance while a table is still
            // loading sees an empty dict.
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (BulletEffectConfig config in list)
            {
                // When a repeated Id makes Add throw, the clear and EndInit below never run and
                // the rows added so far stay in dict.
                this.dict.Add(config.Id, config);
            }

            // Once cleared, only dict holds the rows, so serializing this object again would write
            // no rows for tag 1.
            this.list.Clear();
            this.EndInit();
        }

        public BulletEffectConfig Get(int id)
        {
            this.dict.TryGetValue(id, out BulletEffectConfig itemConfig);

            // For an unknown id TryGetValue leaves itemConfig null and this throws, with a message
            // naming the table and the id; use Contain to test first.
            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(BulletEffectConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, BulletEffectConfig> GetAll()
        {
            // The caller gets the same dictionary lookups use, so adding or removing entries
            // through it changes the table.
            return this.dict;
        }

        public BulletEffectConfig GetOne()
        {
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            // Any row may come back, since Dictionary does not define which value it enumerates
            // first.
            var enumerator = this.dict.Values.GetEnumerator();
            enumerator.MoveNext();
            return enumerator.Current;
        }
    }
}
