/*
 * Builds a pool of characters once from the chosen sets and draws each password character
 * uniformly from it. The draws use the cryptographic generator.
 */
using System.Security.Cryptography;
using System.Text;

namespace Assets.Scripts.Network
{
    /// <summary>
    /// Random password of the given length from the chosen character sets.
    /// </summary>
    public class PassGenerator
    {
        private readonly int _length;
        private readonly string _chars;

        public PassGenerator(int length, bool useLowercase, bool useUppercase, bool useDigits, bool useSpecial)
        {
            _length = length;
            // Example: lowercase and digits only gives a 36-character pool.
            _chars = (useLowercase ? "abcdefghijklmnopqrstuvwxyz" : "")
                     + (useUppercase ? "ABCDEFGHIJKLMNOPQRSTUVWXYZ" : "")
                     + (useDigits ? "0123456789" : "")
                     + (useSpecial ? "!@#$%^&*-_=+" : "");
        }

        /// <summary>
        /// With no sets chosen the pool is empty, and any length above zero makes GetInt32 throw; a
        /// length of zero returns "".
        /// </summary>
        public string GeneratePassword()
        {
            var sb = new StringBuilder(_length);
            for (int i = 0; i < _length; i++)
                sb.Append(_chars[RandomNumberGenerator.GetInt32(_chars.Length)]);
            return sb.ToString();
        }
    }
}
