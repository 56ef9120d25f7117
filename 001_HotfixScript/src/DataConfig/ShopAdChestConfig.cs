/*
 * One ShopAdChestConfig row of integer fields, the int array equipRandoms and the string adSlotId,
 * read from protobuf tags 1 to 9 and finished by EndInit.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class ShopAdChestConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        
        /// <summary>
        /// IsRequired on each member makes protobuf-net write it even at its default, so a 0 in the
        /// table still appears on the wire.
        /// </summary>
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        
        public int Id { get; set; }
        
        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        
        public int cdMin { get; set; }
        
        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        
        public int yaoshuiId { get; set; }
        
        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        
        public int awardMoney { get; set; }
        
        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        
        public int goldRatio { get; set; }
        
        [ProtoBuf.ProtoMember(6, IsRequired = true)]
        
        public int equipNum { get; set; }
        
        /// <summary>
        /// equipRandoms is a repeated field. An empty one is not written, so it may come back null
        /// instead of an empty array.
        /// </summary>
        [ProtoBuf.ProtoMember(7, IsRequired = true)]
        
        public int[] equipRandoms { get; set; }
        
        [ProtoBuf.ProtoMember(8, IsRequired = true)]
        
        public int summonerNum { get; set; }
        
        [ProtoBuf.ProtoMember(9, IsRequired = true)]
        
        public string adSlotId { get; set; }
        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
