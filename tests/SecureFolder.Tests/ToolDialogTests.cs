/*
 * Exercises five tool forms against real files and registry keys: hosts lines, DisallowRun policy
 * values, the storage write-protect policy, temp files with recent lists, and bulk renaming. Each
 * test opens its form through Open, sets control text, clicks and reads back the outcome. Four of
 * them then set Program.IsExpired and check which buttons a newly opened form disables. The
 * AppBlocker test saves the policy key's prior state and restores it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using App.Folders;
using Launcher;
using Microsoft.Win32;
using Xunit;

namespace SecureFolder.Tests
{
	public class ToolDialogTests
	{
		/// <summary>
		/// DoEvents lets the Load handler and queued messages run before controls are read. The
		/// form is returned so construction and opening fit in one expression.
		/// </summary>
		private static T Open<T>(T form) where T : Form
		{
			form.Show();
			Application.DoEvents();
			return form;
		}

		[Fact]
		public void WebBlocker_AddsAndRemovesHostsLinesKeepingOthers()
		{
			Ui.Run(() =>
			{
				string system = Path.Combine(TestEnv.Work, "system");
				Directory.CreateDirectory(Path.Combine(system, "drivers", "etc"));
				// HostsFile is written only after system becomes the current directory and has
				// drivers/etc beneath it, so a path relative to the current directory lands in the
				// work folder.
				Directory.SetCurrentDirectory(system);
				File.WriteAllText(ns4.WebBlocker.HostsFile, "# hosts of this machine\n::1 localhost\n");
				ns4.WebBlocker form = Open(new ns4.WebBlocker());
				foreach (string site in new[] { "games.example", "video.example" })
				{
					TestEnv.Field<TextBox>(form, "txtSite").Text = site;
					TestEnv.Click(form, "btnBlock");
				}
				CheckedListBox list = TestEnv.Field<CheckedListBox>(form, "WebBlockerList");
				Assert.Equal(new object[] { "games.example", "video.example" }, list.Items.Cast<object>().ToArray());
				using (Dialogs dialogs = new Dialogs())
				{
					// Two refusals are expected. The first is the blank entry. The second is
					// Games.example, which differs from the listed games.example only in case, so
					// the duplicate check ignores case.
					TestEnv.Field<TextBox>(form, "txtSite").Text = "  ";
					TestEnv.Click(form, "btnBlock");
					TestEnv.Field<TextBox>(form, "txtSite").Text = "Games.example";
					TestEnv.Click(form, "btnBlock");
					Assert.Equal(2, dialogs.Messages.Count);
					Assert.Contains("already blocked", dialogs.Messages[1]);
				}
				list.SetItemChecked(0, true);
				TestEnv.Click(form, "btnUnBlock");
				Assert.Equal(new object[] { "video.example" }, list.Items.Cast<object>().ToArray());
				Assert.Equal(new[] { "# hosts of this machine", "::1 localhost", "127.0.0.1 video.example" }, File.ReadAllLines(ns4.WebBlocker.HostsFile));
				Program.IsExpired = true;
				Assert.False(TestEnv.Field<Button>(Open(new ns4.WebBlocker()), "btnBlock").Enabled);
			});
		}

		[Fact]
		public void AppBlocker_AddsDisallowRunValuesAndRemovesOnlyTheChecked()
		{
			const string policy = "Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer";
			string[] programs = { Path.Combine(TestEnv.Work, "games.exe"), Path.Combine(TestEnv.Work, "chat.exe") };
			// The policy key, its DisallowRun flag, and whether the DisallowRun subkey existed are
			// read before the test, so the finally block can put back exactly that state.
			RegistryKey policyBefore = Registry.CurrentUser.OpenSubKey(policy);
			object flagBefore = policyBefore == null ? null : policyBefore.GetValue("DisallowRun");
			bool listExisted = Registry.CurrentUser.OpenSubKey(policy + "\\DisallowRun") != null;
			Ui.Run(() =>
			{
				try
				{
					AppBlocker form = Open(new AppBlocker());
					foreach (string program in programs)
					{
						File.WriteAllText(program, "program");
						// Types the name into the file dialog and presses Open, as a user would.
						using (new Dialogs().On("DialogForm", dialog =>
						{
							FileDialog files = TestEnv.Field<OpenFileDialog>(form, "openFileDialog");
							((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(files)).Text = program;
							((Button)typeof(FileDialog).GetField("openSaveButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(files)).PerformClick();
						}))
						{
							TestEnv.Click(form, "btnBlock");
						}
					}
					// The flag 1 turns the list on. Each entry is named by the full path and holds
					// the bare file name, for example games.exe for Work/games.exe.
					Assert.Equal(1, Registry.CurrentUser.OpenSubKey(policy).GetValue("DisallowRun"));
					RegistryKey list = Registry.CurrentUser.OpenSubKey(policy + "\\DisallowRun");
					Assert.Equal("games.exe", list.GetValue(programs[0]));
					Assert.Equal("chat.exe", list.GetValue(programs[1]));
					CheckedListBox items = TestEnv.Field<CheckedListBox>(form, "AppBlockerList");
					items.SetItemChecked(items.Items.IndexOf(programs[0]), true);
					TestEnv.Click(form, "btnUnBlock");
					list = Registry.CurrentUser.OpenSubKey(policy + "\\DisallowRun");
					Assert.Null(list.GetValue(programs[0]));
					Assert.Equal("chat.exe", list.GetValue(programs[1]));
				}
				finally
				{
					// CreateSubKey opens the key writable, creating it if the test failed before
					// it existed. DeleteValue with false tolerates values that were never written.
					RegistryKey key = Registry.CurrentUser.CreateSubKey(policy);
					foreach (string program in programs)
					{
						key.CreateSubKey("DisallowRun").DeleteValue(program, false);
					}
					// If the policy key was absent before, its whole tree goes. Otherwise the
					// subkey is dropped only if the test created it, and the flag is restored as a
					// DWord or removed.
					if (policyBefore == null)
					{
						Registry.CurrentUser.DeleteSubKeyTree(policy, false);
					}
					else
					{
						if (!listExisted)
						{
							key.DeleteSubKeyTree("DisallowRun", false);
						}
						if (flagBefore == null)
						{
							key.DeleteValue("DisallowRun", false);
						}
						else
						{
							key.SetValue("DisallowRun", flagBefore, RegistryValueKind.DWord);
						}
					}
				}
			});
		}

		[Fact]
		public void WriteProtect_WritesPolicyValueAndShowsState()
		{
			Ui.Run(() =>
			{
				ns4.WriteProtect form = Open(new ns4.WriteProtect());
				using (new Dialogs())
				{
					TestEnv.Click(form, "btnProtect");
				}
				RegistryKey key = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\StorageDevicePolicies");
				Assert.Equal(1, key.GetValue("WriteProtect"));
				// A second form, opened after protecting, reports blocked. The first form's own
				// label is checked after unprotecting.
				Assert.Contains("blocked", TestEnv.Field<Label>(Open(new ns4.WriteProtect()), "lblStatus").Text);
				using (new Dialogs())
				{
					TestEnv.Click(form, "btnUnprotect");
				}
				Assert.Equal(0, Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\StorageDevicePolicies").GetValue("WriteProtect"));
				Assert.Contains("allowed", TestEnv.Field<Label>(form, "lblStatus").Text);
				// Expiry disables btnProtect but leaves btnUnprotect enabled, so protection can
				// still be undone.
				Program.IsExpired = true;
				ns4.WriteProtect expired = Open(new ns4.WriteProtect());
				Assert.False(TestEnv.Field<Button>(expired, "btnProtect").Enabled);
				Assert.True(TestEnv.Field<Button>(expired, "btnUnprotect").Enabled);
			});
		}

		[Fact]
		public void PrivacySweep_ClearsCheckedTracesOnly()
		{
			// TrimEnd drops a trailing slash so /tmp/ compares equal to /tmp. The sweep empties
			// the whole temp folder, which is why shared ones are refused.
			string temp = Path.GetTempPath().TrimEnd('/');
			// The README's test command gives the tests a TMPDIR of their own.
			Assert.NotEqual("/tmp", temp);
			Assert.NotEqual("/var/tmp", temp);
			Ui.Run(() =>
			{
				File.WriteAllText(Path.Combine(temp, "trace.tmp"), "x");
				Directory.CreateDirectory(Path.Combine(temp, "setup", "inner"));
				File.WriteAllText(Path.Combine(temp, "setup", "inner", "log.txt"), "x");
				const string runMru = "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RunMRU";
				const string typedUrls = "Software\\Microsoft\\Internet Explorer\\TypedURLs";
				Registry.CurrentUser.CreateSubKey(runMru).SetValue("a", "notepad\\1");
				Registry.CurrentUser.CreateSubKey(typedUrls).SetValue("url1", "http://news.example/");
				ns2.PrivacySweep form = Open(new ns2.PrivacySweep());
				using (Dialogs dialogs = new Dialogs())
				{
					TestEnv.Click(form, "btnSweep");
					Assert.Contains("Select the traces", dialogs.AllMessages);
				}
				Assert.True(File.Exists(Path.Combine(temp, "trace.tmp")));
				Assert.Single(Registry.CurrentUser.OpenSubKey(runMru).GetValueNames());
				CheckedListBox list = TestEnv.Field<CheckedListBox>(form, "SweepList");
				for (int i = 0; i < list.Items.Count; i++)
				{
					list.SetItemChecked(i, true);
				}
				using (Dialogs dialogs = new Dialogs())
				{
					TestEnv.Click(form, "btnSweep");
					System.Text.RegularExpressions.Match swept = System.Text.RegularExpressions.Regex.Match(dialogs.AllMessages, "(\\d+) item\\(s\\) swept");
					// Four traces are seeded (trace.tmp, the setup tree, the RunMRU value and the
					// TypedURLs value), so the count must be at least 4.
					Assert.True(swept.Success && int.Parse(swept.Groups[1].Value) >= 4, dialogs.AllMessages);
				}
				Assert.Empty(Directory.GetFileSystemEntries(temp));
				Assert.Empty(Registry.CurrentUser.OpenSubKey(runMru).GetValueNames());
				Assert.Empty(Registry.CurrentUser.OpenSubKey(typedUrls).GetValueNames());
				Program.IsExpired = true;
				Assert.False(TestEnv.Field<Button>(Open(new ns2.PrivacySweep()), "btnSweep").Enabled);
			});
		}

		[Fact]
		public void BatchIT_RenamesFilesInOldNameOrderLeavingSubfolders()
		{
			Ui.Run(() =>
			{
				// The numbering follows the old names, not creation order. So a.txt becomes
				// name1.txt, b.txt becomes name2.txt and c.log becomes name3.log, with extensions
				// kept, and keep/d.txt is left alone.
				string folder = Path.Combine(TestEnv.Work, "photos");
				Directory.CreateDirectory(Path.Combine(folder, "keep"));
				File.WriteAllText(Path.Combine(folder, "b.txt"), "B");
				File.WriteAllText(Path.Combine(folder, "a.txt"), "A");
				File.WriteAllText(Path.Combine(folder, "c.log"), "C");
				File.WriteAllText(Path.Combine(folder, "keep", "d.txt"), "D");
				App.Folders.Batch_IT form = Open(new App.Folders.Batch_IT());
				TestEnv.Field<TextBox>(form, "txtFolder").Text = folder;
				using (Dialogs dialogs = new Dialogs())
				{
					TestEnv.Click(form, "btnRename");
					Assert.Contains("enter a new name", dialogs.AllMessages);
					TestEnv.Field<TextBox>(form, "txtName").Text = "name";
					TestEnv.Click(form, "btnRename");
					Assert.Contains("3 file(s) renamed", dialogs.AllMessages);
				}
				Assert.Equal("A", File.ReadAllText(Path.Combine(folder, "name1.txt")));
				Assert.Equal("B", File.ReadAllText(Path.Combine(folder, "name2.txt")));
				Assert.Equal("C", File.ReadAllText(Path.Combine(folder, "name3.log")));
				Assert.Equal(3, Directory.GetFiles(folder).Length);
				Assert.True(File.Exists(Path.Combine(folder, "keep", "d.txt")));
				Program.IsExpired = true;
				Assert.False(TestEnv.Field<Button>(Open(new App.Folders.Batch_IT()), "btnRename").Enabled);
			});
		}
	}
}
