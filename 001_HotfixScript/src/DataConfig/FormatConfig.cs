/*
 * One formation slot row: name, position "x,y", the boss level that unlocks it, and the unlock
 * price, first attack and first upgrade price as number text.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class FormatConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public int Id { get; set; }

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public string name { get; set; }

        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        public string position { get; set; }

        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        public int unLockLevel { get; set; }

        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        public string unLockValue { get; set; }

        [ProtoBuf.ProtoMember(6, IsRequired = true)]
        public string attackValue { get; set; }

        [ProtoBuf.ProtoMember(7, IsRequired = true)]
        public string upLevelCostValue { get; set; }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
