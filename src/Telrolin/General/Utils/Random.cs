using System.Security.Cryptography;

namespace Telrolin.General.Utils
{
    public static class Random
    {
        /// <summary>
        /// Generates a random string of lowercase letters of the given length.
        /// </summary>
        public static string GenerateKey(int length = 64)
        {
            string key = "";

            // A zero or negative length returns an empty key.
            for (int i = 0; i < length; i++)
            {
                // Drawn from the cryptographic generator, so a key can't be guessed from the time
                // it was made. The upper bound is exclusive, so 'z' + 1 lets 'z' be drawn.
                key += (char)RandomNumberGenerator.GetInt32('a', 'z' + 1);
            }

            return key;
        }
    }
}
