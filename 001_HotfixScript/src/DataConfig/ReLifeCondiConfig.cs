/*
 * Carries one row of integers, Id, clamp and needLevel, from protobuf tags 1 to 3. Because each is
 * IsRequired, a 0 is still written. EndInit runs once reading ends.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class ReLifeCondiConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        
        public int Id { get; set; }
        
        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        
        public int clamp { get; set; }
        
        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        
        public int needLevel { get; set; }
        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
