/*
 * One treasure-hunt cost row: a cost string in the item-id and count text form noted on the field,
 * and a float drop chance that the MongoDB mapping stores as Decimal128.
 */
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
using HUnityFrame;

namespace DataConfig
{
    [ProtoContract]
	public class TreasureFindCostConfig:ProtoObject,IConfig
	{
		/// <summary>
		///Id
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public  int Id { get; set; }

		/// <summary>
		///消耗{物品id_数量;}
		/// </summary>
		[ProtoMember(2, IsRequired = true)]
		public  string costValue { get; set; }

		/// <summary>
		///掉落概率
		/// </summary>
		[ProtoMember(3, IsRequired = true)]
		[BsonRepresentation(MongoDB.Bson.BsonType.Decimal128, AllowTruncation = true)]
		public  float ratio { get; set; }

        [ProtoAfterDeserialization]
        public  void AfterDeserialization()
		{
            this.EndInit();
		}
	}
}
