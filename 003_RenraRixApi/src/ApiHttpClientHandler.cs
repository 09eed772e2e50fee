/*
 * Intercepts each request sent through it. When a request already carries an X-User header, the
 * handler swaps that value for the stored username, AES-encrypted and Base64-encoded, before
 * passing the request on. The static encrypt helper is shared with ApiClient, which passes a null
 * key and IV so that this class's static values are filled in. A private decrypt helper reads back
 * the same text stream.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;
using RenraRix.Common.Helpers;
using Plugin.Settings;

namespace RenraRix.Api
{
    internal class ApiHttpClientHandler : HttpClientHandler
    {
        /// <summary>
        /// Fallback key and IV for callers that pass null. Each is 16 bytes, the size AES accepts
        /// as a 128-bit key and as its block-sized IV.
        /// </summary>
        private static readonly byte[] ENCRYPTION_KEY = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
        private static readonly byte[] ENCRYPTION_IV = { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };

        public ApiHttpClientHandler()
        {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // X-User acts as a marker: whatever value the caller set is discarded and replaced,
            // and requests without the header pass through untouched.
            if (request.Headers.Contains("X-User"))
            {
                // An unset setting yields an empty string, which the encrypt helper rejects with
                // ArgumentNullException, so the send fails before reaching the network.
                string username = CrossSettings.Current.GetValueOrDefault("username_key", string.Empty);
                string encryptedUser = Convert.ToBase64String(EncryptStringToBytes_Aes(username, ENCRYPTION_KEY, ENCRYPTION_IV));
                // Remove must come first because Headers.Add appends a further value instead of
                // replacing the old one, and both would then be sent.
                request.Headers.Remove("X-User");
                request.Headers.Add("X-User", encryptedUser);
                LoggerHelper.ServiceLog(request.RequestUri.AbsoluteUri, "X-User header set");
                Console.WriteLine("X-User header set");
            }
            
            return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// A null Key or IV is swapped for the static default before validation, so the later
        /// checks only reject empty arrays here.
        /// </summary>
        internal static byte[] EncryptStringToBytes_Aes(string plainText, byte[] Key, byte[] IV)
        {
            if (Key == null)
            {
                Key = ENCRYPTION_KEY;
            }
            if (IV == null)
            {
                IV = ENCRYPTION_IV;
            }

            if (plainText == null || plainText.Length <= 0)
            {
                throw new ArgumentNullException("plainText");
            }

            if (Key == null || Key.Length == 0)
            {
                throw new ArgumentNullException("Key");
            }

            if (IV == null || IV.Length == 0)
            {
                throw new ArgumentNullException("IV");
            }

            byte[] encrypted;
            // AesManaged defaults to CBC with PKCS7 padding, so the output is the UTF-8 byte count
            // rounded up to whole 16-byte blocks, with a full extra block when the count is
            // already aligned. For example, a 5-byte name gives 16 bytes and a 16-byte name gives
            // 32.
            using (AesManaged aesAlg = new AesManaged())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;
                ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);
                using (MemoryStream msEncrypt = new MemoryStream())
                {
                    using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                    {
                        using (StreamWriter swEncrypt = new StreamWriter(csEncrypt))
                        {
                            swEncrypt.Write(plainText);
                        }

                        // Read only after the writer's disposal has closed the CryptoStream, which
                        // writes the final padded block. ToArray still works on the closed
                        // MemoryStream.
                        encrypted = msEncrypt.ToArray();
                    }
                }
            }

            return encrypted;
        }

        /// <summary>
        /// Unlike the encrypt helper, a null Key or IV is not replaced by a default and throws.
        /// </summary>
        private static string DecryptStringFromBytes_Aes(byte[] cipherText, byte[] Key, byte[] IV)
        {
            if (cipherText == null || cipherText.Length == 0)
            {
                throw new ArgumentNullException("cipherText");
            }

            if (Key == null || Key.Length == 0)
            {
                throw new ArgumentNullException("Key");
            }

            if (IV == null || IV.Length == 0)
            {
                throw new ArgumentNullException("IV");
            }

            string plaintext = null;

            using (AesManaged aesAlg = new AesManaged())
            {
                aesAlg.Key = Key;
                aesAlg.IV = IV;

                ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

                using (MemoryStream msDecrypt = new MemoryStream(cipherText))
                {
                    using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
                    {
                        using (StreamReader srDecrypt = new StreamReader(csDecrypt))
                        {
                            plaintext = srDecrypt.ReadToEnd();
                        }
                    }
                }
            }

            return plaintext;
        }
    }
}
