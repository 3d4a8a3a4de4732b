// Stand-in for the outside library WebLicenseLib (namespace WebLicenseLib.Auths), which no registry
// serves. Written from its callers in 002_DioVISTAMgrLib/src/Auths; the crypto is real.
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace WebLicenseLib.Auths
{
    /// <summary>Sent to the licence server as the i parameter of /auth/1 when not OK.</summary>
    public enum InteractiveMode
    {
        Non,
        OK,
        DeleteCredentialOnFailure,
    }

    /// <summary>AES-256-CBC of UTF-8 text; the key is the SHA-256 of the key text, the result is
    /// Base64 of a random IV followed by the cipher text.</summary>
    public static class AesHelper
    {
        public static string Encrypt(string key, string text)
        {
            using var aes = Create(key);
            aes.GenerateIV();
            using var encryptor = aes.CreateEncryptor();
            var plain = Encoding.UTF8.GetBytes(text);
            var cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
            return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
        }

        public static string Decrypt(string key, string text)
        {
            var data = Convert.FromBase64String(text);
            using var aes = Create(key);
            aes.IV = data.Take(16).ToArray();
            using var decryptor = aes.CreateDecryptor();
            return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 16, data.Length - 16));
        }

        private static Aes Create(string key)
        {
            var aes = Aes.Create();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = SHA256Bytes(Encoding.UTF8.GetBytes(key));
            return aes;
        }

        internal static byte[] SHA256Bytes(byte[] data)
        {
            using var sha = SHA256.Create();
            return sha.ComputeHash(data);
        }
    }

    /// <summary>SCRAM-SHA-256 (RFC 5802, RFC 7677) with the object id as authorization identity,
    /// the licence key as user name and the hash key as password.</summary>
    public static class AuthHelper
    {
        private const string Chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

        /// <summary>The password shared with the server: null when either part is missing.</summary>
        public static string? ToHashKey(string? licenseKey, string? objectId)
        {
            if (string.IsNullOrEmpty(licenseKey) || string.IsNullOrEmpty(objectId))
            {
                return null;
            }
            return Sha256(objectId + ":" + licenseKey);
        }

        /// <summary>Lower-case hex of the SHA-256 of the UTF-8 text.</summary>
        public static string Sha256(string text)
        {
            return string.Concat(AesHelper.SHA256Bytes(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        public static string GenerateRandomText(int length)
        {
            var bytes = new byte[length];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(bytes);
            }
            return new string(bytes.Select(b => Chars[b % Chars.Length]).ToArray());
        }

        /// <summary>Returns (ClientProof, ServerSignature) in Base64 for the combined nonce and the
        /// server's Base64 salt and iteration count.</summary>
        public static (string, string) ScramSha256(string objectId, string licenseKey, string hashKey, string nonce, string salt, int iteration)
        {
            byte[] saltedPassword;
            using (var pbkdf2 = new Rfc2898DeriveBytes(Encoding.UTF8.GetBytes(hashKey), Convert.FromBase64String(salt), iteration, HashAlgorithmName.SHA256))
            {
                saltedPassword = pbkdf2.GetBytes(32);
            }
            var gs2Header = "n,a=" + SaslName(objectId) + ",";
            var clientFirstBare = "n=" + SaslName(licenseKey) + ",r=" + nonce;
            var serverFirst = "r=" + nonce + ",s=" + salt + ",i=" + iteration;
            var clientFinalWithoutProof = "c=" + Convert.ToBase64String(Encoding.UTF8.GetBytes(gs2Header)) + ",r=" + nonce;
            var authMessage = Encoding.UTF8.GetBytes(clientFirstBare + "," + serverFirst + "," + clientFinalWithoutProof);

            var clientKey = Hmac(saltedPassword, "Client Key");
            var clientSignature = Hmac(AesHelper.SHA256Bytes(clientKey), authMessage);
            var proof = clientKey.Select((b, i) => (byte)(b ^ clientSignature[i])).ToArray();
            var serverSignature = Hmac(Hmac(saltedPassword, "Server Key"), authMessage);
            return (Convert.ToBase64String(proof), Convert.ToBase64String(serverSignature));
        }

        /// <summary>The server's proof for one activation nonce: HMAC(HMAC(hashKey, "Server Key"), nonce).</summary>
        public static string ServerSignature(string hashKey, string nonce)
        {
            var serverKey = Hmac(Encoding.UTF8.GetBytes(hashKey), "Server Key");
            return Convert.ToBase64String(Hmac(serverKey, Encoding.UTF8.GetBytes(nonce)));
        }

        private static string SaslName(string name) => name.Replace("=", "=3D").Replace(",", "=2C");

        private static byte[] Hmac(byte[] key, string text) => Hmac(key, Encoding.UTF8.GetBytes(text));

        private static byte[] Hmac(byte[] key, byte[] data)
        {
            using var hmac = new HMACSHA256(key);
            return hmac.ComputeHash(data);
        }
    }
}
