/*
 * One buff row: its effect kind, the property text it adds, whom it adds to, how long it lasts
 * (-1 = until removed) and how many layers may stack.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class BuffConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public int Id { get; set; }

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public string name { get; set; }

        // 效果类型 BuffEffectType: 1 属性, 2 boss关卡数, 3 自动攻击
        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        public int buffEffectType { get; set; }

        // 属性 "id=值,..."，boss关卡数时为整数
        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        public string property { get; set; }

        // 1 主角和召唤物, 2 主角, 其它 召唤物
        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        public int effectTarget { get; set; }

        // 持续秒数, -1 常驻
        [ProtoBuf.ProtoMember(6, IsRequired = true)]
        public int lifeTime { get; set; }

        // 最大叠加层数
        [ProtoBuf.ProtoMember(7, IsRequired = true)]
        public int maxLayer { get; set; }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
