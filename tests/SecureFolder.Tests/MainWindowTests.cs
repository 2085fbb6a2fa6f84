/*
 * Drives the main window through its buttons and menus by field name and checks the effects on
 * Program's shared state, the saved registry key and the files FolderUtils writes. Each test runs
 * inside Ui.Run, and message boxes raised inside a Dialogs scope are checked through their
 * recorded text. Several tests reload lists or settings from disk to prove that a change was saved
 * and not only shown.
 */
using System.Collections;
using System.IO;
using System.Windows.Forms;
using App.Folders;
using Launcher;
using Xunit;

namespace SecureFolder.Tests
{
	public class MainWindowTests
	{
		[Fact]
		public void FirstStart_RefusesEmptyPasswordAndStoresTheHashOfAnother()
		{
			Ui.Run(() =>
			{
				// With argument 1 and no password stored, the test expects the set-password step
				// while the main panel stays hidden.
				ns2.SecureFolder form = new ns2.SecureFolder(1);
				form.Show();
				Application.DoEvents();
				using (Dialogs dialogs = new Dialogs())
				{
					TestEnv.Click(form, "btnSetPassword");
					Assert.Contains("enter a password", dialogs.AllMessages);
				}
				// An empty password must leave the registry value Key unset, which reads back here
				// as the empty default.
				Assert.Equal(string.Empty, Program.RegKey.GetValue("Key", string.Empty));
				Assert.False(TestEnv.Field<Panel>(form, "pnlMain").Visible);
				TestEnv.Field<TextBox>(form, "txtNewPass").Text = "new secret";
				TestEnv.Click(form, "btnSetPassword");
				// The stored value is the hash from FolderUtils.HashPassword, not the typed text.
				Assert.Equal(FolderUtils.HashPassword("new secret"), Program.RegKey.GetValue("Key"));
				Assert.True(TestEnv.Field<Panel>(form, "pnlMain").Visible);
			});
		}

		[Fact]
		public void LogIn_WrongPasswordKeepsListHiddenRightOneShowsIt()
		{
			Ui.Run(() =>
			{
				TestEnv.SetPassword("pw");
				ns2.SecureFolder form = new ns2.SecureFolder(2);
				form.Show();
				Application.DoEvents();
				TestEnv.Field<TextBox>(form, "txtPassword").Text = "wrong";
				using (Dialogs dialogs = new Dialogs())
				{
					TestEnv.Click(form, "btnLogin");
					Assert.Contains("Incorrect password", dialogs.AllMessages);
				}
				Assert.False(TestEnv.Field<Panel>(form, "pnlMain").Visible);
				// After a wrong password the menu stays disabled as well as the folder list.
				Assert.False(TestEnv.Field<MenuStrip>(form, "menuStrip1").Enabled);
				TestEnv.Field<TextBox>(form, "txtPassword").Text = "pw";
				TestEnv.Click(form, "btnLogin");
				Assert.True(TestEnv.Field<Panel>(form, "pnlMain").Visible);
				Assert.True(TestEnv.Field<MenuStrip>(form, "menuStrip1").Enabled);
			});
		}

		[Fact]
		public void FolderList_AddKeepsAcrossRestartTrialRefusesSecondRemoveDrops()
		{
			Ui.Run(() =>
			{
				string first = TestEnv.MakeFolderTree("first");
				string second = TestEnv.MakeFolderTree("second");
				ns2.SecureFolder form = TestEnv.OpenLoggedIn();
				form.AddFolder(first);
				using (Dialogs dialogs = new Dialogs())
				{
					// While unregistered, only one folder is accepted, so the second call must
					// show the refusal and add nothing.
					form.AddFolder(second);
					Assert.Contains("only one folder in unregistered version", dialogs.AllMessages);
				}
				FolderUtils.LoadFolderList();
				// Reloading from the saved file proves that the first folder was saved and the
				// refused one was not.
				Assert.Equal(new[] { first }, new ArrayList(Program.FolderList.Keys).ToArray());
				ListView list = TestEnv.Field<ListView>(form, "FolderListView");
				Assert.Equal(first, list.Items[0].Text);
				Assert.Equal("Unsecured", list.Items[0].SubItems[1].Text);
				// Checking the row selects it for btnRemove. After removal, both the list view and
				// the reloaded saved list must be empty.
				list.Items[0].Checked = true;
				TestEnv.Click(form, "btnRemove");
				Assert.Empty(list.Items);
				FolderUtils.LoadFolderList();
				Assert.Empty(Program.FolderList);
			});
		}

		[Fact]
		public void AfterExpiry_NothingIsAddedAndSecureStaysOff()
		{
			Ui.Run(() =>
			{
				string folder = TestEnv.MakeFolderTree("listed");
				Program.FolderList.Add(folder, new SecuredFolder(folder));
				// Expiry and trial days are set before the window opens, so the status label and
				// buttons are set up from them.
				Program.IsExpired = true;
				Program.TrialDays = 30;
				ns2.SecureFolder form = TestEnv.OpenLoggedIn();
				Assert.Contains("expired", TestEnv.Field<ToolStripStatusLabel>(form, "StatusDaysLeft").Text);
				TestEnv.CheckAll(form);
				Application.DoEvents();
				// After expiry, securing is off while unsecuring stays on for the same checked
				// folder.
				Assert.False(TestEnv.Field<Button>(form, "btnSecure").Enabled);
				Assert.True(TestEnv.Field<Button>(form, "btnInsecure").Enabled);
				using (Dialogs dialogs = new Dialogs())
				{
					TestEnv.Click(form, "btnAdd");
					Assert.Contains("trial expired", dialogs.AllMessages);
				}
				Assert.Single(Program.FolderList);
			});
		}

		[Fact]
		public void Options_AreSavedAndAppliedAcrossRestart()
		{
			Ui.Run(() =>
			{
				ns2.SecureFolder form = TestEnv.OpenLoggedIn();
				TestEnv.Click(form, "topMostToolStripMenuItem");
				TestEnv.Click(form, "changeFolderIconToolStripMenuItem");
				TestEnv.Click(form, "checkUpdateToolStripMenuItem");
				Assert.True(form.TopMost);
				// Clearing the settings and calling LoadSettings forces the values to come from
				// the saved file rather than memory.
				Program.ApplicationSettings = null;
				FolderUtils.LoadSettings();
				Assert.True(Program.ApplicationSettings.TopMost);
				Assert.False(Program.ApplicationSettings.ChageFolderIcon);
				Assert.True(Program.ApplicationSettings.CheckUpdate);
				// A second window must apply the saved TopMost at start and show its menu item
				// checked.
				ns2.SecureFolder restarted = TestEnv.OpenLoggedIn();
				Assert.True(restarted.TopMost);
				Assert.True(TestEnv.Field<ToolStripMenuItem>(restarted, "topMostToolStripMenuItem").Checked);
			});
		}

		[Fact]
		public void ToolsPanelMenusAndContextMenu_OpenTheirDialogs()
		{
			Ui.Run(() =>
			{
				ns2.SecureFolder form = TestEnv.OpenLoggedIn();
				TestEnv.Click(form, "btnTools");
				Assert.True(TestEnv.Field<Panel>(form, "pnlTools").Visible);
				// Each row pairs a control on the tools panel, in the menus or in the context menu
				// with the name of the one dialog it must open. The Dialogs scope closes that
				// dialog so the loop can go on.
				string[,] opens =
				{
					{ "btnApplicationBlocker", "AppBlocker" }, { "btnBatchIT", "Batch_IT" }, { "btnDriveManager", "DriveManager" },
					{ "btnPrivacySweep", "PrivacySweep" }, { "btnWebsiteBlocker", "WebBlocker" }, { "btnWriteProtectUSB", "WriteProtect" },
					{ "batchItToolStripMenuItem", "Batch_IT" }, { "writeProtectToolStripMenuItem", "WriteProtect" }, { "recoverFolderToolStripMenuItem", "Recovery" },
					{ "registerToolStripMenuItem", "Register" }, { "batchITToolStripMenuItem1", "Batch_IT" }, { "writeToolStripMenuItem", "WriteProtect" }
				};
				for (int i = 0; i < opens.GetLength(0); i++)
				{
					using (Dialogs dialogs = new Dialogs().Close(opens[i, 1]))
					{
						TestEnv.Click(form, opens[i, 0]);
						Assert.Equal(new[] { opens[i, 1] }, dialogs.Opened.ToArray());
					}
				}
			});
		}
	}
}
