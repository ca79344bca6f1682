/*
 * Encrypts and decrypts password strings with AES in CBC mode and PKCS7 padding, all through
 * Crypt. Plaintext is UTF-8 and ciphertext is Base64. DecryptByAES uses a fixed key and IV for
 * text sent by the browser. The PW pair instead hashes the caller's key and iv strings, so
 * decrypting needs the same two strings that were used to encrypt.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DeviceControl.Common
{
    /// <summary>
    /// パスワード暗号化ユーティリティ（AES-CBC、Base64）
    /// </summary>
    static class SecurityUtil
    {
        // ブラウザが送るパスワードの鍵とIV（AES-128-CBC、README参照）
        private static readonly byte[] CLIENT_KEY = Encoding.ASCII.GetBytes("DeviceControlKey");
        /// <summary>
        /// Each is 16 ASCII bytes, which is the size AES requires for an IV.
        /// </summary>
        private static readonly byte[] CLIENT_IV = Encoding.ASCII.GetBytes("DeviceControl-IV");

        /// <summary>
        /// ブラウザから受け取った暗号文を復号する
        /// </summary>
        public static string DecryptByAES(string text)
        {
            return Crypt(text, CLIENT_KEY, CLIENT_IV, false);
        }

        /// <summary>
        /// 保存用に暗号化する（鍵: keyのSHA-256、IV: ivのMD5）
        /// </summary>
        public static string PWEncryptByAES(string text, string key, string iv)
        {
            return Crypt(text, DeriveKey(key), DeriveIV(iv), true);
        }

        /// <summary>
        /// PWEncryptByAESで暗号化した文字列を復号する
        /// </summary>
        public static string PWDecryptByAES(string text, string key, string iv)
        {
            return Crypt(text, DeriveKey(key), DeriveIV(iv), false);
        }

        private static byte[] DeriveKey(string key)
        {
            using (SHA256 sha = SHA256.Create())
            {
                // SHA-256 yields 32 bytes, so stored passwords use a 256-bit AES key.
                return sha.ComputeHash(Encoding.UTF8.GetBytes(key));
            }
        }

        private static byte[] DeriveIV(string iv)
        {
            using (MD5 md5 = MD5.Create())
            {
                // MD5 yields 16 bytes, exactly the AES block size an IV must have.
                return md5.ComputeHash(Encoding.UTF8.GetBytes(iv));
            }
        }

        private static string Crypt(string text, byte[] key, byte[] iv, bool encrypt)
        {
            // Null or empty input maps to an empty string in both directions instead of reaching
            // the cipher.
            if (String.IsNullOrEmpty(text))
            {
                return "";
            }

            using (Aes aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.PKCS7;
                ICryptoTransform transform = encrypt ? aes.CreateEncryptor(key, iv) : aes.CreateDecryptor(key, iv);
                // When decrypting, the input must be valid Base64, or FromBase64String throws a
                // FormatException.
                byte[] input = encrypt ? Encoding.UTF8.GetBytes(text) : Convert.FromBase64String(text);
                byte[] output = transform.TransformFinalBlock(input, 0, input.Length);
                return encrypt ? Convert.ToBase64String(output) : Encoding.UTF8.GetString(output);
            }
        }
    }
}
