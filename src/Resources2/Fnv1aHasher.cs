/*
 * Computes a 32-bit FNV-1a hash over a string's UTF-16 code units; null hashes to 0.
 */
using System.Resources;

namespace Resources2
{
    internal sealed class Fnv1aHasher
    {
        internal static uint ComputeHash(string s)
        {
            uint hash = 0;
            if (s != null)
            {
                hash = 2166136261u;
                for (int i = 0; i < s.Length; i++)
                {
                    // XOR each code unit in, then multiply by the FNV prime.
                    hash = ((uint)s[i] ^ hash) * 16777619;
                }
            }
            return hash;
        }
    }
}
