/*
 * One bond row: the group it belongs to, how many distinct summoners of that group it needs, and
 * the effect it adds in the same form as a buff.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class FettersConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public int Id { get; set; }

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public int groupId { get; set; }

        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        public int count { get; set; }

        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        public string name { get; set; }

        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        public string effectDesc { get; set; }

        [ProtoBuf.ProtoMember(6, IsRequired = true)]
        public int buffEffectType { get; set; }

        [ProtoBuf.ProtoMember(7, IsRequired = true)]
        public string property { get; set; }

        [ProtoBuf.ProtoMember(8, IsRequired = true)]
        public int effectTarget { get; set; }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
