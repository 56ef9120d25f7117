/*
 * Pairs an Id with costNum and the summonedIds array (tags 1 to 3). Because protobuf writes
 * nothing for an empty array, summonedIds may load as null when the table gave it no entries.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class SacrificeSummonerConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        
        public int Id { get; set; }
        
        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        
        public int costNum { get; set; }
        
        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        
        public int[] summonedIds { get; set; }
        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
