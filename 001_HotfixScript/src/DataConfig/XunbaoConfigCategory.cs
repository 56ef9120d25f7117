/*
 * Holds the XunbaoConfig table behind the static Instance that the constructor sets. Protobuf-net
 * fills the list tagged 1, then AfterDeserialization moves the rows into a dictionary keyed by Id
 * and empties the list. All lookups go through that dictionary.
 */
namespace DataConfig
{
    using System;
    using System.Collections.Generic;
    using ProtoBuf;
    using MongoDB.Bson.Serialization.Attributes;
    using HUnityFrame;
    [ProtoContract]
    public class XunbaoConfigCategory : ProtoObject
    {
        public static XunbaoConfigCategory Instance;
        [ProtoIgnore]
        [BsonIgnore]
        private Dictionary<int, XunbaoConfig> dict = new Dictionary<int, XunbaoConfig>();
        [ProtoMember(1)]
        [BsonElement]
        private List<XunbaoConfig> list = new List<XunbaoConfig>();

        public XunbaoConfigCategory()
        {
            Instance = this;
        }


		[ProtoAfterDeserialization]
		public  void AfterDeserialization()
		{
			foreach (XunbaoConfig config in list)
            {
                // A repeated Id makes Add throw during deserialization, so duplicate rows stop the
                // whole load.
                this.dict.Add(config.Id, config);
            }

            this.list.Clear();
            this.EndInit();
		}


		 public XunbaoConfig Get(int id)
         {
            XunbaoConfig item;
            this.dict.TryGetValue(id, out item);

            if (item == null)
            {
                throw new Exception(string.Format("配置找不到，配置表名: {0}，配置id: {1}", "XunbaoConfig", id));
            }

            return item;
         }

        public bool Contain(int id)
        {
            return this.dict.ContainsKey(id);
        }

        public Dictionary<int, XunbaoConfig> GetAll()
        {
            return this.dict;
        }

        public XunbaoConfig GetOne()
        {
            // An empty table returns null; otherwise the loop returns the first value in
            // dictionary order, which need not be the smallest Id.
            if (this.dict == null || this.dict.Count <= 0)
            {
                return null;
            }
            foreach (XunbaoConfig config in this.dict.Values)
            {
                return config;
            }
            return null;
        }
    }
}
