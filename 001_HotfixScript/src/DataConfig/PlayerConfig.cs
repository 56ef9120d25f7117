/*
 * One hero row: attacks per second and animation id.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class PlayerConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public int Id { get; set; }

        /// <summary>
        /// Stored in BSON as a double; AllowTruncation lets it narrow back to float without
        /// throwing.
        /// </summary>
        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        [MongoDB.Bson.Serialization.Attributes.BsonRepresentation(MongoDB.Bson.BsonType.Double, AllowTruncation = true)]
        public float attackSpeed { get; set; }

        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        public int animaAssetId { get; set; }

        /// <summary>
        /// Runs after protobuf-net has read all three tags.
        /// </summary>
        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
