/*
 * Loads the ImageAnimaConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class ImageAnimaConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Neither serializer writes this; it only fills in AfterDeserialization, so it holds no
        /// rows before a load ends.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, ImageAnimaConfig> dict = new Dictionary<int, ImageAnimaConfig>();

        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<ImageAnimaConfig> list = new List<ImageAnimaConfig>();

        public static ImageAnimaConfigCategory Instance;

        public ImageAnimaConfigCategory()
        {
            // Instance moves to this object when it is built, before its rows exist, so a read
            // mid-load finds an empty table.
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (ImageAnimaConfig config in list)
            {
                // If Add throws on a repeated Id, the method stops here: list keeps its rows,
                // EndInit is not called and earlier rows stay in dict.
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
        }

        public ImageAnimaConfig Get(int id)
        {
            this.dict.TryGetValue(id, out ImageAnimaConfig itemConfig);

            // itemConfig is null whenever TryGetValue misses, so Get on an absent animation id
            // throws with the table name and id.
            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(ImageAnimaConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, ImageAnimaConfig> GetAll()
        {
            // The same dictionary Get reads is returned, so changes made through it reach every
            // later lookup.
            return this.dict;
        }

        public ImageAnimaConfig GetOne()
        {
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            // The count check guarantees a value for MoveNext; which animation row comes first is
            // not defined by Dictionary.
            var enumerator = this.dict.Values.GetEnumerator();
            enumerator.MoveNext();
            return enumerator.Current;
        }
    }
}
