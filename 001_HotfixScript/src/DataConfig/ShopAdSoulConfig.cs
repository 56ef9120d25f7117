/*
 * One ShopAdSoulConfig row: Id, group, starLv and money as integers, plus the summonerIds array.
 * Protobuf-net reads them from tags 1 to 5, and EndInit closes the row.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class ShopAdSoulConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        
        public int Id { get; set; }
        
        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        
        public int group { get; set; }
        
        /// <summary>
        /// May load as null when the table lists no ids, since an empty repeated field leaves no
        /// trace in protobuf.
        /// </summary>
        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        
        public int[] summonerIds { get; set; }
        
        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        
        public int starLv { get; set; }
        
        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        
        public int money { get; set; }
        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
