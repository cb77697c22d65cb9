/*
 * Encrypts and decrypts UTF-8 text with Triple DES under a fixed built-in key, using Base64 as the
 * transport form. Decrypt reverses Encrypt only when both calls pass the same useHashing value,
 * since that flag selects which key bytes are used.
 */
using System;
using System.Security.Cryptography; 
using System.Text; 


namespace OzCommon
{
    static public class OzCypher
    {

        public static string Encrypt(string toEncrypt, bool useHashing)
        {
            byte[] keyArray;
            byte[] toEncryptArray = UTF8Encoding.UTF8.GetBytes(toEncrypt);

            // MD5 yields 16 bytes, which Triple DES accepts as a key; the unhashed branch passes
            // the raw UTF-8 bytes, so the Key setter throws unless they number 16 or 24.
            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes("<encryption-key>"));
                hashmd5.Clear();
            }
            else
            {
                keyArray = UTF8Encoding.UTF8.GetBytes("<encryption-key>");
            }

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            // PKCS7 pads to 8-byte blocks, so a 5-byte input becomes 8 cipher bytes, which is 12
            // Base64 characters.
            byte[] resultArray = tdes.CreateEncryptor().TransformFinalBlock(toEncryptArray, 0, toEncryptArray.Length);
            tdes.Clear();
            return Convert.ToBase64String(resultArray, 0, resultArray.Length);
        }

        public static string Decrypt(string cipherString, bool useHashing)
        {
            byte[] keyArray;
            // Input that is not valid Base64 throws here; a mismatched useHashing value or altered
            // data usually fails at the padding check below.
            byte[] toDecryptArray = Convert.FromBase64String(cipherString);

            if (useHashing)
            {
                MD5CryptoServiceProvider hashmd5 = new MD5CryptoServiceProvider();
                keyArray = hashmd5.ComputeHash(UTF8Encoding.UTF8.GetBytes("<encryption-key>"));
                hashmd5.Clear();
            }
            else
            {
                keyArray = UTF8Encoding.UTF8.GetBytes("<encryption-key>");
            }

            TripleDESCryptoServiceProvider tdes = new TripleDESCryptoServiceProvider();
            tdes.Key = keyArray;
            tdes.Mode = CipherMode.ECB;
            tdes.Padding = PaddingMode.PKCS7;

            byte[] resultArray = tdes.CreateDecryptor().TransformFinalBlock(toDecryptArray, 0, toDecryptArray.Length);
            tdes.Clear();
            return UTF8Encoding.UTF8.GetString(resultArray);
        } 
    }
}
