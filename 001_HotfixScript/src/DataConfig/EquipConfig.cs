/*
 * One equipment row: name, text, icon, quality 1-6, the slot 1-4 it is worn in, the reroll price in
 * diamonds and the word groups "threeSelectId=count,..." its words are drawn from.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class EquipConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public int Id { get; set; }

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public string name { get; set; }

        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        public string desc { get; set; }

        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        public string icon { get; set; }

        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        public int quality { get; set; }

        // 装备位置 EquipType 1-4
        [ProtoBuf.ProtoMember(6, IsRequired = true)]
        public int equipType { get; set; }

        // 洗练花费(钻石)
        [ProtoBuf.ProtoMember(7, IsRequired = true)]
        public int restCost { get; set; }

        // 词条组 "三选一表Id=数量,..."
        [ProtoBuf.ProtoMember(8, IsRequired = true)]
        public string groups { get; set; }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
