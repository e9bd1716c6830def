/*
 * Encrypts and decrypts strings with AES-CBC and PKCS7 padding through PCLCrypto, carrying
 * ciphertext as Base64. Both directions derive the key from the string in the same way, so
 * decryption needs the same key string used to encrypt. Any exception becomes a null result, and
 * null or empty input is returned unchanged.
 */
using System.Text;
using PCLCrypto;
using MeltaVo.Core.Utils;

namespace MeltaVo.Core.Code.Common.Utils
{
    public static class EncryptionUtils
    {
        public static string Encrypt(string data, string key)
        {
            try
            {
                if (string.IsNullOrEmpty(data))
                {
                    return data;
                }

                return Convert.ToBase64String(EncryptAes(data, key));
            }
            catch (Exception e)
            {
                LogTrace.TaggedTrace("Crypto:", "Encrypt error", e);
                return null;
            }
        }

        public static string Decrypt(string data, string key)
        {
            try
            {
                if (string.IsNullOrEmpty(data))
                {
                    return data;
                }

                return DecryptAes(Convert.FromBase64String(data), key);
            }
            catch (Exception e)
            {
                // Any failure here, including invalid Base64, yields null, and unlike Encrypt
                // nothing is logged.
                return null; // usually means that the key is incorrect
            }
        }

        private static ISymmetricKeyAlgorithmProvider getProvider()
        {
            return WinRTCrypto.SymmetricKeyAlgorithmProvider.OpenAlgorithm(SymmetricAlgorithm.AesCbcPkcs7);
        }

        // Backward compatible: turn a string key into exactly 128-bit byte[] by repeating bytes
        private static byte[] ConvertTo128Bits(string key)
        {
            var keyData = new byte[16];
            // The index steps by two because each char supplies two bytes, cycling through the
            // key: "abc" uses a,c,b,a,c,b,a,c. An empty key makes the modulo throw, which the
            // public methods turn into null.
            for (var i = 0; i < 16; i += 2)
            {
                // BitConverter.GetBytes on a char returns two bytes in platform byte order.
                var b = BitConverter.GetBytes(key[i % key.Length]);
                Array.Copy(b, 0, keyData, i, 2);
            }
            return keyData;
        }

        private static ICryptographicKey CreateKey(string key)
        {
            var provider = getProvider();
            var keymaterial = ConvertTo128Bits(key);
            var cryptokey = provider.CreateSymmetricKey(keymaterial);
            return cryptokey;
        }

        /// <summary>
        /// Encrypts the given string using AES
        /// </summary>
        /// <param name="data">The string value that will be encrypted.</param>
        /// <param name="key">The AES encryption key.</param>
        /// <returns>The encrypted bytes</returns>
        private static byte[] EncryptAes(string data, string key)
        {
            byte[] encryptedData;
            var keyObj = CreateKey(key);
            // The plaintext is encrypted as UTF-8 bytes, and DecryptAes decodes with UTF-8, so
            // strings round-trip.
            encryptedData = WinRTCrypto.CryptographicEngine.Encrypt(keyObj, Encoding.UTF8.GetBytes(data));

            return encryptedData;
        }

        private static string DecryptAes(byte[] data, string key)
        {
            var keyObj = CreateKey(key);
            var decryptedData = WinRTCrypto.CryptographicEngine.Decrypt(keyObj, data);

            return Encoding.UTF8.GetString(decryptedData, 0, decryptedData.Length); 
        }
    }
}
