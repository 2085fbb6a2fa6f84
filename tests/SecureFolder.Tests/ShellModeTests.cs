/*
 * Covers the window opened for one folder, with Program.ShellDirectory set, and the uninstall
 * path, checking saved Mode, file bytes and registry keys. Shell argument 3 secures the folder and
 * 4 unsecures it after the password, closing the window when done. Argument 5 asks for the
 * password and then uninstalls.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Folders;
using Launcher;
using Microsoft.Win32;
using Xunit;

namespace SecureFolder.Tests
{
	public class ShellModeTests
	{
		/// <summary>
		/// The password "pw" and the folder are stored before construction, so the window starts
		/// for that folder. DoEvents then lets its pending messages run.
		/// </summary>
		private static ns2.SecureFolder OpenShell(int mode, string folder)
		{
			TestEnv.SetPassword("pw");
			Program.ShellDirectory = folder;
			ns2.SecureFolder form = new ns2.SecureFolder(mode);
			form.Show();
			Application.DoEvents();
			return form;
		}

		[Fact]
		public void FolderArgument_SecuresWithRightPasswordThenUnsecuresAndOpensExplorer()
		{
			Ui.Run(() =>
			{
				string folder = TestEnv.MakeFolderTree("shell");
				Dictionary<string, byte[]> before = TestEnv.Snapshot(folder);
				ns2.SecureFolder form = OpenShell(3, folder);
				TestEnv.Field<TextBox>(form, "txtShPass").Text = "wrong";
				using (Dialogs dialogs = new Dialogs())
				{
					TestEnv.Click(form, "btnSHOk");
					Assert.Contains("Incorrect password", dialogs.AllMessages);
				}
				// A wrong password must not touch the saved list.
				Assert.Empty(Program.FolderList);
				TestEnv.Field<TextBox>(form, "txtShPass").Text = "pw";
				using (new Dialogs().ChooseMode(4))
				{
					TestEnv.Click(form, "btnSHOk");
					// The window closes itself when the job ends, so its disposal marks
					// completion.
					TestEnv.WaitFor(() => form.IsDisposed);
				}
				FolderUtils.LoadFolderList();
				Assert.Equal(4, ((SecuredFolder)Program.FolderList[folder]).Mode);
				// Desktop.ini is allowed alongside the encrypted files.
				Assert.All(Directory.GetFiles(folder, "*", SearchOption.AllDirectories), f => Assert.True(f.EndsWith(".xxx") || f.EndsWith("Desktop.ini")));

				ns2.SecureFolder unsecure = OpenShell(4, folder);
				TestEnv.Field<TextBox>(unsecure, "txtShPass").Text = "pw";
				TestEnv.Click(unsecure, "btnSHOk");
				TestEnv.WaitFor(() => unsecure.IsDisposed);
				// Mode is read from memory here, since the earlier reload already proved the save.
				Assert.Equal(0, ((SecuredFolder)Program.FolderList[folder]).Mode);
				Dictionary<string, byte[]> after = TestEnv.Snapshot(folder);
				Assert.All(before, pair => Assert.Equal(pair.Value, after[pair.Key]));
				// After unsecuring, the folder is opened with "Explorer /e," and its path, which
				// the log from TestEnv.ReadStubLog must show.
				TestEnv.WaitFor(() => TestEnv.ReadStubLog().Contains("Explorer /e, " + folder));
			});
		}

		[Fact]
		public void FolderArgument_CancelInModesClosesWithNothingChanged()
		{
			Ui.Run(() =>
			{
				string folder = TestEnv.MakeFolderTree("cancelled");
				ns2.SecureFolder form = OpenShell(3, folder);
				TestEnv.Field<TextBox>(form, "txtShPass").Text = "pw";
				using (new Dialogs().ChooseMode(0))
				{
					TestEnv.Click(form, "btnSHOk");
				}
				// Cancelling closes the window at once, so no wait comes before this check.
				Assert.True(form.IsDisposed);
				Assert.Empty(Program.FolderList);
			});
		}

		[Fact]
		public void Uninstall_DecryptsListedFoldersAndRemovesRegistration()
		{
			Ui.Run(() =>
			{
				string folder = TestEnv.MakeFolderTree("uninstall");
				Dictionary<string, byte[]> before = TestEnv.Snapshot(folder);
				foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
				{
					// Files are keyed with the hash of "pw", the same password set below, so
					// uninstall can decrypt them.
					FolderUtils.EncryptFile(file, file + ".xxx", FolderUtils.HashPassword("pw"));
				}
				Program.FolderList.Add(folder, new SecuredFolder(folder, 4));
				FolderUtils.SetEncryptedFileAssociation(true);
				FolderUtils.SetFolderContextMenu(true);
				// The uninstall entry is created by hand so that its removal can be checked at the
				// end.
				Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\SecureFolder").SetValue("DisplayName", "Secure Folder");
				ns2.SecureFolder form = new ns2.SecureFolder(5);
				TestEnv.SetPassword("pw");
				form.Show();
				Application.DoEvents();
				TestEnv.Field<TextBox>(form, "txtPassword").Text = "pw";
				// A file in use stops the uninstall with its error: the folder and registration stay.
				using (new FileStream(Path.Combine(folder, "a.txt.xxx"), FileMode.Open, FileAccess.ReadWrite, FileShare.None))
				using (Dialogs dialogs = new Dialogs { Answer = DialogResult.Yes })
				{
					// Answer Yes confirms the uninstall question.
					TestEnv.Click(form, "btnLogin");
					TestEnv.WaitForJob(form);
					// Waits for more than one message before checking that the error names the
					// locked file.
					TestEnv.WaitFor(() => dialogs.Messages.Count > 1);
					Assert.Contains("a.txt.xxx", dialogs.AllMessages);
					Assert.DoesNotContain("uninstalled", dialogs.AllMessages);
				}
				Assert.False(form.IsDisposed);
				Assert.Equal(4, ((SecuredFolder)Program.FolderList[folder]).Mode);
				Assert.NotNull(Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\SecureFolder"));
				using (Dialogs dialogs = new Dialogs { Answer = DialogResult.Yes })
				{
					// Retrying through TSSUninstall, with the lock released, completes the
					// uninstall and closes the window.
					TestEnv.Click(form, "TSSUninstall");
					TestEnv.WaitFor(() => form.IsDisposed);
					Assert.Contains("uninstalled", dialogs.AllMessages);
				}
				Dictionary<string, byte[]> after = TestEnv.Snapshot(folder);
				Assert.Equal(before.Keys.OrderBy(k => k), after.Keys.OrderBy(k => k));
				Assert.All(before, pair => Assert.Equal(pair.Value, after[pair.Key]));
				FolderUtils.LoadFolderList();
				Assert.Empty(Program.FolderList);
				// Uninstall must remove the .xxx class, the folder context menu and the uninstall
				// entry set up above.
				Assert.Null(Registry.ClassesRoot.OpenSubKey(".xxx"));
				Assert.Null(Registry.CurrentUser.OpenSubKey("SOFTWARE\\Classes\\Directory\\shell\\[Lock/Unlock] with Secure Folder"));
				Assert.Null(Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\SecureFolder"));
			});
		}
	}
}
