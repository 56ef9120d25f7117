/*
 * One SkillConfig row of fifteen members on tags 1 to 15: strings, integers, the buffId array and
 * one float, hurtTime. Protobuf-net fills them and then calls AfterDeserialization, which runs
 * EndInit.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class SkillConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        
        /// <summary>
        /// Tag numbers, not property names, identify members in the binary data. Renaming a
        /// property is harmless, while renumbering breaks loading of existing data.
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
        
        public int nextLvCost { get; set; }
        
        [ProtoBuf.ProtoMember(6, IsRequired = true)]
        
        public int nextLevelId { get; set; }
        
        [ProtoBuf.ProtoMember(7, IsRequired = true)]
        
        public int attackCount { get; set; }
        
        /// <summary>
        /// attackRatio is held as a string, not a number, and this class does no parsing of it.
        /// </summary>
        [ProtoBuf.ProtoMember(8, IsRequired = true)]
        
        public string attackRatio { get; set; }
        
        [ProtoBuf.ProtoMember(9, IsRequired = true)]
        
        public int nearOrfarType { get; set; }
        
        [ProtoBuf.ProtoMember(10, IsRequired = true)]
        
        public int attackType { get; set; }
        
        /// <summary>
        /// buffId may load as null rather than empty, since protobuf writes nothing for an empty
        /// repeated field.
        /// </summary>
        [ProtoBuf.ProtoMember(11, IsRequired = true)]
        
        public int[] buffId { get; set; }
        
        [ProtoBuf.ProtoMember(12, IsRequired = true)]
        
        public int animaAssetId { get; set; }
        
        [ProtoBuf.ProtoMember(13, IsRequired = true)]
        
        public string animaName { get; set; }
        
        [ProtoBuf.ProtoMember(14, IsRequired = true)]
        
        public int bulletId { get; set; }
        
        /// <summary>
        /// The float goes to BSON as a double, and AllowTruncation allows the narrowing back to
        /// float.
        /// </summary>
        [ProtoBuf.ProtoMember(15, IsRequired = true)]
        [MongoDB.Bson.Serialization.Attributes.BsonRepresentation(MongoDB.Bson.BsonType.Double, AllowTruncation = true)]
        public float hurtTime { get; set; }
        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
