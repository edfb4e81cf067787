using System;
using System.Security.Cryptography;
using System.Text;

namespace GalsaRel.Utils.Security
{
    public class Crypto
    {
        //one-way and deterministic, so the server can compare what it stores with what is sent
        public static string EncryptPassword(string password)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? "")));
            }
        }
    }
}
