/*
 * Serves ShopAdSoulConfig rows by Id. After protobuf-net reads list (tag 1), AfterDeserialization
 * adds each row to dict, empties list and then calls EndInit. All queries go through dict: Get
 * throws on a miss, GetOne returns null on an empty table, and GetAll gives the dictionary itself.
 * Instance always points at the most recently constructed table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class ShopAdSoulConfigCategory: HUnityFrame.ProtoObject
    {
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, ShopAdSoulConfig> dict = new Dictionary<int, ShopAdSoulConfig>();
        
        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<ShopAdSoulConfig> list = new List<ShopAdSoulConfig>();
        
        public static ShopAdSoulConfigCategory Instance;

        public ShopAdSoulConfigCategory()
        {
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (ShopAdSoulConfig config in list)
            {
                this.dict.Add(config.Id, config);
            }
            
            this.list.Clear();
this.EndInit();
        }

        public ShopAdSoulConfig Get(int id)
        {
            this.dict.TryGetValue(id, out ShopAdSoulConfig itemConfig);

            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(ShopAdSoulConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        /// <summary>
        /// Only checks the key and never throws, so it is the way to test an id before Get, which
        /// throws on a miss.
        /// </summary>
        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, ShopAdSoulConfig> GetAll()
        {
            return this.dict;
        }

        public ShopAdSoulConfig GetOne()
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
