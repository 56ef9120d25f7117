/*
 * One help text row.
 */
namespace DataConfig
{
    /// <summary>
    /// Row type of the help text table, which HelpDescConfigCategory indexes by Id.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class HelpDescConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public int Id { get; set; }

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public string text { get; set; }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            // Runs once protobuf-net has read the fields, so Id and text are set before EndInit.
            this.EndInit();
        }
    }
}
