/*
 * Encrypts and decrypts strings with AES under a key derived from FingerPrint, so text encrypted
 * here decrypts only where the machine name, user name, OS version and processor count are the
 * same. MakeEncrypted writes a fresh IV ahead of the cipher text and MakeDecrypted splits it off
 * again.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace WpfApp1.MyClasses
{
    public class SecureEncrypt
    {
        private readonly byte[] key;

        public SecureEncrypt()
        {
            using (SHA256 sha = SHA256.Create())
            {
                // SHA-256 gives 32 bytes, so AES runs with a 256-bit key.
                key = sha.ComputeHash(Encoding.UTF8.GetBytes(FingerPrint.Value()));
            }
        }

        // AES with a new IV each time; the IV stands before the cipher text, all in Base64.
        public String MakeEncrypted(String plainText)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                aes.GenerateIV();

                using (MemoryStream output = new MemoryStream())
                {
                    output.Write(aes.IV, 0, aes.IV.Length);
                    using (CryptoStream crypto = new CryptoStream(output, aes.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        byte[] plain = Encoding.UTF8.GetBytes(plainText);
                        crypto.Write(plain, 0, plain.Length);
                    }
                    // This is read only after the CryptoStream is disposed, so the final padded
                    // block is included. For example, 30 bytes of text pad to 32, and with the
                    // 16-byte IV that gives 48 bytes, or 64 Base64 characters.
                    return Convert.ToBase64String(output.ToArray());
                }
            }
        }

        public String MakeDecrypted(String encryptedText)
        {
            byte[] data = Convert.FromBase64String(encryptedText);

            using (Aes aes = Aes.Create())
            {
                aes.Key = key;
                byte[] iv = new byte[aes.BlockSize / 8];
                Array.Copy(data, iv, iv.Length);
                aes.IV = iv;

                using (MemoryStream input = new MemoryStream(data, iv.Length, data.Length - iv.Length))
                using (CryptoStream crypto = new CryptoStream(input, aes.CreateDecryptor(), CryptoStreamMode.Read))
                using (StreamReader reader = new StreamReader(crypto, Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
