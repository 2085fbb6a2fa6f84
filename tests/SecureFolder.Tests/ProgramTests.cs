/*
 * Runs the program's entry point through TestEnv.RunMain, with and without arguments, and checks
 * the files left under the per-user application data folder. It also checks the text encryption
 * helper and the icons and images of a few screens.
 */
using System;
using System.IO;
using System.Windows.Forms;
using App.Folders;
using Launcher;
using Xunit;

namespace SecureFolder.Tests
{
	public class ProgramTests
	{
		/// <summary>
		/// Builds the path of a file in the program's folder under the roaming application data
		/// folder.
		/// </summary>
		private static string AppDataFile(string name)
		{
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CaltaLix\\SecureFolder\\" + name);
		}

		[Fact]
		public void StartWithoutArguments_OpensMainWindowAtPasswordScreen()
		{
			Ui.Run(() =>
			{
				bool passwordScreen = false;
				using (new Dialogs().On("SecureFolder", form =>
				{
					passwordScreen = TestEnv.Field<Panel>(form, "pnlSetPassword").Visible || TestEnv.Field<Panel>(form, "pnlLogin").Visible;
					// Closing the window inside the handler lets RunMain return. The check passes
					// if either of the two password panels is visible.
					form.Close();
				}))
				{
					TestEnv.RunMain();
				}
				Assert.True(passwordScreen);
				Assert.True(File.Exists(AppDataFile("Configuration.bin")));
			});
		}

		[Fact]
		public void ResetList_DeletesFolderListAndSaysSo()
		{
			Ui.Run(() =>
			{
				Directory.CreateDirectory(Path.GetDirectoryName(AppDataFile("FolderList.bin")));
				Program.FolderListFile = AppDataFile("FolderList.bin");
				// A one-entry list is saved first so that the reset has a real file to delete.
				Program.FolderList.Add("/x", new SecuredFolder("/x"));
				FolderUtils.SaveFolderList();
				using (Dialogs dialogs = new Dialogs())
				{
					TestEnv.RunMain("/RESET LIST");
					Assert.Contains("Reset successful!", dialogs.AllMessages);
				}
				Assert.False(File.Exists(AppDataFile("FolderList.bin")));
			});
		}

		[Fact]
		public void TrialDate_SurvivesEncryptTextRoundTrip()
		{
			string date = DateTime.Today.ToShortDateString();
			string stored = FolderUtils.EncryptText(date);
			// The stored form must differ from the date and decrypt back to it exactly.
			Assert.NotEqual(date, stored);
			Assert.Equal(date, FolderUtils.DecryptText(stored));
		}

		[Fact]
		public void ScreensWithResources_OpenWithBlankArt()
		{
			Ui.Run(() =>
			{
				Assert.NotNull(Resources2.ImageResources.PassTick);
				foreach (Form form in new Form[] { new AppBlocker(), new ns2.DriveManager(), new Register(), new ns2.Recovery() })
				{
					form.Show();
					Application.DoEvents();
					Assert.NotNull(form.Icon);
					form.Close();
				}
				// The image list comes from a fresh instance that is never shown, so its three
				// images come from construction alone.
				Assert.Equal(3, TestEnv.Field<ImageList>(new ns2.DriveManager(), "imgDriveIcons").Images.Count);
			});
		}
	}
}
