/*
 * Loads config tables by reflection: for each ProtoObject subclass in the assembly whose name ends
 * in Category, it asks the loader for that file's bytes and deserializes them with protobuf-net
 * into that type.
 */
using System;
using System.IO;
using System.Reflection;

namespace HUnityFrame
{
    public static class LoadConfigHelper
    {
        /// <summary>
        /// 加载程序集里所有配置表（*Category），文件名为表名去掉 Category 加 .bytes；
        /// 表的构造函数设置 Instance
        /// </summary>
        public static void InitAllConfig(Assembly assembly, Func<string, byte[]> loader)
        {
            foreach (Type type in assembly.GetTypes())
            {
                if (!type.IsSubclassOf(typeof(ProtoObject)) || !type.Name.EndsWith("Category"))
                {
                    continue;
                }
                // A type named ItemCategory, for example, becomes the file name Item.bytes.
                string fileName = type.Name.Substring(0, type.Name.Length - "Category".Length) + ".bytes";
                using (MemoryStream stream = new MemoryStream(loader(fileName)))
                {
                    ProtoBuf.Serializer.Deserialize(type, stream);
                }
            }
        }
    }
}
