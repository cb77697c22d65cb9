/*
 * Encrypts a string with TripleDES in ECB mode and PKCS7 padding, returning Base64, and Decrypt
 * reverses it. Both methods derive the same key the same way, so a value decrypts only when
 * Decrypt gets the same useHashing flag that Encrypt used.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace FenreLin
{
    public static class OzCypher
    {
        public static string Encrypt( string toEncrypt, bool useHashing )
        {
            byte[] keyArray;
            byte[] toEncryptArray = Encoding.UTF8.GetBytes( toEncrypt );

            if ( useHashing )
            {
                // The MD5 digest is 16 bytes, which TripleDES takes as a two-part key.
                var hash = new MD5CryptoServiceProvider();
                keyArray = hash.ComputeHash( Encoding.UTF8.GetBytes( "CIPHER_KEY_PLACEHOLDER" ) );
                hash.Clear();
            }
            else
            {
                // TripleDES accepts only 16- or 24-byte keys, so setting Key throws unless these
                // UTF-8 bytes total one of those lengths.
                keyArray = Encoding.UTF8.GetBytes( "CIPHER_KEY_PLACEHOLDER".PadRight( 24 ) );
            }

            var settings = new TripleDESCryptoServiceProvider
                               {
                                   Key = keyArray,
                                   Mode = CipherMode.ECB,
                                   Padding = PaddingMode.PKCS7
                               };

            ICryptoTransform encryptor = settings.CreateEncryptor();

            // PKCS7 always adds padding up to a whole 8-byte block: a 5-byte input gives 8 bytes
            // (12 Base64 characters), and an 8-byte input gives 16 bytes.
            byte[] resultArray = encryptor.TransformFinalBlock(
                    toEncryptArray, 0, toEncryptArray.Length );

            settings.Clear();

            return Convert.ToBase64String( resultArray, 0, resultArray.Length );
        }

        public static string Decrypt( string cipherString, bool useHashing )
        {
            byte[] keyArray;
            // Throws FormatException if the input is not valid Base64.
            byte[] toDecryptArray = Convert.FromBase64String( cipherString );

            if ( useHashing )
            {
                var hash = new MD5CryptoServiceProvider();
                keyArray = hash.ComputeHash( Encoding.UTF8.GetBytes( "CIPHER_KEY_PLACEHOLDER" ) );
                hash.Clear();
            }
            else
            {
                keyArray = Encoding.UTF8.GetBytes( "CIPHER_KEY_PLACEHOLDER".PadRight( 24 ) );
            }

            var settings = new TripleDESCryptoServiceProvider
                               {
                                   Key = keyArray,
                                   Mode = CipherMode.ECB,
                                   Padding = PaddingMode.PKCS7
                               };

            ICryptoTransform decryptor = settings.CreateDecryptor();

            // A wrong key or useHashing flag usually fails the padding check here with a
            // CryptographicException.
            byte[] resultArray = decryptor.TransformFinalBlock(
                    toDecryptArray, 0, toDecryptArray.Length );

            settings.Clear();

            return Encoding.UTF8.GetString( resultArray );
        }
    }
}
