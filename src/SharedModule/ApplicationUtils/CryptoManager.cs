/*
 * Encrypts and decrypts text with a password. PBKDF2 turns the password and a fixed salt into a
 * 32-byte key and a 16-byte IV, and Rijndael with its default settings transforms the bytes.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace SharedModule.ApplicationUtils
{
    public static class CryptoManager
    {
        private static readonly byte[] SALT = Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");

        public static byte[] EncryptString(string text, string password)
        {
            byte[] clearBytes = Encoding.UTF8.GetBytes(text);

            var pdb = new Rfc2898DeriveBytes(password, SALT);
            // Successive GetBytes calls continue one output stream, so the key is the first 32
            // bytes and the IV the next 16, and decryption relies on the same order. The same
            // password therefore always gives the same key and IV.
            return Encrypt(clearBytes, pdb.GetBytes(32), pdb.GetBytes(16));
        }

        public static string DecryptString(byte[] cipherTextBytes, string Password)
        {
            var pdb = new Rfc2898DeriveBytes(Password, SALT);
            
            var decryptedData = Decrypt(cipherTextBytes, pdb.GetBytes(32), pdb.GetBytes(16));
            
            return Encoding.UTF8.GetString(decryptedData);
        }

        private static byte[] Encrypt(byte[] clearData, byte[] Key, byte[] IV)
        {
            using (var ms = new MemoryStream())
            {
                using (var alg = Rijndael.Create())
                {
                    alg.Key = Key;
                    alg.IV = IV;
                    using (var cs = new CryptoStream(ms, alg.CreateEncryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(clearData, 0, clearData.Length);
                        // FlushFinalBlock writes the padded last block; without it the ciphertext
                        // would be cut short.
                        cs.FlushFinalBlock();
                        cs.Close();
                        ms.Close();
                    }

                    // ToArray still returns the contents after the stream has been closed.
                    return ms.ToArray();
                }
            }
        }

        private static byte[] Decrypt(byte[] cipherData, byte[] Key, byte[] IV)
        {
            using (var ms = new MemoryStream())
            {
                using (var alg = Rijndael.Create())
                {
                    alg.Key = Key;
                    alg.IV = IV;
                    
                    using (var cs = new CryptoStream(ms, alg.CreateDecryptor(), CryptoStreamMode.Write))
                    {
                        cs.Write(cipherData, 0, cipherData.Length);
                        // Closing the CryptoStream finishes the last block and removes the
                        // padding. A wrong key usually makes this step throw.
                        cs.Close();
                        ms.Close();
                    }

                    return ms.ToArray();
                }
            }
        }
    }
}
