/*
 * Static helpers behind folder locking, grouped around the file system, the registry and stored
 * data. Hiding and locking work as mirrored recursive passes: file attributes are set to hidden or
 * reset to Normal, and on NTFS an Everyone deny rule is added to or removed from every folder, so
 * the rule added and the rule removed must keep the same rights. File encryption goes through
 * FileCipher and deletes the source only after a copy exists. Other members write Explorer and
 * shell registry settings, write Desktop.ini icons, and query the update service. Settings and the
 * folder list are saved and loaded with BinaryFormatter through TypeNameBinder.
 */
using Microsoft.Win32;
using ns2;
using Launcher;
using SecureFolder;
using SecureFolder.CaltaLixServer;
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace App.Folders
{
    internal sealed class FolderUtils
    {
        /// <summary>
        /// Private, so the class is used only through its static members.
        /// </summary>
        private FolderUtils()
        {
        }

        /// <summary>
        /// Appends the fixed suffix "ebin", hashes the bytes from Encoding.Default, and returns 128
        /// lowercase hex characters, two for each of the 64 hash bytes. Encoding.Default is the
        /// machine's ANSI code page, so a password with non-ASCII characters can hash differently
        /// on a machine with another code page.
        /// </summary>
        internal static string HashPassword(string password)
        {
            SHA512Managed sha512Managed = new SHA512Managed();
            StringBuilder stringBuilder = new StringBuilder();
            byte[] hash = sha512Managed.ComputeHash(Encoding.Default.GetBytes(password + "ebin"));
            for (int i = 0; i < hash.Length; i++)
            {
                // "x2" pads each byte to two digits, for example 10 becomes "0a", which keeps the
                // length fixed.
                stringBuilder.Append(hash[i].ToString("x2"));
            }
            sha512Managed.Clear();
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Silent check: any exception, from the network or from parsing the reply, is swallowed
        /// and nothing is shown. A newer version gets a Yes/No prompt, and Yes opens a page chosen
        /// by activation state.
        /// </summary>
        internal static void CheckForUpdates()
        {
            try
            {
                CaltaLixServices caltaLixServices = new CaltaLixServices();
                ProductDetails productDetails = caltaLixServices.UpdateCheck(1);
                // Stores only the day of the month (1 to 31), not month or year. It is written
                // only after UpdateCheck returns, so a failed request leaves the previous value.
                Program.RegKey.SetValue("LastUpdateCheck", DateTime.Today.Day.ToString(), RegistryValueKind.String);
                // Version compares component by component, so "1.10.0" is newer than "1.9.0". A
                // string Version cannot parse throws into the empty catch. Each '#' in Notes
                // becomes a line break.
                if (new Version(productDetails.VersionString) > new Version(Application.ProductVersion) && MessageBox.Show("New version of Secure Folder " + productDetails.VersionString + " is available. \n\nVersion " + productDetails.VersionString + " (" + productDetails.ReleaseDate + ")\nSize: " + productDetails.Size + "KB.\n\nWhats new in this version?\n" + productDetails.Notes.Replace("#", Environment.NewLine) + " \n\nClick \"Yes\" to download latest version(" + productDetails.VersionString + ").", Application.ProductName + " Update", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Activated copies open the direct setup download, and other copies open the
                    // product page.
                    if (Program.IsActivated)
                    {
                        Process.Start("https://downloads.example/thankyou/setup.zip");
                    }
                    else
                    {
                        Process.Start("http://www.vendor.example/securefolder.aspx");
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same check as CheckForUpdates, but every outcome gets a message, including the
        /// up-to-date case. This one never writes LastUpdateCheck.
        /// </summary>
        internal static void CheckForUpdatesVerbose()
        {
            try
            {
                CaltaLixServices caltaLixServices = new CaltaLixServices();
                ProductDetails productDetails = caltaLixServices.UpdateCheck(1);
                if (new Version(productDetails.VersionString) > new Version(Application.ProductVersion))
                {
                    if (MessageBox.Show("New version of Secure Folder " + productDetails.VersionString + " is available. \n\nVersion " + productDetails.VersionString + " (" + productDetails.ReleaseDate + ")\nSize: " + productDetails.Size + ".\n\nWhats new in this version?\n" + productDetails.Notes.Replace("#", Environment.NewLine) + " \n\nClick \"Yes\" to download latest version(" + productDetails.VersionString + ").", Application.ProductName + " Update", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        if (Program.IsActivated)
                        {
                            Process.Start("https://downloads.example/thankyou/setup.zip");
                        }
                        else
                        {
                            Process.Start("http://www.vendor.example/securefolder.aspx");
                        }
                    }
                }
                else
                {
                    MessageBox.Show("You are using Secure Folder version " + Application.ProductVersion + ", this is the latest version!", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            catch
            {
                // Every exception from the try block lands here, not only network failures, so an
                // unparsable version string also shows this text.
                MessageBox.Show("Please make sure you're connected to the Internet and try again.\n\n# Restart any router, modem, or other network devices you may be using.\n# Add Secure Folder as a permitted program in your firewall's or antivirus software's settings.\n# If it is already permitted, try deleting it from the list of permitted programs and adding it again.", "Server Connection Failed!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        /// <summary>
        /// Covers only files directly in the folder. Each one ends with exactly ReadOnly, Hidden
        /// and System, because SetAttributes replaces the whole set. Each file has its own try, so
        /// one failure does not stop the rest.
        /// </summary>
        private static void HideFiles(string Folder)
        {
            string[] files = Directory.GetFiles(Folder, "*.*", SearchOption.TopDirectoryOnly);
            foreach (string path in files)
            {
                try
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                    File.SetAttributes(path, FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Depth first: the folder is cleared, its files hidden, each subfolder handled the same
        /// way, and the folder itself marked last. One try covers all of it, so an error such as a
        /// denied listing skips the remaining subfolders and leaves this folder unmarked, without
        /// telling the caller.
        /// </summary>
        internal static void HideFolderTree(string Folder)
        {
            try
            {
                File.SetAttributes(Folder, FileAttributes.Normal);
                FolderUtils.HideFiles(Folder);
                string[] directories = Directory.GetDirectories(Folder);
                foreach (string directory in directories)
                {
                    FolderUtils.HideFolderTree(directory);
                }
                // Folders get Hidden and System but not ReadOnly, unlike their files.
                File.SetAttributes(Folder, FileAttributes.Hidden | FileAttributes.System);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Resets each top-level file to Normal, which removes Hidden, System, ReadOnly and any
        /// other attribute it carried before.
        /// </summary>
        private static void ShowFiles(string Folder)
        {
            string[] files = Directory.GetFiles(Folder, "*.*", SearchOption.TopDirectoryOnly);
            foreach (string path in files)
            {
                try
                {
                    File.SetAttributes(path, FileAttributes.Normal);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Reverse of HideFolderTree, but every item ends as Normal rather than with the attributes
        /// it had before hiding. An error stops that branch silently.
        /// </summary>
        internal static void UnlockFolderTree(string Folder)
        {
            try
            {
                File.SetAttributes(Folder, FileAttributes.Normal);
                FolderUtils.ShowFiles(Folder);
                string[] directories = Directory.GetDirectories(Folder);
                foreach (string directory in directories)
                {
                    FolderUtils.UnlockFolderTree(directory);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Post-order: subfolders are handled before this folder. On a folder, ReadData is the
        /// right to list its contents, so once this folder holds the deny rule its subfolders could
        /// no longer be listed. The two separate try blocks let the folder get its rule even when
        /// listing fails.
        /// </summary>
        private static void DenyAccessTree(string dir)
        {
            try
            {
                string[] directories = Directory.GetDirectories(dir);
                foreach (string directory in directories)
                {
                    FolderUtils.DenyAccessTree(directory);
                }
            }
            catch
            {
            }
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(dir);
                DirectorySecurity accessControl = directoryInfo.GetAccessControl();
                // Denies Everyone the rights to list contents, delete children and delete the
                // folder. RemoveDenyRule uses the same three flags; changing one list without the
                // other leaves denied rights in place.
                accessControl.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.ReadData | FileSystemRights.DeleteSubdirectoriesAndFiles | FileSystemRights.Delete, AccessControlType.Deny));
                directoryInfo.SetAccessControl(accessControl);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only NTFS drives get the deny rules; on other formats such as FAT32 nothing happens and
        /// no error is raised. DriveFormat throws to the caller when the drive is not ready.
        /// </summary>
        internal static void LockFolder(string folderName)
        {
            DriveInfo driveInfo = new DriveInfo(Directory.GetDirectoryRoot(folderName));
            if (driveInfo.DriveFormat == "NTFS")
            {
                FolderUtils.DenyAccessTree(folderName);
            }
        }

        /// <summary>
        /// Removes the Everyone deny entry with the same rights as DenyAccessTree adds. Errors are
        /// ignored, so the folder may stay denied without notice.
        /// </summary>
        private static void RemoveDenyRule(string DirectoryToUnlock)
        {
            try
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(DirectoryToUnlock);
                DirectorySecurity accessControl = directoryInfo.GetAccessControl();
                accessControl.RemoveAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.ReadData | FileSystemRights.DeleteSubdirectoriesAndFiles | FileSystemRights.Delete, AccessControlType.Deny));
                directoryInfo.SetAccessControl(accessControl);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Pre-order, the opposite of DenyAccessTree: the rule must leave a folder before its
        /// subfolders can be listed.
        /// </summary>
        private static void AllowAccessTree(string dir)
        {
            FolderUtils.RemoveDenyRule(dir);
            try
            {
                string[] directories = Directory.GetDirectories(dir);
                foreach (string directory in directories)
                {
                    FolderUtils.AllowAccessTree(directory);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same NTFS test as LockFolder, so unlocking covers exactly the drives that locking does.
        /// </summary>
        internal static void UnlockFolder(string folderName)
        {
            DriveInfo driveInfo = new DriveInfo(Directory.GetDirectoryRoot(folderName));
            if (driveInfo.DriveFormat == "NTFS")
            {
                FolderUtils.AllowAccessTree(folderName);
            }
        }

        /// <summary>
        /// Files named desktop.ini and files with the .xxx extension (in any case) are skipped
        /// without error, which keeps the folder's icon settings and files already encrypted
        /// untouched.
        /// </summary>
        internal static void EncryptFile(string fileIn, string fileOut, string key)
        {
            if (string.Compare(Path.GetFileName(fileIn), "desktop.ini", true) != 0 && string.Compare(Path.GetExtension(fileIn), ".xxx", true) != 0)
            {
                // An error goes to the caller, which must not record the folder as encrypted while
                // this file stays plain.
                File.SetAttributes(fileIn, FileAttributes.Normal);
                FileCipher.EncryptFile(key, fileIn, fileOut);
                try
                {
                    File.Delete(fileIn);
                }
                catch
                {
                    // The plain file stays, so its encrypted copy goes and a later run writes it anew.
                    File.Delete(fileOut);
                    throw;
                }
            }
        }

        internal static void DecryptFile(string fileIn, string fileOut, string key)
        {
            // An error goes to the caller, which must not record the folder as decrypted while this
            // file stays encrypted.
            if (File.Exists(fileOut))
            {
                // Keeps an existing file by renaming the output: "report.txt" becomes "report-
                // Decrypted.txt", and "notes", which has an empty extension, becomes "notes-
                // Decrypted". The name is checked only once.
                string extension = Path.GetExtension(fileOut);
                fileOut = fileOut.Substring(0, fileOut.Length - extension.Length) + "- Decrypted" + extension;
            }
            FileCipher.DecryptFile(key, fileIn, fileOut);
            try
            {
                File.Delete(fileIn);
            }
            catch
            {
                // The encrypted file stays, so its decrypted copy goes and a later run writes it anew.
                File.Delete(fileOut);
                throw;
            }
        }

        /// <summary>
        /// True hides protected system files and hidden files in Explorer (ShowSuperHidden 0,
        /// Hidden 2) and deletes CheckedValue. False shows both (ShowSuperHidden 1, Hidden 1) and
        /// sets CheckedValue to 0.
        /// </summary>
        internal static void SetSuperHiddenVisibility(bool option)
        {
            try
            {
                if (option)
                {
                    Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced").SetValue("ShowSuperHidden", 0, RegistryValueKind.DWord);
                    // This write goes to HKLM. If that key cannot be opened for writing, the
                    // exception skips the Hidden value below, leaving only ShowSuperHidden
                    // changed.
                    Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced\\Folder\\SuperHidden").DeleteValue("CheckedValue", false);
                    Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced").SetValue("Hidden", 2, RegistryValueKind.DWord);
                }
                else
                {
                    Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced").SetValue("ShowSuperHidden", 1, RegistryValueKind.DWord);
                    Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced\\Folder\\SuperHidden").SetValue("CheckedValue", 0, RegistryValueKind.DWord);
                    Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Advanced").SetValue("Hidden", 1, RegistryValueKind.DWord);
                }
            }
            catch
            {
            }
        }

        internal static void SetSecurityTabVisibility(bool option)
        {
            try
            {
                // True writes 1, the policy value that removes the Security tab from Properties
                // for the current user; false writes 0 instead of deleting the value.
                Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer").SetValue("NoSecurityTab", option ? 1 : 0, RegistryValueKind.DWord);
            }
            catch
            {
            }
        }

        internal static bool IsValidEmail(string value)
        {
            Regex regex = new Regex("\\w+([-+.']\\w+)*@\\w+([-.]\\w+)*\\.\\w+([-.]\\w+)*");
            return regex.IsMatch(value);
        }

        /// <summary>
        /// True backs up any existing Desktop.ini, writes one that names the chosen icon, hides it
        /// and marks the folder System, which Explorer needs before it reads a folder's
        /// Desktop.ini. False deletes that file and restores the backup.
        /// </summary>
        internal static void SetFolderIcon(string folder, bool value)
        {
            string iniPath = Path.Combine(folder, "Desktop.ini");
            if (value)
            {
                try
                {
                    if (File.Exists(iniPath))
                    {
                        File.SetAttributes(iniPath, FileAttributes.Normal);
                        // If Desktop.ini.bak already exists, Move throws and the method returns
                        // without writing a new file.
                        File.Move(iniPath, Path.Combine(folder, "Desktop.ini.bak"));
                    }
                    FileStream fileStream = new FileStream(iniPath, FileMode.Create, FileAccess.Write);
                    StreamWriter streamWriter = new StreamWriter(fileStream);
                    streamWriter.WriteLine(";CaltaLix - Secure Folder");
                    streamWriter.WriteLine("[.ShellClassInfo]");
                    // The executable's own icon is the default. It applies to colour 1 and to any
                    // value outside 1 to 4, and colours 2 to 4 fall back to it when their .ico
                    // file is missing from the startup folder.
                    string iconPath = Application.ExecutablePath;
                    switch (Modes.FolderColor)
                    {
                    case 1:
                        iconPath = Application.ExecutablePath;
                        break;
                    case 2:
                        if (File.Exists(Path.Combine(Application.StartupPath, "blue.ico")))
                        {
                            iconPath = Path.Combine(Application.StartupPath, "blue.ico");
                        }
                        break;
                    case 3:
                        if (File.Exists(Path.Combine(Application.StartupPath, "green.ico")))
                        {
                            iconPath = Path.Combine(Application.StartupPath, "green.ico");
                        }
                        break;
                    case 4:
                        if (File.Exists(Path.Combine(Application.StartupPath, "gray.ico")))
                        {
                            iconPath = Path.Combine(Application.StartupPath, "gray.ico");
                        }
                        break;
                    }
                    streamWriter.WriteLine("IconFile=" + iconPath);
                    streamWriter.WriteLine("IconIndex=0");
                    streamWriter.Close();
                    fileStream.Close();
                    File.SetAttributes(iniPath, FileAttributes.ReadOnly | FileAttributes.Hidden | FileAttributes.System);
                    // SetAttributes replaces the folder's whole attribute set, so a Hidden flag
                    // set by HideFolderTree is dropped here.
                    File.SetAttributes(folder, FileAttributes.System);
                    return;
                }
                catch
                {
                    // Failures are silent, and steps already done, such as the backup rename, stay
                    // in place.
                    return;
                }
            }
            try
            {
                // If Desktop.ini exists but no backup does, the Move throws after the delete. The
                // folder is then left with no Desktop.ini and Normal attributes.
                if (File.Exists(iniPath))
                {
                    File.SetAttributes(iniPath, FileAttributes.Normal);
                    File.Delete(iniPath);
                    File.SetAttributes(folder, FileAttributes.Normal);
                    File.Move(Path.Combine(folder, "Desktop.ini.bak"), Path.Combine(folder, "Desktop.ini"));
                    // The restored file gets Hidden and System, not the attributes it had before
                    // the backup.
                    File.SetAttributes(Path.Combine(folder, "Desktop.ini"), FileAttributes.Hidden | FileAttributes.System);
                    File.SetAttributes(folder, FileAttributes.System);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// True maps .xxx to the XXXfile class, giving it a description and an icon; false deletes
        /// both keys. The icon is EncryptedFile.ico beside the executable if it exists, otherwise
        /// an index into wmploc.dll chosen by OS major version. On versions other than 5 and 6 no
        /// DefaultIcon is set.
        /// </summary>
        internal static void SetEncryptedFileAssociation(bool value)
        {
            if (value)
            {
                try
                {
                    Registry.ClassesRoot.CreateSubKey(".xxx").SetValue("", "XXXfile", RegistryValueKind.String);
                    Registry.ClassesRoot.CreateSubKey("XXXfile").SetValue("", "Encrypted by CaltaLix Secure Folder", RegistryValueKind.String);
                    if (File.Exists(Path.Combine(Application.StartupPath, "EncryptedFile.ico")))
                    {
                        Registry.ClassesRoot.CreateSubKey("XXXfile\\DefaultIcon").SetValue("", Path.Combine(Application.StartupPath, "EncryptedFile.ico"), RegistryValueKind.String);
                    }
                    else
                    {
                        string iconLibrary = Path.Combine(Environment.SystemDirectory, "wmploc.dll");
                        if (Environment.OSVersion.Version.Major == 5)
                        {
                            Registry.ClassesRoot.CreateSubKey("XXXfile\\DefaultIcon").SetValue("", iconLibrary + ",75", RegistryValueKind.String);
                        }
                        if (Environment.OSVersion.Version.Major == 6)
                        {
                            Registry.ClassesRoot.CreateSubKey("XXXfile\\DefaultIcon").SetValue("", iconLibrary + ",78", RegistryValueKind.String);
                            // The second write replaces the first, so version 6.1 keeps 78 while
                            // 6.2 and 6.3 end with 67.
                            if (Environment.OSVersion.Version.Minor >= 2)
                            {
                                Registry.ClassesRoot.CreateSubKey("XXXfile\\DefaultIcon").SetValue("", iconLibrary + ",67", RegistryValueKind.String);
                            }
                        }
                    }
                    return;
                }
                catch
                {
                    return;
                }
            }
            // Separate try blocks, so a failure on the first key still lets the second delete run.
            try
            {
                Registry.ClassesRoot.DeleteSubKeyTree(".xxx");
            }
            catch
            {
            }
            try
            {
                Registry.ClassesRoot.DeleteSubKeyTree("XXXfile");
            }
            catch
            {
            }
        }

        /// <summary>
        /// True adds a folder verb for the current user that runs the executable with the clicked
        /// folder as its one quoted argument ("%1"). This branch has no try, so registry errors
        /// reach the caller.
        /// </summary>
        internal static void SetFolderContextMenu(bool value)
        {
            if (value)
            {
                Registry.CurrentUser.CreateSubKey("SOFTWARE\\Classes\\Directory\\shell\\[Lock/Unlock] with Secure Folder\\command").SetValue("", Application.ExecutablePath + " \"%1\"", RegistryValueKind.String);
                Registry.CurrentUser.CreateSubKey("SOFTWARE\\Classes\\Directory\\shell\\[Lock/Unlock] with Secure Folder").SetValue("Icon", Application.ExecutablePath, RegistryValueKind.String);
                return;
            }
            try
            {
                // Registry key names ignore case, so "Shell" here matches the "shell" key created
                // above.
                Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE\\Classes\\Directory\\Shell\\[Lock/Unlock] with Secure Folder");
            }
            catch
            {
            }
            try
            {
                // A second attempt through the merged ClassesRoot view; an error there is ignored.
                Registry.ClassesRoot.DeleteSubKeyTree("Directory\\Shell\\[Lock/Unlock] with Secure Folder");
            }
            catch
            {
            }
        }

        /// <summary>
        /// UTF-8 text is encrypted with Rijndael in CBC mode with zero padding and returned as
        /// Base64. The 32-byte key comes from Rfc2898DeriveBytes over a fixed password and salt,
        /// and the IV is the salt's 16 bytes. Key and IV are fixed, so equal inputs give equal
        /// outputs. A 5-byte text fills one 16-byte block (24 Base64 characters); a 16-byte text
        /// gets no extra block.
        /// </summary>
        public static string EncryptText(string plainText)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(plainText);
            RijndaelManaged rijndaelManaged = new RijndaelManaged
            {
                Mode = CipherMode.CBC,
                Padding = PaddingMode.Zeros
            };
            ICryptoTransform encryptor = rijndaelManaged.CreateEncryptor(new Rfc2898DeriveBytes("", Encoding.ASCII.GetBytes("@1N5c8Dge5F6g7H8")).GetBytes(32), Encoding.ASCII.GetBytes("@1N5c8Dge5F6g7H8"));
            byte[] result;
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
                {
                    cryptoStream.Write(bytes, 0, bytes.Length);
                    cryptoStream.FlushFinalBlock();
                    // Read after FlushFinalBlock, which writes the last padded block; without it
                    // the array would lack that block.
                    result = memoryStream.ToArray();
                    cryptoStream.Close();
                }
                memoryStream.Close();
            }
            return Convert.ToBase64String(result);
        }

        /// <summary>
        /// Reverses EncryptText. Padding is None because the decryptor cannot strip zero padding,
        /// so trailing NUL characters are trimmed instead, and a plaintext that really ended in
        /// '\0' loses them. Bad Base64 throws FormatException to the caller.
        /// </summary>
        public static string DecryptText(string encryptedText)
        {
            byte[] array = Convert.FromBase64String(encryptedText);
            ICryptoTransform decryptor = new RijndaelManaged
            {
                Mode = CipherMode.CBC,
                Padding = PaddingMode.None
            }.CreateDecryptor(new Rfc2898DeriveBytes("", Encoding.ASCII.GetBytes("@1N5c8Dge5F6g7H8")).GetBytes(32), Encoding.ASCII.GetBytes("@1N5c8Dge5F6g7H8"));
            MemoryStream stream = new MemoryStream(array);
            CryptoStream cryptoStream = new CryptoStream(stream, decryptor, CryptoStreamMode.Read);
            // Sized to the ciphertext: with no padding removed, the plaintext is never longer.
            byte[] array2 = new byte[array.Length];
            int count = cryptoStream.Read(array2, 0, array2.Length);
            stream.Close();
            cryptoStream.Close();
            return Encoding.UTF8.GetString(array2, 0, count).TrimEnd("\0".ToCharArray());
        }

        /// <summary>
        /// File.Create truncates any existing settings file before writing. The binder only
        /// overrides BindToType, so it affects loading, not writing.
        /// </summary>
        internal static void SaveSettings()
        {
            Stream stream = File.Create(Program.SettingsFile);
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new TypeNameBinder();
            binaryFormatter.Serialize(stream, Program.ApplicationSettings);
            stream.Close();
        }

        /// <summary>
        /// A missing file throws to the caller. A root object that is not ProgramSettings throws
        /// InvalidCastException, leaving ApplicationSettings unchanged.
        /// </summary>
        internal static void LoadSettings()
        {
            using (Stream stream = File.OpenRead(Program.SettingsFile))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Binder = new TypeNameBinder();
                Program.ApplicationSettings = (ProgramSettings)binaryFormatter.Deserialize(stream);
            }
        }

        internal static void SaveFolderList()
        {
            // Replaces the whole stored list with the current Hashtable in memory.
            Stream stream = File.Create(Program.FolderListFile);
            BinaryFormatter binaryFormatter = new BinaryFormatter();
            binaryFormatter.Binder = new TypeNameBinder();
            binaryFormatter.Serialize(stream, Program.FolderList);
            stream.Close();
        }

        /// <summary>
        /// Replaces Program.FolderList with the stored Hashtable; errors propagate as in
        /// LoadSettings.
        /// </summary>
        internal static void LoadFolderList()
        {
            using (Stream stream = File.OpenRead(Program.FolderListFile))
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();
                binaryFormatter.Binder = new TypeNameBinder();
                Program.FolderList = (System.Collections.Hashtable)binaryFormatter.Deserialize(stream);
            }
        }
    }
}
