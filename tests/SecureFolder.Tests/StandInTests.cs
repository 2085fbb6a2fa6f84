/*
 * Drives three forms through their button handlers and checks what they leave behind: registry
 * values, files, captured dialog text and entries in the log read by TestEnv.ReadStubLog. Each
 * test runs inside Ui.Run and reaches private controls and methods through TestEnv. It waits with
 * TestEnv.WaitFor wherever an effect may come after the click returns.
 */
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Launcher;
using Microsoft.Win32;
using Xunit;

namespace SecureFolder.Tests
{
	public class StandInTests
	{
		[Fact]
		public void DriveManager_CreatesAndRemovesVirtualDrive()
		{
			Ui.Run(() =>
			{
				string folder = TestEnv.MakeFolderTree("drive");
				string batch = Path.Combine(Application.StartupPath, "CreateDrive.bat");
				ns2.DriveManager form = new ns2.DriveManager();
				form.Show();
				// Filling the drive combos by hand lets X: be chosen from the free list.
				TestEnv.Invoke(form, "LoadDriveLetters");
				ComboBox free = TestEnv.Field<ComboBox>(form, "cmbFreeDriveLetters");
				free.SelectedItem = "X:";
				using (Dialogs dialogs = new Dialogs())
				{
					// A folder that does not exist is refused with the same message as a missing
					// letter.
					TestEnv.Field<TextBox>(form, "txtFolderPath").Text = Path.Combine(TestEnv.Work, "missing");
					TestEnv.Click(form, "btnCreateVirtualDrive");
					Assert.Contains("Kindly select a drive letter & folder.", dialogs.AllMessages);
					TestEnv.Field<TextBox>(form, "txtFolderPath").Text = folder;
					TestEnv.Click(form, "btnCreateVirtualDrive");
					Assert.Contains("Virtual Drive X: created!", dialogs.AllMessages);
				}
				// Creating X: leaves three traces: the letter mapped to the folder under
				// VirtualDrive, a subst line in CreateDrive.bat, and the logged command. Removal
				// must undo each of them.
				Assert.Equal(folder, Registry.CurrentUser.OpenSubKey(Program.SecureKey + "\\VirtualDrive").GetValue("X:"));
				Assert.Contains("subst X: \"" + folder + "\"", File.ReadAllText(batch));
				TestEnv.WaitFor(() => TestEnv.ReadStubLog().Contains("subst X: " + folder));
				ComboBox used = TestEnv.Field<ComboBox>(form, "cmbUsedDriveLetters");
				used.SelectedItem = "X:";
				using (Dialogs dialogs = new Dialogs())
				{
					TestEnv.Click(form, "btnRemoveVirtualDrive");
					Assert.Contains("Virtual Drive X: removed!", dialogs.AllMessages);
				}
				Assert.Empty(Registry.CurrentUser.OpenSubKey(Program.SecureKey + "\\VirtualDrive").GetValueNames());
				Assert.False(File.Exists(batch));
				TestEnv.WaitFor(() => TestEnv.ReadStubLog().Contains("subst /D X:"));
			});
		}

		[Fact]
		public void Recovery_UnlocksFolderWithoutErrorAndOpensExplorer()
		{
			Ui.Run(() =>
			{
				string folder = TestEnv.MakeFolderTree("lost");
				File.WriteAllText(Path.Combine(folder, "desktop.ini"), "[.ShellClassInfo]");
				ns2.Recovery form = new ns2.Recovery();
				form.Show();
				TestEnv.SetField(form, "selectedFolderPath", folder);
				// A desktop.ini that cannot be deleted ends the work with its error: no Explorer.
				Process.Start("chattr", "+i " + Path.Combine(folder, "desktop.ini")).WaitForExit();
				try
				{
					using (Dialogs dialogs = new Dialogs())
					{
						TestEnv.Click(form, "btnRecoveryUnlock");
						TestEnv.WaitFor(() => dialogs.Messages.Count > 0, 10000);
						Assert.Contains("desktop.ini", dialogs.AllMessages);
					}
				}
				finally
				{
					Process.Start("chattr", "-i " + Path.Combine(folder, "desktop.ini")).WaitForExit();
				}
				// After the failure the form stays open. The second click, with the flag cleared,
				// closes it without a message.
				Assert.False(form.IsDisposed);
				Assert.DoesNotContain("Explorer", TestEnv.ReadStubLog());
				using (Dialogs dialogs = new Dialogs())
				{
					TestEnv.Click(form, "btnRecoveryUnlock");
					TestEnv.WaitFor(() => form.IsDisposed);
					Assert.Empty(dialogs.Messages);
				}
				Assert.False(File.Exists(Path.Combine(folder, "desktop.ini")));
				Assert.Equal(FileAttributes.Normal, File.GetAttributes(Path.Combine(folder, "a.txt")) & ~FileAttributes.Archive);
				string log = TestEnv.ReadStubLog();
				Assert.Contains("CACLS " + folder + " /E /R EVERYONE", log);
				Assert.Contains("Explorer /e, " + folder, log);
			});
		}

		[Fact]
		public void PurchaseAndTrialLink_OpenOrderPageInBrowser()
		{
			Ui.Run(() =>
			{
				Register register = new Register();
				register.Show();
				TestEnv.Click(register, "btnPurchase");
				TestEnv.WaitFor(() => TestEnv.ReadStubLog().Contains("browser " + Program.OrderURL));
				// Deleting the log makes the next wait pass only on an entry from the days-left
				// handler, not on the one left by the purchase button.
				File.Delete(TestEnv.StubLog);
				ns2.SecureFolder form = TestEnv.OpenLoggedIn();
				TestEnv.Invoke(form, "StatusDaysLeft_Click", null, System.EventArgs.Empty);
				TestEnv.WaitFor(() => TestEnv.ReadStubLog().Contains("browser " + Program.OrderURL));
			});
		}
	}
}
