/*
 * One pick-one-of-three row: its Id and the summoner table Ids that may be drawn for it, loaded by
 * protobuf-net and finished by the base EndInit.
 */
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
using HUnityFrame;

namespace DataConfig
{
    [ProtoContract]
	public class ThreeSelectOneConfig:ProtoObject,IConfig
	{
		/// <summary>
		///Id
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public  int Id { get; set; }

		/// <summary>
		///可抽取的召唤师 召唤师表Id
		/// </summary>
		[ProtoMember(2, IsRequired = true)]
		public  int[] summonerIds { get; set; }

        [ProtoAfterDeserialization]
        public  void AfterDeserialization()
		{
            this.EndInit();
		}
	}
}
