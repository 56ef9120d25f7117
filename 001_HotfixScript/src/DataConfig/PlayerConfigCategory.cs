/*
 * Loads the PlayerConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class PlayerConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Not written by protobuf or BSON; only AfterDeserialization fills it from list.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, PlayerConfig> dict = new Dictionary<int, PlayerConfig>();

        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<PlayerConfig> list = new List<PlayerConfig>();

        public static PlayerConfigCategory Instance;

        public PlayerConfigCategory()
        {
            // Set on construction, so the most recently created table wins, whether or not it has
            // loaded.
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            // For example, rows with Ids 1, 2, 1 add 1 and 2, then the second 1 throws
            // ArgumentException, and list is never cleared and EndInit never runs.
            foreach (PlayerConfig config in list)
            {
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
        }

        public PlayerConfig Get(int id)
        {
            // An id absent from dict throws with the table name and the id; Contain answers the
            // same question without throwing.
            this.dict.TryGetValue(id, out PlayerConfig itemConfig);

            if (itemConfig == null)
            {
                throw new System.Exception($"配置找不到，配置表名: {nameof(PlayerConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        /// <summary>
        /// Changes made to the returned dictionary are changes to this table.
        /// </summary>
        public Dictionary<int, PlayerConfig> GetAll()
        {
            return this.dict;
        }

        /// <summary>
        /// Null when the table is empty; otherwise the first entry of dict.Values in its
        /// enumeration order.
        /// </summary>
        public PlayerConfig GetOne()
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
