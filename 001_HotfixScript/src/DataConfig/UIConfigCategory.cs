/*
 * Loads the UIConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class UIConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Filled only by AfterDeserialization; both serializers ignore it.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, UIConfig> dict = new Dictionary<int, UIConfig>();

        /// <summary>
        /// Protobuf tag 1 and a BSON element; emptied once its rows have moved into dict.
        /// </summary>
        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<UIConfig> list = new List<UIConfig>();

        public static UIConfigCategory Instance;

        /// <summary>
        /// Any new UIConfigCategory, whether deserialized or not, becomes Instance.
        /// </summary>
        public UIConfigCategory()
        {
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (UIConfig config in list)
            {
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
        }

        /// <summary>
        /// Throws for ids not in dict, so a caller that may ask for a missing id should check
        /// Contain first.
        /// </summary>
        public UIConfig Get(int id)
        {
            this.dict.TryGetValue(id, out UIConfig itemConfig);

            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(UIConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            // Never throws; true only for ids loaded into dict.
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, UIConfig> GetAll()
        {
            // Hands out the dictionary itself, so callers can enumerate all rows but can also
            // change them.
            return this.dict;
        }

        /// <summary>
        /// Null when dict has no entries; otherwise the first value its enumerator yields.
        /// </summary>
        public UIConfig GetOne()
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
