/*
 * Indexes ShopAdChestConfig rows by Id. Protobuf-net fills list, and AfterDeserialization moves
 * the rows into dict, where a duplicate Id throws. Get throws for an unknown id, Contain tests one
 * without throwing, GetAll exposes the live dictionary and GetOne returns any single row or null.
 * The constructor stores each new instance in the static Instance.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class ShopAdChestConfigCategory: HUnityFrame.ProtoObject
    {
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, ShopAdChestConfig> dict = new Dictionary<int, ShopAdChestConfig>();
        
        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<ShopAdChestConfig> list = new List<ShopAdChestConfig>();
        
        public static ShopAdChestConfigCategory Instance;

        public ShopAdChestConfigCategory()
        {
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (ShopAdChestConfig config in list)
            {
                this.dict.Add(config.Id, config);
            }
            
            // Once copied, the rows leave the list and the dictionary becomes their only store.
            // Rows returned by Get are the same objects that were in the list.
            this.list.Clear();
this.EndInit();
        }

        public ShopAdChestConfig Get(int id)
        {
            this.dict.TryGetValue(id, out ShopAdChestConfig itemConfig);

            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(ShopAdChestConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, ShopAdChestConfig> GetAll()
        {
            return this.dict;
        }

        public ShopAdChestConfig GetOne()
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
