/*
 * One bullet effect row: how it flies, its delays in seconds, the effect asset and the hit
 * effect asset (empty = none).
 */
namespace DataConfig
{
    [ProtoBuf.ProtoContract()]
    public class BulletEffectConfig: HUnityFrame.ProtoObject, HUnityFrame.IConfig
    {
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public int Id { get; set; }

        // BulletFlyType: 1 Delay, 其它 飞向目标
        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public int bulletFlyType { get; set; }

        [ProtoBuf.ProtoMember(3, IsRequired = true)]
        [MongoDB.Bson.Serialization.Attributes.BsonRepresentation(MongoDB.Bson.BsonType.Double, AllowTruncation = true)]
        public float delayMoveTime { get; set; }

        [ProtoBuf.ProtoMember(4, IsRequired = true)]
        [MongoDB.Bson.Serialization.Attributes.BsonRepresentation(MongoDB.Bson.BsonType.Double, AllowTruncation = true)]
        public float delayTime { get; set; }

        [ProtoBuf.ProtoMember(5, IsRequired = true)]
        public string resAsset { get; set; }

        [ProtoBuf.ProtoMember(6, IsRequired = true)]
        public string battResAsset { get; set; }

        [ProtoBuf.ProtoAfterDeserialization]
        public void AfterDeserialization()
        {
            this.EndInit();
        }
    }
}
