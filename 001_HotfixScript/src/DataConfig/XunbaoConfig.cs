/*
 * One XunbaoConfig row: quality, star, hours to drop and a minimum interval, plus three int arrays
 * for drop types, chances and drop values.
 */
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
using HUnityFrame;

namespace DataConfig
{
    /// <summary>
    /// The drop-type codes 1, 2 and 3 named on dropTypes are the same numbers as DropType.Equip,
    /// Consumables and Summmoner. The chances here are ints, while TreasureFindCostConfig keeps its
    /// chance as a float.
    /// </summary>
    [ProtoContract]
	public class XunbaoConfig:ProtoObject,IConfig
	{
		/// <summary>
		///Id
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public  int Id { get; set; }

		/// <summary>
		///品质
		/// </summary>
		[ProtoMember(2, IsRequired = true)]
		public  int quality { get; set; }

		/// <summary>
		///星级
		/// </summary>
		[ProtoMember(3, IsRequired = true)]
		public  int star { get; set; }

		/// <summary>
		///掉落所需时间/H
		/// </summary>
		[ProtoMember(4, IsRequired = true)]
		public  int hours { get; set; }

		/// <summary>
		///掉落最短cd
		/// </summary>
		[ProtoMember(5, IsRequired = true)]
		public  int minInterval { get; set; }

		/// <summary>
		///掉落方式(装备1，材料2，召唤师3)
		/// </summary>
		[ProtoMember(6, IsRequired = true)]
		public  int[] dropTypes { get; set; }

		/// <summary>
		///概率
		/// </summary>
		[ProtoMember(7, IsRequired = true)]
		public  int[] ratios { get; set; }

		/// <summary>
		///掉落数值或configId
		/// </summary>
		[ProtoMember(8, IsRequired = true)]
		public  int[] dropValue { get; set; }

        [ProtoAfterDeserialization]
        public  void AfterDeserialization()
		{
            this.EndInit();
		}
	}
}
