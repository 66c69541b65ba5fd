/*
 * Computes the SHA-256 digest of a string and returns it as lowercase hexadecimal text.
 */
using System.Security.Cryptography;

namespace BotTrader.Shared
{
    public class HashGenerator
    {
        public static string GetSha256(string input)
        {
            using (SHA256 sha256Hash = SHA256.Create())
            {
                
                byte[] bytes = sha256Hash.ComputeHash(System.Text.Encoding.UTF8.GetBytes(input));

                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                // Each of the 32 digest bytes becomes two hex digits (for example, 10 becomes
                // "0a"), so the result is 64 characters long.
                for (int i = 0; i < bytes.Length; i++)
                    builder.Append(bytes[i].ToString("x2"));
                return builder.ToString(); 
            }
        }
    }
}
