/*
 * One SoulSummonerConfig row: Id, costType, costNum and dayCount as integers, the float cd and the
 * summonedIds array. Protobuf-net reads them from tags 1 to 6, and EndInit finishes the row.
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class SoulSummonerConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        
        public int Id { get; set; }
        
        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        
        public int costType { get; set; }
        
        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        
        public int costNum { get; set; }
        
        /// <summary>
        /// cd is stored in BSON as a double, and AllowTruncation lets it narrow back to float
        /// without an error.
        /// </summary>
        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        [MongoDB.Bson.Serialization.Attributes.BsonRepresentation(MongoDB.Bson.BsonType.Double, AllowTruncation = true)]
        public float cd { get; set; }
        
        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        
        public int dayCount { get; set; }
        
        /// <summary>
        /// An empty summonedIds is not written by protobuf, so it may load as null.
        /// </summary>
        [ProtoBuf.ProtoMember(6, IsRequired = true)]
        
        public int[] summonedIds { get; set; }
        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
