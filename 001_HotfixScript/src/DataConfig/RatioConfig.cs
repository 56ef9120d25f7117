/*
 * One row of per-id ratios: four float values from protobuf tags 2 to 5 beside the integer Id,
 * closed with EndInit.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class RatioConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        
        public int Id { get; set; }
        
        /// <summary>
        /// IsRequired makes protobuf-net write the value even when it is 0. For BSON the float is
        /// kept as a double, and AllowTruncation lets the read back into a float drop precision
        /// instead of failing.
        /// </summary>
        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        [MongoDB.Bson.Serialization.Attributes.BsonRepresentation(MongoDB.Bson.BsonType.Double, AllowTruncation = true)]
        public float ratioHP { get; set; }
        
        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        [MongoDB.Bson.Serialization.Attributes.BsonRepresentation(MongoDB.Bson.BsonType.Double, AllowTruncation = true)]
        public float ratioGold { get; set; }
        
        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        [MongoDB.Bson.Serialization.Attributes.BsonRepresentation(MongoDB.Bson.BsonType.Double, AllowTruncation = true)]
        public float ratioFormatAttack { get; set; }
        
        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        [MongoDB.Bson.Serialization.Attributes.BsonRepresentation(MongoDB.Bson.BsonType.Double, AllowTruncation = true)]
        public float ratioFormatCost { get; set; }
        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
