/*
 * Runs the secure and unsecure jobs of the main window, the /AUTO start and the file cipher
 * against real folder trees. It checks file contents, the .xxx names and the Mode saved for each
 * folder. Modes are picked through the Dialogs scope, with ChooseMode(0) acting as a cancel, and
 * jobs run in the background, so tests call WaitForJob before asserting. Per the assertions, Mode
 * 0 reads "Unsecured", 3 reads "Locked, Hidden" and 4 reads "Encrypted".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using App.Folders;
using Launcher;
using Xunit;

namespace SecureFolder.Tests
{
	public class SecureJobTests
	{
		[Fact]
		public void EncryptThenInsecure_GivesBackEveryFileByteForByte()
		{
			Ui.Run(() =>
			{
				string folder = TestEnv.MakeFolderTree("private");
				Dictionary<string, byte[]> before = TestEnv.Snapshot(folder);
				// With the folder icon change off, the count below expects only .xxx files.
				Program.ApplicationSettings.ChageFolderIcon = false;
				ns2.SecureFolder form = TestEnv.OpenLoggedIn();
				form.AddFolder(folder);
				TestEnv.CheckAll(form);
				// A file in use stops the job with its error; the folder is not recorded as encrypted.
				using (new FileStream(Path.Combine(folder, "a.txt"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				using (Dialogs dialogs = new Dialogs().ChooseMode(4))
				{
					TestEnv.Click(form, "btnSecure");
					TestEnv.WaitForJob(form);
					// The error message can arrive after the job ends, hence the second wait.
					TestEnv.WaitFor(() => dialogs.Messages.Count > 0);
					Assert.Contains("a.txt", dialogs.AllMessages);
				}
				// Mode is read from memory here. After the successful run below it is read from
				// the reloaded list, which proves the save.
				Assert.Equal(0, ((SecuredFolder)Program.FolderList[folder]).Mode);
				Assert.False(File.Exists(Path.Combine(folder, "a.txt.xxx")));
				TestEnv.CheckAll(form);
				using (new Dialogs().ChooseMode(4))
				{
					TestEnv.Click(form, "btnSecure");
					TestEnv.WaitForJob(form);
				}
				string[] files = Directory.GetFiles(folder, "*", SearchOption.AllDirectories);
				// Every file is renamed to .xxx, and none still holds the text "plain text".
				Assert.Equal(3, files.Length);
				Assert.All(files, f => Assert.EndsWith(".xxx", f));
				Assert.All(files, f => Assert.DoesNotContain("plain text", Encoding.UTF8.GetString(File.ReadAllBytes(f))));
				FolderUtils.LoadFolderList();
				Assert.Equal(4, ((SecuredFolder)Program.FolderList[folder]).Mode);
				Assert.Equal("Encrypted", TestEnv.Field<ListView>(form, "FolderListView").Items[0].SubItems[1].Text);
				// A new file under the name of an encrypted one does not overwrite its encrypted copy.
				File.WriteAllText(Path.Combine(folder, "a.txt"), "a newer a");
				TestEnv.CheckAll(form);
				using (Dialogs dialogs = new Dialogs().ChooseMode(4))
				{
					TestEnv.Click(form, "btnSecure");
					TestEnv.WaitForJob(form);
					TestEnv.WaitFor(() => dialogs.Messages.Count > 0);
				}
				// The newer a.txt is removed so that unsecuring can bring back the original under
				// that name and the snapshot comparison holds.
				File.Delete(Path.Combine(folder, "a.txt"));

				TestEnv.CheckAll(form);
				TestEnv.Click(form, "btnInsecure");
				TestEnv.WaitForJob(form);
				Dictionary<string, byte[]> after = TestEnv.Snapshot(folder);
				// Names and bytes must match those from before the first secure attempt, so the
				// failed and repeated runs lost nothing.
				Assert.Equal(before.Keys.OrderBy(k => k), after.Keys.OrderBy(k => k));
				Assert.All(before, pair => Assert.Equal(pair.Value, after[pair.Key]));
				Assert.Equal(0, ((SecuredFolder)Program.FolderList[folder]).Mode);
			});
		}

		[Fact]
		public void LockAndHide_RecordsModeThreeAndCancelChangesNothing()
		{
			Ui.Run(() =>
			{
				string folder = TestEnv.MakeFolderTree("hidden");
				ns2.SecureFolder form = TestEnv.OpenLoggedIn();
				form.AddFolder(folder);
				TestEnv.CheckAll(form);
				using (new Dialogs().ChooseMode(0))
				{
					TestEnv.Click(form, "btnSecure");
				}
				// Cancelling must not start the background job at all, as well as leaving Mode at
				// 0.
				Assert.False(TestEnv.Field<System.ComponentModel.BackgroundWorker>(form, "decryptWorker").IsBusy);
				Assert.Equal(0, ((SecuredFolder)Program.FolderList[folder]).Mode);
				// The saved lock and hide, unchanged: the lock box is off here (not NTFS).
				using (new Dialogs().On("Modes", modes => TestEnv.Click(modes, "btnSecure")))
				{
					TestEnv.Click(form, "btnSecure");
					TestEnv.WaitForJob(form);
				}
				// Accepting the Modes dialog as it opens records Mode 2, not 3.
				Assert.Equal(2, ((SecuredFolder)Program.FolderList[folder]).Mode);
				TestEnv.CheckAll(form);
				using (new Dialogs().ChooseMode(3))
				{
					TestEnv.Click(form, "btnSecure");
					TestEnv.WaitForJob(form);
				}
				Assert.Equal(3, ((SecuredFolder)Program.FolderList[folder]).Mode);
				Assert.Equal("Locked, Hidden", TestEnv.Field<ListView>(form, "FolderListView").Items[0].SubItems[1].Text);
				// Locking and hiding writes Desktop.ini into the folder.
				Assert.True(File.Exists(Path.Combine(folder, "Desktop.ini")));
			});
		}

		[Fact]
		public void Stop_LeavesFoldersNotYetStartedAsTheyWere()
		{
			Ui.Run(() =>
			{
				List<string> folders = new List<string>();
				for (int i = 0; i < 4; i++)
				{
					string folder = TestEnv.MakeFolderTree("queued" + i);
					// Sixty extra files per folder make the job long enough for Stop to land
					// before the last folder starts.
					for (int j = 0; j < 60; j++)
					{
						File.WriteAllText(Path.Combine(folder, "file" + j + ".txt"), "data " + j);
					}
					folders.Add(folder);
					Program.FolderList.Add(folder, new SecuredFolder(folder));
				}
				ns2.SecureFolder form = TestEnv.OpenLoggedIn();
				TestEnv.CheckAll(form);
				using (new Dialogs().ChooseMode(4))
				{
					TestEnv.Click(form, "btnSecure");
				}
				// The shell's stop button stays hidden in the main window, so btnStop is the one
				// used.
				Assert.False(TestEnv.Field<Button>(form, "btnSHStop").Visible);
				TestEnv.Click(form, "btnStop");
				Assert.False(TestEnv.Field<Button>(form, "btnStop").Visible);
				TestEnv.WaitForJob(form);
				List<string> untouched = folders.Where(f => ((SecuredFolder)Program.FolderList[f]).Mode == 0).ToList();
				// At least one folder must be untouched, and any folder still at Mode 0 must hold
				// no .xxx file.
				Assert.NotEmpty(untouched);
				Assert.All(untouched, f => Assert.Empty(Directory.GetFiles(f, "*.xxx", SearchOption.AllDirectories)));
			});
		}

		[Fact]
		public void Auto_ResecuresListedFolderLeftUnsecured()
		{
			Ui.Run(() =>
			{
				string folder = TestEnv.MakeFolderTree("auto");
				string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				Directory.CreateDirectory(Path.Combine(appData, "CaltaLix", "SecureFolder"));
				Program.FolderListFile = Path.Combine(appData, "CaltaLix\\SecureFolder\\FolderList.bin");
				Program.FolderList.Add(folder, new SecuredFolder(folder));
				FolderUtils.SaveFolderList();
				// Started with /AUTO, the program must secure the saved, unsecured folder with
				// Mode 3.
				TestEnv.RunMain("/AUTO");
				FolderUtils.LoadFolderList();
				Assert.Equal(3, ((SecuredFolder)Program.FolderList[folder]).Mode);
			});
		}

		[Fact]
		public void FileCipher_WrongKeyLeavesEncryptedFileInPlace()
		{
			Ui.Run(() =>
			{
				string plain = Path.Combine(TestEnv.Work, "note.txt");
				File.WriteAllText(plain, "secret note");
				FolderUtils.EncryptFile(plain, plain + ".xxx", "right key");
				Assert.False(File.Exists(plain));
				// A wrong key throws CryptographicException from both FileCipher.DecryptFile and
				// FolderUtils.DecryptFile, whose arguments come in a different order. The .xxx
				// file is left in place and no plain file is created.
				Assert.Throws<CryptographicException>(() => FileCipher.DecryptFile("wrong key", plain + ".xxx", plain));
				Assert.Throws<CryptographicException>(() => FolderUtils.DecryptFile(plain + ".xxx", plain, "wrong key"));
				Assert.True(File.Exists(plain + ".xxx"));
				Assert.False(File.Exists(plain));
				FolderUtils.DecryptFile(plain + ".xxx", plain, "right key");
				Assert.Equal("secret note", File.ReadAllText(plain));
			});
		}
	}
}
