/*
 * One number unit row: the suffix shown for each group of three digits (Id 1 = thousands).
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class NumberUnitConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public int Id { get; set; }

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public string name { get; set; }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
