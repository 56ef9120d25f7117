/*
 * One consumable row: name, text, icon in Atlas_Equip, the group label the bag filters by and the
 * buff it adds when used.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class ConsumablesConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public int Id { get; set; }

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public string name { get; set; }

        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        public string desc { get; set; }

        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        public string icon { get; set; }

        // 分类名
        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        public string classify { get; set; }

        [ProtoBuf.ProtoMember(6, IsRequired = true)]
        public int buffId { get; set; }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
