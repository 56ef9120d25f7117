/*
 * One animation row: the animator controller asset and the head icon in Atlas_HeadIcon.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class ImageAnimaConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public int Id { get; set; }

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public string animaAsset { get; set; }

        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        public string headIcon { get; set; }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
