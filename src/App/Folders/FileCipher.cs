/*
 * Encrypts and decrypts whole files with a password: both directions call DeriveKey with the
 * password and a per-file salt to get the AES key and a check value. DecryptFile reads the header
 * back in the same order and sizes that EncryptFile wrote it, as set by the three constants. The
 * stored check value is compared before any output file is created. If copying fails, both
 * directions remove the partly written output through DeletePartial. ReadExactly reports a header
 * that is too short as a file that is not encrypted.
 */
using System.IO;
using System.Security.Cryptography;

namespace App.Folders
{
    /// <summary>
    /// Encrypts a file with 256-bit AES. The key is derived from the key string with a random salt;
    /// fileOut starts with the salt, the IV and a check value of the derived key, then the cipher text.
    /// An existing fileOut is never overwritten: the call throws IOException instead.
    /// </summary>
    internal sealed class FileCipher
    {
        private const int SaltSize = 16;

        private const int IvSize = 16;

        /// <summary>
        /// The header is SaltSize + IvSize + CheckSize = 64 bytes, and the cipher text follows it.
        /// </summary>
        private const int CheckSize = 32;

        /// <summary>
        /// The private constructor leaves the class usable only through its static methods.
        /// </summary>
        private FileCipher()
        {
        }

        internal static void EncryptFile(string key, string fileIn, string fileOut)
        {
            byte[] salt = new byte[SaltSize];
            byte[] iv = new byte[IvSize];
            // A fresh salt and IV on every call mean that encrypting the same file twice with the
            // same key gives different output.
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(salt);
                rng.GetBytes(iv);
            }
            byte[] aesKey;
            byte[] check;
            FileCipher.DeriveKey(key, salt, out aesKey, out check);
            // These settings must match those in DecryptFile. With PKCS7 the cipher text is padded
            // to a multiple of 16 bytes: a 100-byte file gives 112 bytes, and a 32-byte file gives
            // 48, so the output is 176 or 112 bytes.
            using (RijndaelManaged rijndaelManaged = new RijndaelManaged { KeySize = 256, BlockSize = 128, Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
            using (FileStream input = new FileStream(fileIn, FileMode.Open, FileAccess.Read))
            using (FileStream output = new FileStream(fileOut, FileMode.CreateNew, FileAccess.Write))
            {
                // The try starts only after fileOut was created, so when CreateNew fails because
                // the file exists, that file is never deleted.
                try
                {
                    output.Write(salt, 0, salt.Length);
                    output.Write(iv, 0, iv.Length);
                    output.Write(check, 0, check.Length);
                    // The last padded block is written when cryptoStream is disposed, so the
                    // disposal must stay inside the try for its failures to be cleaned up.
                    using (CryptoStream cryptoStream = new CryptoStream(output, rijndaelManaged.CreateEncryptor(aesKey, iv), CryptoStreamMode.Write))
                    {
                        input.CopyTo(cryptoStream);
                    }
                }
                catch
                {
                    // DeletePartial disposes output before deleting, so the file's handle is
                    // released first.
                    FileCipher.DeletePartial(output, fileOut);
                    throw;
                }
            }
        }

        /// <summary>
        /// Throws CryptographicException for a wrong key before fileOut is created.
        /// </summary>
        internal static void DecryptFile(string key, string fileIn, string fileOut)
        {
            using (FileStream input = new FileStream(fileIn, FileMode.Open, FileAccess.Read))
            {
                // The reads must follow the write order in EncryptFile: salt, then IV, then check
                // value.
                byte[] salt = FileCipher.ReadExactly(input, SaltSize);
                byte[] iv = FileCipher.ReadExactly(input, IvSize);
                byte[] stored = FileCipher.ReadExactly(input, CheckSize);
                byte[] aesKey;
                byte[] check;
                FileCipher.DeriveKey(key, salt, out aesKey, out check);
                // All 32 bytes are compared, and any difference throws before the output file is
                // opened.
                for (int i = 0; i < CheckSize; i++)
                {
                    if (stored[i] != check[i])
                    {
                        throw new CryptographicException("Wrong key.");
                    }
                }
                // The input stream now stands at byte 64, so the decryptor reads only cipher text.
                using (RijndaelManaged rijndaelManaged = new RijndaelManaged { KeySize = 256, BlockSize = 128, Mode = CipherMode.CBC, Padding = PaddingMode.PKCS7 })
                using (CryptoStream cryptoStream = new CryptoStream(input, rijndaelManaged.CreateDecryptor(aesKey, iv), CryptoStreamMode.Read))
                using (FileStream output = new FileStream(fileOut, FileMode.CreateNew, FileAccess.Write))
                {
                    try
                    {
                        // Damaged cipher text or bad padding surfaces here, after fileOut exists,
                        // and the catch removes the partial output.
                        cryptoStream.CopyTo(output);
                    }
                    catch
                    {
                        FileCipher.DeletePartial(output, fileOut);
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// The same key and salt always yield the same bytes, which DecryptFile relies on. The
        /// first 32 bytes of the 1000-iteration stream become the AES key and the next 32 the check
        /// value. Swapping the two GetBytes calls would make files written earlier unreadable.
        /// </summary>
        private static void DeriveKey(string key, byte[] salt, out byte[] aesKey, out byte[] check)
        {
            using (Rfc2898DeriveBytes rfc2898DeriveBytes = new Rfc2898DeriveBytes(key, salt, 1000))
            {
                aesKey = rfc2898DeriveBytes.GetBytes(32);
                check = rfc2898DeriveBytes.GetBytes(CheckSize);
            }
        }

        /// <summary>
        /// A write that failed part way leaves no partial fileOut behind.
        /// </summary>
        private static void DeletePartial(FileStream output, string fileOut)
        {
            try
            {
                // The finally still attempts the delete if disposing throws, for example on a
                // failed flush.
                output.Dispose();
            }
            finally
            {
                File.Delete(fileOut);
            }
        }

        /// <summary>
        /// Stream.Read may return fewer bytes than asked, so the loop repeats. For a 40-byte file,
        /// salt and IV read 32 bytes, then the check read gets 8 bytes and then 0, which throws.
        /// </summary>
        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] buffer = new byte[count];
            int offset = 0;
            while (offset < count)
            {
                int read = stream.Read(buffer, offset, count - offset);
                if (read == 0)
                {
                    throw new CryptographicException("The file is not encrypted.");
                }
                offset += read;
            }
            return buffer;
        }
    }
}
