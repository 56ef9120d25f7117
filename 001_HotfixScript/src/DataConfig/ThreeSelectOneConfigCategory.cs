/*
 * Holds the three-select-one table. Protobuf-net fills the serialized list, then
 * AfterDeserialization moves every row into a dictionary keyed by Id and empties the list, so all
 * lookups go through that dictionary. The constructor stores itself in the static Instance, so
 * callers see whichever table was constructed last.
 */
namespace DataConfig
{
    using System;
    using System.Collections.Generic;
    using ProtoBuf;
    using MongoDB.Bson.Serialization.Attributes;
    using HUnityFrame;
    [ProtoContract]
    public class ThreeSelectOneConfigCategory : ProtoObject
    {
        public static ThreeSelectOneConfigCategory Instance;
        [ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, ThreeSelectOneConfig> dict = new Dictionary<int, ThreeSelectOneConfig>();
        [ProtoMember(1)]
        [BsonElement]
        private List<ThreeSelectOneConfig> list = new List<ThreeSelectOneConfig>();

        public ThreeSelectOneConfigCategory()
        {
            Instance = this;
        }


		[ProtoAfterDeserialization]
		public  void AfterDeserialization()
		{
			foreach (ThreeSelectOneConfig config in list)
            {
                // Dictionary.Add throws on a repeated Id, so a table with duplicate ids fails to
                // load instead of quietly keeping one row.
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
		}


		 public ThreeSelectOneConfig Get(int id)
         {
            ThreeSelectOneConfig item;
            this.dict.TryGetValue(id, out item);

            if (item == null)
            {
                throw new Exception(string.Format("配置找不到，配置表名: {0}，配置id: {1}", "ThreeSelectOneConfig", id));
            }

            return item;
         }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, ThreeSelectOneConfig> GetAll()
        {
            return this.dict;
        }

        public ThreeSelectOneConfig GetOne()
        {
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            // Returns the first value in dictionary enumeration order, which need not be the
            // lowest Id; an empty table gives null.
            foreach (ThreeSelectOneConfig config in this.dict.Values)
            {
                return config;
            }
            return null;
        }
    }
}
