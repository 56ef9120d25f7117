/*
 * One ReLifeConfig row mixing integers, two floats and the int array levelRect. Protobuf-net reads
 * it from tags 1 to 9, and EndInit closes it.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class ReLifeConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        
        public int Id { get; set; }
        
        /// <summary>
        /// Protobuf puts nothing on the wire for an empty repeated field, so levelRect may be null
        /// rather than an empty array after loading. Check it before indexing.
        /// </summary>
        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        
        public int[] levelRect { get; set; }
        
        /// <summary>
        /// Stored in BSON as a double, and AllowTruncation permits narrowing it back to float.
        /// </summary>
        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        [MongoDB.Bson.Serialization.Attributes.BsonRepresentation(MongoDB.Bson.BsonType.Double, AllowTruncation = true)]
        public float soulBase { get; set; }
        
        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        
        public int lostClamp { get; set; }
        
        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        
        public int addValue { get; set; }
        
        [ProtoBuf.ProtoMember(6, IsRequired = true)]
        [MongoDB.Bson.Serialization.Attributes.BsonRepresentation(MongoDB.Bson.BsonType.Double, AllowTruncation = true)]
        public float formationRatio { get; set; }
        
        [ProtoBuf.ProtoMember(7, IsRequired = true)]
        
        public int fiveStarSummoned { get; set; }
        
        [ProtoBuf.ProtoMember(8, IsRequired = true)]
        
        public int fourStarSummoned { get; set; }
        
        [ProtoBuf.ProtoMember(9, IsRequired = true)]
        
        public int threeStarSummoned { get; set; }
        /// <summary>
        /// Protobuf-net calls this once every member is set, so EndInit sees a complete row.
        /// </summary>
        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
