/*
 * Describes one summoned-unit row as protobuf-net reads it from the unit table, with each field
 * bound to a fixed tag from 1 to 14. Once protobuf-net has filled the members it calls
 * AfterDeserialization, which hands off to EndInit on the ProtoObject base. Anything that depends
 * on loaded values therefore belongs after that point.
 */
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
using HUnityFrame;

namespace DataConfig
{
    /// <summary>
    /// The tag numbers are part of the binary format: renumbering or reusing one makes existing
    /// data files load into the wrong member. IsRequired makes protobuf-net write zero or empty
    /// values instead of skipping them.
    /// </summary>
    [ProtoContract]
	public class SummonedConfig:ProtoObject,IConfig
	{
		/// <summary>
		///Id
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public  int Id { get; set; }

		/// <summary>
		///编号
		/// </summary>
		[ProtoMember(2, IsRequired = true)]
		public  int 编号 { get; set; }

		/// <summary>
		///组别
		/// </summary>
		[ProtoMember(3, IsRequired = true)]
		public  int[] groupIds { get; set; }

		/// <summary>
		///name
		/// </summary>
		[ProtoMember(4, IsRequired = true)]
		public  string name { get; set; }

		/// <summary>
		///品质
		/// </summary>
		[ProtoMember(5, IsRequired = true)]
		public  int quality { get; set; }

		/// <summary>
		///攻击类型
		/// </summary>
		[ProtoMember(6, IsRequired = true)]
		public  int attackType { get; set; }

		/// <summary>
		///战斗类型
		/// </summary>
		[ProtoMember(7, IsRequired = true)]
		public  int nearOrfarType { get; set; }

		/// <summary>
		///攻击目标数
		/// </summary>
		[ProtoMember(8, IsRequired = true)]
		public  int attackCount { get; set; }

		/// <summary>
		///攻击系数
		/// </summary>
		[ProtoMember(9, IsRequired = true)]
		public  string attackRatio { get; set; }

		/// <summary>
		///攻击速度
		/// </summary>
		[ProtoMember(10, IsRequired = true)]
		[BsonRepresentation(MongoDB.Bson.BsonType.Decimal128, AllowTruncation = true)]
		public  float attackSpeed { get; set; }

		/// <summary>
		///伤害时间
		/// </summary>
		[ProtoMember(11, IsRequired = true)]
		[BsonRepresentation(MongoDB.Bson.BsonType.Decimal128, AllowTruncation = true)]
		public  float hurtTime { get; set; }

		/// <summary>
		///子弹特效id
		/// </summary>
		[ProtoMember(12, IsRequired = true)]
		public  int bulletEffectId { get; set; }

		/// <summary>
		///动画资源ID
		/// </summary>
		[ProtoMember(13, IsRequired = true)]
		public  int animaAssetId { get; set; }

		/// <summary>
		///羁绊介绍
		/// </summary>
		[ProtoMember(14, IsRequired = true)]
		public  string fettersDesc { get; set; }

        [ProtoAfterDeserialization]
        public  void AfterDeserialization()
		{
            this.EndInit();
		}
	}
}
