/*
 * Build step: packs the built HotfixScript.dll into the asset FilePack/Hotfix/HotfixScript.bytes, the
 * inverse of what MainGame reads it with (ABundleUtil.DecompressBytes, then BytesToDnCode).
 */
using System.IO;
using System.IO.Compression;

static class HotfixPack
{
    public static void Run(string assetsDir, string dllPath)
    {
        // BytesToDnCode is a byte-wise XOR, so applying it once more encodes
        byte[] bytes = ABundle.ABundleUtil.BytesToDnCode(File.ReadAllBytes(dllPath));
        string dir = Path.Combine(assetsDir, "FilePack", "Hotfix");
        Directory.CreateDirectory(dir);
        using (FileStream file = File.Create(Path.Combine(dir, "HotfixScript.bytes")))
        using (GZipStream gzip = new GZipStream(file, CompressionLevel.Optimal))
        {
            gzip.Write(bytes, 0, bytes.Length);
        }
    }
}
