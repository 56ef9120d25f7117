/*
 * One treasure row: a display name and icon, an upgrade cost given as text plus a float growth
 * ratio, and an effect target. It also has two property slots, each made of a property id string,
 * a float bonus and a description.
 */
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
using HUnityFrame;

namespace DataConfig
{
    /// <summary>
    /// The float fields carry a BSON Decimal128 representation with AllowTruncation, so the MongoDB
    /// driver stores them as decimals and accepts a lossy conversion instead of throwing. The cost
    /// and property id fields stay plain strings; nothing in this class parses them into numbers.
    /// </summary>
    [ProtoContract]
	public class TreasureConfig:ProtoObject,IConfig
	{
		/// <summary>
		///Id
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public  int Id { get; set; }

		/// <summary>
		///宝物名字
		/// </summary>
		[ProtoMember(2, IsRequired = true)]
		public  string name { get; set; }

		/// <summary>
		///宝物图标
		/// </summary>
		[ProtoMember(3, IsRequired = true)]
		public  string icon { get; set; }

		/// <summary>
		///宝物初始消费{资源类型_资源数量},{资源类型_资源数量}
		/// </summary>
		[ProtoMember(4, IsRequired = true)]
		public  string initCost { get; set; }

		/// <summary>
		///每次宝物提升消耗的上涨比率x1系数
		/// </summary>
		[ProtoMember(5, IsRequired = true)]
		[BsonRepresentation(MongoDB.Bson.BsonType.Decimal128, AllowTruncation = true)]
		public  float costUpRatio { get; set; }

		/// <summary>
		///效果目标
		/// </summary>
		[ProtoMember(6, IsRequired = true)]
		public  int effectTarget { get; set; }

		/// <summary>
		///属性ID
		/// </summary>
		[ProtoMember(7, IsRequired = true)]
		public  string property1 { get; set; }

		/// <summary>
		///属性加成
		/// </summary>
		[ProtoMember(8, IsRequired = true)]
		[BsonRepresentation(MongoDB.Bson.BsonType.Decimal128, AllowTruncation = true)]
		public  float proUpRatio1 { get; set; }

		/// <summary>
		///这是多语言
		/// </summary>
		[ProtoMember(9, IsRequired = true)]
		public  string desc1 { get; set; }

		/// <summary>
		///属性ID
		/// </summary>
		[ProtoMember(10, IsRequired = true)]
		public  string property2 { get; set; }

		/// <summary>
		///属性加成
		/// </summary>
		[ProtoMember(11, IsRequired = true)]
		[BsonRepresentation(MongoDB.Bson.BsonType.Decimal128, AllowTruncation = true)]
		public  float proUpRatio2 { get; set; }

		/// <summary>
		///这是多语言
		/// </summary>
		[ProtoMember(12, IsRequired = true)]
		public  string desc2 { get; set; }

        [ProtoAfterDeserialization]
        public  void AfterDeserialization()
		{
            this.EndInit();
		}
	}
}
