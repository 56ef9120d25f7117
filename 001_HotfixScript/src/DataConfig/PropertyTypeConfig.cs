/*
 * Holds one PropertyTypeConfig row, an integer Id with name and desc strings. Protobuf-net fills
 * it from tags 1 to 3, and EndInit runs once reading ends.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class PropertyTypeConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        
        public int Id { get; set; }
        
        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        
        public string name { get; set; }
        
        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        
        public string desc { get; set; }
        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
