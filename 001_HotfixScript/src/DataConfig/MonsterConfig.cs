/*
 * One monster row: texts, animation id, scale and the percent defences against physical, magic,
 * near and far attacks.
 */
namespace DataConfig
{
    /// <summary>
    /// Values are matched to properties by protobuf tag number (1 to 10), not by name, so changing
    /// a tag makes existing data files fill the wrong property.
    /// </summary>
    [ProtoBuf.ProtoContract()]
    public class MonsterConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        /// <summary>
        /// IsRequired makes protobuf-net write the value even when it equals the default, such as
        /// an Id of 0.
        /// </summary>
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public int Id { get; set; }

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public string name { get; set; }

        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        public string desc { get; set; }

        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        public string raceDesc { get; set; }

        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        public int animaAssetId { get; set; }

        /// <summary>
        /// Kept in BSON as a double; AllowTruncation lets a double that a float cannot hold exactly
        /// be narrowed instead of throwing.
        /// </summary>
        [ProtoBuf.ProtoMember(6, IsRequired = true)]
        [MongoDB.Bson.Serialization.Attributes.BsonRepresentation(MongoDB.Bson.BsonType.Double, AllowTruncation = true)]
        public float scale { get; set; }

        [ProtoBuf.ProtoMember(7, IsRequired = true)]
        public int phyDEF { get; set; }

        [ProtoBuf.ProtoMember(8, IsRequired = true)]
        public int magicDEF { get; set; }

        [ProtoBuf.ProtoMember(9, IsRequired = true)]
        public int nearDEF { get; set; }

        [ProtoBuf.ProtoMember(10, IsRequired = true)]
        public int farDEF { get; set; }

        /// <summary>
        /// Protobuf-net calls this after every tag of the row has been read, so EndInit sees a
        /// fully filled row.
        /// </summary>
        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
