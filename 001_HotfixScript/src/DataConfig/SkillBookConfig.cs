/*
 * One SkillBookConfig row: Id and skillId as integers, plus name, desc and icon strings, read from
 * protobuf tags 1 to 5 and closed with EndInit.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class SkillBookConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        
        /// <summary>
        /// Changing a tag number here makes earlier serialized rows load into the wrong member.
        /// </summary>
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        
        public int Id { get; set; }
        
        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        
        public string name { get; set; }
        
        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        
        public string desc { get; set; }
        
        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        
        public string icon { get; set; }
        
        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        
        public int skillId { get; set; }
        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
