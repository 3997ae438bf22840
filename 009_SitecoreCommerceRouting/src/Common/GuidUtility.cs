using System;
using System.Security.Cryptography;
using System.Text;

namespace Sitecore.Commerce.Common
{
    /// <summary>
    /// Name-based UUIDs as RFC 4122 section 4.3 defines them: the same namespace and name always
    /// give the same id.
    /// </summary>
    public static class GuidUtility
    {
        /// <summary>
        /// Version 3 hashes with MD5, version 5 with SHA-1; the name is hashed as UTF-8 after the
        /// namespace id in network byte order.
        /// </summary>
        public static Guid Create(Guid namespaceId, string name, int version)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            if (version != 3 && version != 5)
                throw new ArgumentOutOfRangeException("version", "Version must be 3 (MD5) or 5 (SHA-1).");

            var namespaceBytes = namespaceId.ToByteArray();
            SwapByteOrder(namespaceBytes);
            var nameBytes = Encoding.UTF8.GetBytes(name);

            byte[] hash;
            using (HashAlgorithm algorithm = version == 3 ? (HashAlgorithm)MD5.Create() : SHA1.Create())
            {
                algorithm.TransformBlock(namespaceBytes, 0, namespaceBytes.Length, null, 0);
                algorithm.TransformFinalBlock(nameBytes, 0, nameBytes.Length);
                hash = algorithm.Hash;
            }

            var guidBytes = new byte[16];
            Array.Copy(hash, 0, guidBytes, 0, 16);
            guidBytes[6] = (byte)((guidBytes[6] & 0x0F) | (version << 4));
            guidBytes[8] = (byte)((guidBytes[8] & 0x3F) | 0x80);
            SwapByteOrder(guidBytes);
            return new Guid(guidBytes);
        }

        /// <summary>
        /// Converts between the byte order of Guid.ToByteArray and network byte order.
        /// </summary>
        private static void SwapByteOrder(byte[] guid)
        {
            Swap(guid, 0, 3);
            Swap(guid, 1, 2);
            Swap(guid, 4, 5);
            Swap(guid, 6, 7);
        }

        private static void Swap(byte[] bytes, int left, int right)
        {
            var temp = bytes[left];
            bytes[left] = bytes[right];
            bytes[right] = temp;
        }
    }
}
