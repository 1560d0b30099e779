using System;
using UnityEngine;

namespace Telrolin.General.Utils
{
    public static class Random
    {
        private static System.Random random = new System.Random((int)DateTime.Now.Ticks);

        /// <summary>
        /// Generates a random string of lowercase letters of the given length.
        /// </summary>
        public static string GenerateKey(int length = 64)
        {
            string key = "";

            // A zero or negative length returns an empty key.
            for (int i = 0; i < length; i++)
            {
                // Next's upper bound is exclusive, so 'z' + 1 lets 'z' be drawn.
                key += ((char)random.Next('a', 'z' + 1)).ToString();
            }

            return key;
        }
    }
}
