/*
 * Computes an MD5 digest of a string's UTF-8 bytes and returns it as lowercase hexadecimal text.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

namespace MinoDex.Fish4
{
    public class MD5Encryp : MonoBehaviour
    {

        public static string Md5Sum(string strToEncrypt)
        {
            System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
            byte[] bytes = ue.GetBytes(strToEncrypt);
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();

            byte[] hashBytes = md5.ComputeHash(bytes);

            string hashString = string.Empty;

            for (int i = 0; i < hashBytes.Length; i++)
            {
                // Each byte becomes base-16 text padded to two digits, so 10 gives "0a" and 255
                // gives "ff", and 16 bytes make 32 characters.
                hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
            }
            return hashString.PadLeft(32, '0');
        }

    }
}
