/*
 * Turns a string into Base64 AES ciphertext and back, using CBC mode, PKCS7 padding, the key
 * string's UTF-8 bytes as the key and a 16-byte IV of zeros. Both methods use the same settings,
 * so AES_decrypt reverses AES_encrypt when given the same key.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace LitJson
{
	internal class AES256Cipher
	{
		public AES256Cipher() {}
        public string AES_encrypt(string Input, string key)
        {
            var encrypt = new RijndaelManaged();
            encrypt.KeySize = 256;
            encrypt.BlockSize = 128;
            encrypt.Mode = CipherMode.CBC;
            encrypt.Padding = PaddingMode.PKCS7;
            // The UTF-8 byte length of the key sets the actual key size; a 32-byte key matches the
            // 256 bits set above.
            encrypt.Key = System.Text.Encoding.UTF8.GetBytes(key);
            encrypt.IV = new byte[16];
            var encryptor = encrypt.CreateEncryptor(encrypt.Key, encrypt.IV);
            byte[] encrypted = null;
            using (var msEncrypt = new MemoryStream())
            {
                // Disposing the CryptoStream before ToArray flushes the last padded block into the
                // memory stream; reading earlier would miss that block.
                using (var csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
                {
                    var toEncrypt = Encoding.UTF8.GetBytes(Input);
                    csEncrypt.Write(toEncrypt, 0, toEncrypt.Length);
                }
                encrypted = msEncrypt.ToArray();
            }
            var result = Convert.ToBase64String(encrypted);
            return result;
        }

		public string AES_decrypt(string Input, string key)
		{
            var decrypt = new RijndaelManaged();
            decrypt.KeySize = 256;
            decrypt.BlockSize = 128;
            decrypt.Mode = CipherMode.CBC;
            decrypt.Padding = PaddingMode.PKCS7;
            decrypt.Key = System.Text.Encoding.UTF8.GetBytes(key);
            decrypt.IV = new byte[16];
            var decryptor = decrypt.CreateDecryptor();
            byte[] decrypted = null;
            using (var msDecrypt = new MemoryStream())
            {
                using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Write))
                {
                    // Input must be valid Base64, or FromBase64String throws before any decryption
                    // happens.
                    var toDecrypted = Convert.FromBase64String(Input);
                    csDecrypt.Write(toDecrypted, 0, toDecrypted.Length);
                }
                // The CryptoStream is disposed first, so the padding is checked and removed before
                // the plaintext bytes are read as UTF-8.
                decrypted = msDecrypt.ToArray();
            }
            var result = Encoding.UTF8.GetString(decrypted);
            return result;
		}
	}
}
