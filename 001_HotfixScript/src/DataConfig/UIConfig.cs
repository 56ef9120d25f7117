/*
 * Describes one UI window row: display name, class name, asset path, layer priority, two int flags
 * for top ordering, group ids and a cache time in milliseconds. The base EndInit completes it
 * after protobuf-net loads it.
 */
using ProtoBuf;
using MongoDB.Bson.Serialization.Attributes;
using HUnityFrame;

namespace DataConfig
{
    /// <summary>
    /// isForceTop and isNotAutoTop are ints rather than bools, so the table marks them with
    /// numbers; this class does not say which value means the flag is set.
    /// </summary>
    [ProtoContract]
	public class UIConfig:ProtoObject,IConfig
	{
		/// <summary>
		///id
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public  int Id { get; set; }

		/// <summary>
		///UI名
		/// </summary>
		[ProtoMember(2, IsRequired = true)]
		public  string name { get; set; }

		/// <summary>
		///类型名称
		/// </summary>
		[ProtoMember(3, IsRequired = true)]
		public  string className { get; set; }

		/// <summary>
		///资源地址
		/// </summary>
		[ProtoMember(4, IsRequired = true)]
		public  string resAsset { get; set; }

		/// <summary>
		///层级优先级
		/// </summary>
		[ProtoMember(5, IsRequired = true)]
		public  int layer { get; set; }

		/// <summary>
		///强制置顶
		/// </summary>
		[ProtoMember(6, IsRequired = true)]
		public  int isForceTop { get; set; }

		/// <summary>
		///不自动置顶
		/// </summary>
		[ProtoMember(7, IsRequired = true)]
		public  int isNotAutoTop { get; set; }

		/// <summary>
		///组ID
		/// </summary>
		[ProtoMember(8, IsRequired = true)]
		public  int[] groupIds { get; set; }

		/// <summary>
		///缓存时间(毫秒)
		/// </summary>
		[ProtoMember(9, IsRequired = true)]
		public  int cacheMilliTime { get; set; }

        [ProtoAfterDeserialization]
        public  void AfterDeserialization()
		{
            this.EndInit();
		}
	}
}
