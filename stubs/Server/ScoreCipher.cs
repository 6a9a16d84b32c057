// Stand-in for the game's server: opens the RSA-encrypted "code" field of retry and upload_score forms.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace MelrevexServer
{
    /// <summary>
    /// The game encrypts "hash=SHA256(form values)&amp;fields" with the public key it ships as
    /// Resources/error.txt (PKCS#1 v1.5, Base64); the private half is server_key.pem beside the server.
    /// </summary>
    public sealed class ScoreCipher : IDisposable
    {
        private readonly RSA rsa = RSA.Create();

        public ScoreCipher(string private_key_pem)
        {
            rsa.ImportFromPem(private_key_pem);
        }

        /// <summary>
        /// Returns the fields of the decrypted code, or null when it cannot be read.
        /// </summary>
        public Dictionary<string, string> Open(string code)
        {
            if (string.IsNullOrEmpty(code))
            {
                return null;
            }

            try
            {
                byte[] plain = rsa.Decrypt(Convert.FromBase64String(code), RSAEncryptionPadding.Pkcs1);
                return FormReader.Parse(Encoding.UTF8.GetString(plain));
            }
            catch (FormatException)
            {
                return null;
            }
            catch (CryptographicException)
            {
                return null;
            }
        }

        /// <summary>
        /// The hash the game puts in the code: SHA-256 (lower-case hex) of the values of the form it
        /// encrypted, joined in order without separators.
        /// </summary>
        public static string Hash(params string[] values)
        {
            byte[] digest = SHA256.HashData(Encoding.UTF8.GetBytes(string.Concat(values)));
            return Convert.ToHexString(digest).ToLowerInvariant();
        }

        public void Dispose()
        {
            rsa.Dispose();
        }
    }
}
