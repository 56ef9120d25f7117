/*
 * One boss drop row: the boss level range "min~max", what drops (DropType), the drop values
 * (0 = nothing, a ThreeSelectOneConfig id = one of its ids) and their weights.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class LevelDropConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public int Id { get; set; }

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public string clampLevel { get; set; }

        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        public int dropType { get; set; }

        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        public int[] dropValue { get; set; }

        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        public int[] levelDeno { get; set; }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
