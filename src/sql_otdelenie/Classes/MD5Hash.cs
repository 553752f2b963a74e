/*
 * Hashes a string's UTF-8 bytes with MD5 and returns the digest as Base64 text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace sql_otdelenie.Classes
{
    public class MD5Hash
    {

        // Метод, ответственный за хэширование строки.
        public string GetHash(string input)
        {
            MD5 md5 = MD5.Create();
            byte[] byteHash = md5.ComputeHash(Encoding.UTF8.GetBytes(input));
            // The 16-byte digest always encodes to 24 Base64 characters ending in "==".
            return Convert.ToBase64String(byteHash);
        }
    }
}
