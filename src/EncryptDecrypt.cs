using System;
using System.Security.Cryptography;
using System.Text;

namespace CommonClass
{
    public static class EncryptDecrypt
    {
        /// <summary>
        /// Reads a connection string stored in XML_Providers.xml: Base64 text of TripleDES in ECB
        /// mode with PKCS7 padding, keyed with the MD5 hash of the key text's UTF-8 bytes.
        /// </summary>
        public static string Decrypt(string StrCipherText, string StrKey)
        {
            byte[] ObjLocBytCipher = Convert.FromBase64String(StrCipherText);

            using (MD5CryptoServiceProvider ObjLocMd5 = new MD5CryptoServiceProvider())
            {
                using (TripleDESCryptoServiceProvider ObjLocTripleDes = new TripleDESCryptoServiceProvider())
                {
                    ObjLocTripleDes.Key = ObjLocMd5.ComputeHash(Encoding.UTF8.GetBytes(StrKey));
                    ObjLocTripleDes.Mode = CipherMode.ECB;
                    ObjLocTripleDes.Padding = PaddingMode.PKCS7;

                    byte[] ObjLocBytPlain = ObjLocTripleDes.CreateDecryptor().TransformFinalBlock(ObjLocBytCipher, 0, ObjLocBytCipher.Length);
                    return Encoding.UTF8.GetString(ObjLocBytPlain);
                }
            }
        }
    }
}
