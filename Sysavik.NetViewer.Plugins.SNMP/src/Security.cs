using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Sysavik.NetViewer.Plugins.SNMP.Exceptions;

namespace Sysavik.NetViewer.Plugins.SNMP.Security
{
    /// <summary>
    /// In the order of the editor's list.
    /// </summary>
    public enum AuthenticationMethod
    {
        None,
        MD5,
        SHA1
    }

    /// <summary>
    /// In the order of the editor's list.
    /// </summary>
    public enum PrivacyProtocol
    {
        None,
        DES,
        AES128,
        AES192,
        AES256,
        TripleDES
    }

    /// <summary>
    /// SNMPv3 user-based security (RFC 3414, RFC 3826): keys from pass phrases, localized to the
    /// agent's engine, HMAC-96 authentication and the privacy protocols. AES192 and AES256 extend
    /// the localized key by hashing it (as net-snmp does); TripleDES extends it by a second
    /// localized key made from the first (3DES-EDE for USM).
    /// </summary>
    public class UserSecurity
    {
        /// <summary>
        /// Shared by all users and bumped once per encryption, so no two messages from this process
        /// get the same salt.
        /// </summary>
        private static long salt = new Random().Next();

        public UserSecurity(string userName, AuthenticationMethod authentication, string authPassword, PrivacyProtocol privacy, string privacyPassword)
        {
            UserName = userName ?? "";
            Authentication = authentication;
            AuthPassword = authPassword ?? "";
            // Privacy requires authentication, so without it the privacy protocol is forced to
            // None.
            Privacy = authentication == AuthenticationMethod.None ? PrivacyProtocol.None : privacy;
            PrivacyPassword = privacyPassword ?? "";
        }

        public string UserName { get; }
        public AuthenticationMethod Authentication { get; }
        public string AuthPassword { get; }
        public PrivacyProtocol Privacy { get; }
        public string PrivacyPassword { get; }

        private static HashAlgorithm Hash(AuthenticationMethod method) =>
            method == AuthenticationMethod.MD5 ? (HashAlgorithm)MD5.Create() : SHA1.Create();

        /// <summary>
        /// RFC 3414 A.2: the hash of one megabyte of the pass phrase repeated.
        /// </summary>
        public static byte[] PasswordToKey(AuthenticationMethod method, byte[] password)
        {
            // Checked first: an empty pass phrase would make the modulo below divide by zero.
            if (password.Length == 0)
                throw new SnmpException("An empty pass phrase makes no key.");
            // 2^20 bytes; "abc" fills it with 349525 whole copies plus one "a".
            var block = new byte[1048576];
            for (int i = 0; i < block.Length; i++)
                block[i] = password[i % password.Length];
            using (var hash = Hash(method))
                return hash.ComputeHash(block);
        }

        /// <summary>
        /// RFC 3414 A.2: H(key || engine ID || key).
        /// </summary>
        public static byte[] LocalizeKey(AuthenticationMethod method, byte[] key, byte[] engineId)
        {
            using (var hash = Hash(method))
                return hash.ComputeHash(key.Concat(engineId).Concat(key).ToArray());
        }

        // The keys of the pass phrases, made once: each takes a megabyte of hashing.
        private byte[] authKey, privacyKey;

        private byte[] AuthKey(byte[] engineId) =>
            LocalizeKey(Authentication, authKey ??= PasswordToKey(Authentication, Encoding.UTF8.GetBytes(AuthPassword)), engineId);

        private byte[] PrivacyKey(byte[] engineId, int needed)
        {
            // Only the pass-phrase key is cached; localizing is one short hash and depends on the
            // engine ID, which differs per agent.
            byte[] key = LocalizeKey(Authentication, privacyKey ??= PasswordToKey(Authentication, Encoding.UTF8.GetBytes(PrivacyPassword)), engineId);
            // MD5 yields 16 bytes, SHA-1 20. AES256 with SHA-1: 20 + 20 = 40, cut to 32; with MD5:
            // 16 + 16 = 32. TripleDES adds a key localized from the first one used as a pass
            // phrase.
            while (key.Length < needed)
            {
                byte[] more;
                if (Privacy == PrivacyProtocol.TripleDES)
                    more = LocalizeKey(Authentication, PasswordToKey(Authentication, key), engineId);
                else
                    using (var hash = Hash(Authentication))
                        more = hash.ComputeHash(key);
                key = key.Concat(more).ToArray();
            }
            return key.Take(needed).ToArray();
        }

        /// <summary>
        /// The first 12 bytes of the HMAC of the whole message.
        /// </summary>
        public byte[] Mac(byte[] engineId, byte[] message)
        {
            // Truncated to 12 bytes, the 96 bits that go into the message.
            byte[] key = AuthKey(engineId);
            using (HMAC hmac = Authentication == AuthenticationMethod.MD5 ? (HMAC)new HMACMD5(key) : new HMACSHA1(key))
                return hmac.ComputeHash(message).Take(12).ToArray();
        }

        /// <summary>
        /// DES takes 16 (8 of key, 8 of pre-IV), TripleDES 32 (24 of key, 8 of pre-IV); AES takes
        /// exactly its key size.
        /// </summary>
        private int KeyLength =>
            Privacy == PrivacyProtocol.AES192 ? 24 : Privacy == PrivacyProtocol.AES256 ? 32 : Privacy == PrivacyProtocol.TripleDES ? 32 : 16;

        public byte[] Encrypt(byte[] engineId, int boots, int time, byte[] plain, out byte[] privParams)
        {
            // DES keeps only the low 32 bits of the counter; AES uses all 64.
            long counter = Interlocked.Increment(ref salt);
            byte[] key = PrivacyKey(engineId, KeyLength);
            if (Privacy == PrivacyProtocol.DES || Privacy == PrivacyProtocol.TripleDES)
            {
                // The DES salt is the engine boots followed by the counter's low 32 bits.
                privParams = BigEndian(boots).Concat(BigEndian((int)counter)).ToArray();
                // Zero-filled to whole 8-byte blocks, e.g. 45 bytes become 48; PaddingMode.None
                // adds nothing more.
                var padded = new byte[(plain.Length + 7) / 8 * 8];
                Array.Copy(plain, padded, plain.Length);
                using (var cipher = CreateDes(key))
                    return cipher.EncryptCbc(padded, DesIV(key, privParams), PaddingMode.None);
            }
            // The AES salt is the 64-bit counter, high half first.
            privParams = BigEndian((int)(counter >> 32)).Concat(BigEndian((int)counter)).ToArray();
            return AesCfb(key, boots, time, privParams, plain, true);
        }

        public byte[] Decrypt(byte[] engineId, int boots, int time, byte[] encrypted, byte[] privParams)
        {
            // Both DES and AES salts are 8 bytes.
            if (privParams.Length != 8)
                throw new SnmpDecodingException("Invalid privacy parameters.");
            byte[] key = PrivacyKey(engineId, KeyLength);
            if (Privacy == PrivacyProtocol.DES || Privacy == PrivacyProtocol.TripleDES)
            {
                // CBC without padding can only take whole 8-byte blocks.
                if (encrypted.Length % 8 != 0)
                    throw new SnmpDecodingException("Invalid encrypted length.");
                using (var cipher = CreateDes(key))
                    return cipher.DecryptCbc(encrypted, DesIV(key, privParams), PaddingMode.None);
            }
            return AesCfb(key, boots, time, privParams, encrypted, false);
        }

        private SymmetricAlgorithm CreateDes(byte[] key)
        {
            SymmetricAlgorithm cipher = Privacy == PrivacyProtocol.DES ? DES.Create() : TripleDES.Create();
            // The key comes from the front; the last 8 bytes stay for the pre-IV in DesIV. DES:
            // bytes 0-7 key, 8-15 pre-IV; TripleDES: 0-23 key, 24-31 pre-IV.
            cipher.Key = key.Take(Privacy == PrivacyProtocol.DES ? 8 : 24).ToArray();
            return cipher;
        }

        // The pre-IV (the last 8 bytes of the key) XOR the salt.
        private static byte[] DesIV(byte[] key, byte[] privParams)
        {
            var iv = new byte[8];
            for (int i = 0; i < 8; i++)
                iv[i] = (byte)(key[key.Length - 8 + i] ^ privParams[i]);
            return iv;
        }

        // CFB-128 with the IV boots || time || salt (RFC 3826).
        private static byte[] AesCfb(byte[] key, int boots, int time, byte[] privParams, byte[] input, bool encrypt)
        {
            // 4 + 4 + 8 = 16 bytes, one AES block.
            byte[] register = BigEndian(boots).Concat(BigEndian(time)).Concat(privParams).ToArray();
            var output = new byte[input.Length];
            using (var aes = Aes.Create())
            {
                // 16, 24 or 32 bytes select AES-128, -192 or -256.
                aes.Key = key;
                for (int start = 0; start < input.Length; start += 16)
                {
                    // CFB runs the block cipher forward in both directions; only the feedback
                    // differs.
                    byte[] stream = aes.EncryptEcb(register, PaddingMode.None);
                    // The last block may be short; no padding, so output length equals input
                    // length.
                    int n = Math.Min(16, input.Length - start);
                    for (int i = 0; i < n; i++)
                        output[start + i] = (byte)(input[start + i] ^ stream[i]);
                    // The ciphertext feeds back: the output when encrypting, the input when
                    // decrypting.
                    Array.Copy(encrypt ? output : input, start, register, 0, n);
                }
            }
            return output;
        }

        /// <summary>
        /// Most significant byte first, as on the wire.
        /// </summary>
        private static byte[] BigEndian(int value) =>
            new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
    }
}
