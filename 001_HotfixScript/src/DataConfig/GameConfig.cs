/*
 * One game setting row: the id named in GameConfigType and its value as text.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class GameConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public int Id { get; set; }

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public string pamas { get; set; }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
