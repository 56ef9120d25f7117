/*
 * One equipment word row: the property words it gives, to whom (1 both, 2 player, else summoners)
 * and the text shown before its value.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class EquipWordConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public int Id { get; set; }

        // 属性词条 "属性id=值,..."
        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public string pamas { get; set; }

        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        public int addTo { get; set; }

        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        public string desc { get; set; }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
