/*
 * Loads the FettersConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class FettersConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Ignored by both serializers and filled only in AfterDeserialization, so it holds no bond
        /// rows before a load ends.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, FettersConfig> dict = new Dictionary<int, FettersConfig>();

        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<FettersConfig> list = new List<FettersConfig>();

        public static FettersConfigCategory Instance;

        public FettersConfigCategory()
        {
            // Instance is replaced at construction, before rows are read, so readers during a load
            // find an empty bond table.
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (FettersConfig config in list)
            {
                // A repeated Id throws here and stops the method, leaving list uncleared, EndInit
                // uncalled and the earlier rows in dict.
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
        }

        public FettersConfig Get(int id)
        {
            this.dict.TryGetValue(id, out FettersConfig itemConfig);

            // itemConfig is null after TryGetValue misses, so asking for an absent bond id throws;
            // Contain avoids the exception.
            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(FettersConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, FettersConfig> GetAll()
        {
            // The returned dictionary is the table itself, not a copy; editing it changes what Get
            // and Contain see.
            return this.dict;
        }

        public FettersConfig GetOne()
        {
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            // Count above is at least one, so MoveNext finds a value; which row that is depends on
            // the undefined Dictionary order.
            var enumerator = this.dict.Values.GetEnumerator();
            enumerator.MoveNext();
            return enumerator.Current;
        }
    }
}
