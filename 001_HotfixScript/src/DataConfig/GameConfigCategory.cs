/*
 * Loads the GameConfig table. Protobuf-net fills list from tag 1; AfterDeserialization moves the rows into
 * dict by Id (a repeated Id throws) and clears list. Lookups read dict; Instance is the newest table.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class GameConfigCategory: HUnityFrame.ProtoObject
    {
        /// <summary>
        /// Not written by either serializer; only AfterDeserialization fills it, so it is empty
        /// until a load finishes.
        /// </summary>
        [ProtoBuf.ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, GameConfig> dict = new Dictionary<int, GameConfig>();

        [BsonElement]
        [ProtoBuf.ProtoMember(1)]
        private List<GameConfig> list = new List<GameConfig>();

        public static GameConfigCategory Instance;

        public GameConfigCategory()
        {
            // Instance points here from construction on, before rows are read, so a read mid-load
            // sees no settings.
            Instance = this;
        }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            foreach (GameConfig config in list)
            {
                // A repeated Id throws from Add, skipping the clear and EndInit and leaving the
                // earlier settings in dict.
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
        }

        public GameConfig Get(int id)
        {
            this.dict.TryGetValue(id, out GameConfig itemConfig);

            if (itemConfig == null)
            {
                // Reached when TryGetValue left itemConfig null, so Get on a setting id not in the
                // table throws with that id; Contain tests without it.
                throw new System.Exception($"配置找不到，配置表名: {nameof(GameConfig)}，配置id: {id}");
            }

            return itemConfig;
        }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, GameConfig> GetAll()
        {
            // Returns the same dictionary that lookups read, so a caller's changes alter the
            // setting table itself.
            return this.dict;
        }

        public GameConfig GetOne()
        {
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            // Yields the first value the dictionary enumerates, and Dictionary defines no order
            // for that.
            var enumerator = this.dict.Values.GetEnumerator();
            enumerator.MoveNext();
            return enumerator.Current;
        }
    }
}
