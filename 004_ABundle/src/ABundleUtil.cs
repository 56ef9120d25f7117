/*
 * Byte helpers for bundle data: GZip decompression into a new array, and a byte-wise XOR against a
 * fixed repeating key that leaves the input array untouched.
 */
using System.IO;
using System.IO.Compression;

namespace ABundle
{
    public static class ABundleUtil
    {
        private static readonly byte[] dnKey = { 0x48, 0x55, 0x6e, 0x69, 0x74, 0x79 };

        /// <summary>
        /// 解压 GZip 数据
        /// </summary>
        public static byte[] DecompressBytes(byte[] bytes)
        {
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(new MemoryStream(bytes), CompressionMode.Decompress))
                {
                    gzip.CopyTo(output);
                }
                return output.ToArray();
            }
        }

        /// <summary>
        /// 按密钥逐字节异或还原（再调用一次即是加密）
        /// </summary>
        public static byte[] BytesToDnCode(byte[] bytes)
        {
            byte[] result = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                // The key cycles by position: with its six bytes, byte 6 uses key byte 0 and byte
                // 7 uses key byte 1.
                result[i] = (byte)(bytes[i] ^ dnKey[i % dnKey.Length]);
            }
            return result;
        }
    }
}
