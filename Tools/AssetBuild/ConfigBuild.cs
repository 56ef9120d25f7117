/*
 * Build step for the config tables: each Assets/DirPack/Config/<Name>.json (a JSON array of rows with the row
 * class's property names) is read by MongoDB.Bson into DataConfig.<Name>Category and written with protobuf-net as
 * <Name>.bytes, the file LoadConfigHelper reads.
 */
using System;
using System.IO;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;

static class ConfigBuild
{
    public static void Run(string assetsDir)
    {
        string dir = Path.Combine(assetsDir, "DirPack", "Config");
        foreach (string file in Directory.GetFiles(dir, "*.json"))
        {
            string name = Path.GetFileNameWithoutExtension(file);
            Type type = typeof(DataConfig.UIConfigCategory).Assembly.GetType("DataConfig." + name + "Category", true);
            BsonArray rows = BsonDocument.Parse("{\"list\":" + File.ReadAllText(file) + "}")["list"].AsBsonArray;
            foreach (BsonDocument row in rows)
            {
                // BSON maps the Id property to the element "_id"
                int i = row.IndexOfName("Id");
                row.SetElement(i, new BsonElement("_id", row[i]));
            }
            // BSON fills the private list and runs no AfterDeserialization, so the list is written as it was read
            object category = BsonSerializer.Deserialize(new BsonDocument("list", rows), type);
            using (MemoryStream stream = new MemoryStream())
            {
                ProtoBuf.Serializer.NonGeneric.Serialize(stream, category);
                File.WriteAllBytes(Path.Combine(dir, name + ".bytes"), stream.ToArray());
                // 按游戏的方式读回：Id 重复时 AfterDeserialization 抛出
                stream.Position = 0;
                ProtoBuf.Serializer.NonGeneric.Deserialize(type, stream);
                Console.WriteLine("ConfigBuild: " + name + " " + rows.Count + " rows");
            }
        }
    }
}
