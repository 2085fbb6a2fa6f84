/*
 * Drives the main window from the mode passed to the constructor. The load handler shows the
 * password-setup, log-in or shell panel. A password whose hash matches the stored "Key" value
 * opens the folder list or, in the shell modes, starts a job directly. Secure, unsecure, remove
 * and uninstall actions become FolderSettings entries in pendingQueue. StartJob locks the controls
 * and runs decryptWorker, which drains the queue through ProcessFolder while UI timers show its
 * progressValue and the elapsed seconds. Program.FolderList maps each listed path to a
 * SecuredFolder with a mode mask, and ProcessFolder rewrites and saves it after each folder.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using App.Folders;
using Launcher;
using Microsoft.Win32;
using Resources2;
using SecuredFolder = SecureFolder.SecuredFolder;

namespace ns2
{
	/// <summary>
	/// Main window. Modes: 1 sets the master password, 2 logs in, 3 secures and 4 unsecures the
	/// folder given on the command line (Program.ShellDirectory), 5 uninstalls after the log-in.
	/// </summary>
	internal sealed partial class SecureFolder : Form
	{
		/// <summary>
		/// The mode mask chosen in the Modes dialog (lock 1, hide 2, encrypt 4); 0 after Cancel.
		/// </summary>
		internal static int SelectedMode;

		private readonly int mode;

		/// <summary>
		/// The worker thread writes this percentage from 0 to 100, and workTimer_Tick reads it on
		/// the UI thread.
		/// </summary>
		private int progressValue;

		/// <summary>
		/// StartJob resets this to 1, and each elapsedTimer tick adds one.
		/// </summary>
		private int elapsedSeconds;

		/// <summary>
		/// When true, DoWork takes its folder list from e.Argument and ends with the uninstall
		/// clean-up. Both completion paths reset it.
		/// </summary>
		private bool isDecrypting;

		/// <summary>
		/// UI handlers fill the queue before StartJob, and the worker drains it under a lock on the
		/// queue. btnStop_Click clears it under the same lock.
		/// </summary>
		private Queue<FolderSettings> pendingQueue = new Queue<FolderSettings>();

		internal SecureFolder(int mode)
		{
			this.mode = mode;
			this.InitializeComponent();
		}

		private void SecureFolder_Load(object sender, EventArgs e)
		{
			this.TopMost = Program.ApplicationSettings.TopMost;
			this.topMostToolStripMenuItem.Checked = Program.ApplicationSettings.TopMost;
			this.contextMenuToolStripMenuItem.Checked = Program.ApplicationSettings.ContextMenu;
			this.changeFolderIconToolStripMenuItem.Checked = Program.ApplicationSettings.ChageFolderIcon;
			this.checkUpdateToolStripMenuItem.Checked = Program.ApplicationSettings.CheckUpdate;
			// The menu stays disabled until ShowFolderList runs after a correct or newly set
			// password.
			this.menuStrip1.Enabled = false;
			this.StatusDaysLeft.Visible = !Program.IsActivated;
			// The trial runs 21 days, so a TrialDays of 5 shows "16 days left in trial".
			this.StatusDaysLeft.Text = Program.IsExpired ? "Trial expired! Click here to purchase." : (21 - Program.TrialDays) + " days left in trial. Click here to purchase.";
			// Mode 2, mode 5 and any other value fall to the default log-in panel.
			switch (this.mode)
			{
			case 1:
				this.pnlSetPassword.Visible = true;
				this.AcceptButton = this.btnSetPassword;
				break;
			case 3:
			case 4:
				// In the shell modes the window shrinks to the shell panel, with a 12-pixel margin
				// right of and below the OK button.
				this.ClientSize = new System.Drawing.Size(this.btnSHOk.Right + 12, this.btnSHOk.Bottom + 12);
				this.menuStrip1.Visible = false;
				this.statusStrip1.Visible = false;
				this.pnlShell.Visible = true;
				this.lblShellTitle.Text = (this.mode == 3 ? "Enter the master password to secure\n" : "Enter the master password to unsecure\n") + Program.ShellDirectory;
				this.AcceptButton = this.btnSHOk;
				break;
			default:
				this.pnlLogin.Visible = true;
				this.AcceptButton = this.btnLogin;
				break;
			}
			// Only the day of the month is compared: a stored "14" skips the check on any 14th.
			if ((this.mode == 1 || this.mode == 2) && Program.ApplicationSettings.CheckUpdate && Program.RegKey.GetValue("LastUpdateCheck", string.Empty).ToString() != DateTime.Today.Day.ToString())
			{
				FolderUtils.CheckForUpdates();
			}
		}

		/// <summary>
		/// A second launch posts ShowMeMessageId; the running window comes to the front.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			// The message still goes on to base.WndProc after the window is restored and
			// activated.
			if (m.Msg == NativeMethods.ShowMeMessageId)
			{
				if (this.WindowState == FormWindowState.Minimized)
				{
					this.WindowState = FormWindowState.Normal;
				}
				this.Activate();
			}
			base.WndProc(ref m);
		}

		private bool IsPasswordRight(string password)
		{
			// This uses the same HashPassword as btnSetPassword_Click, so both must keep producing
			// the same string.
			return FolderUtils.HashPassword(password) == Program.RegKey.GetValue("Key", string.Empty).ToString();
		}

		private void btnSetPassword_Click(object sender, EventArgs e)
		{
			if (this.txtNewPass.Text.Length == 0)
			{
				MessageBox.Show("Please enter a password.", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			// Any stored hash is overwritten without asking for the old password.
			Program.RegKey.SetValue("Key", FolderUtils.HashPassword(this.txtNewPass.Text), RegistryValueKind.String);
			this.ShowFolderList();
		}

		private void btnLogin_Click(object sender, EventArgs e)
		{
			if (!this.IsPasswordRight(this.txtPassword.Text))
			{
				this.lblPassState.Image = ImageResources.PassError;
				MessageBox.Show("Incorrect password!", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.txtPassword.SelectAll();
				return;
			}
			this.lblPassState.Image = ImageResources.PassTick;
			this.ShowFolderList();
			// In mode 5 the uninstall starts right after a correct log-in.
			if (this.mode == 5)
			{
				this.TSSUninstall_Click(sender, e);
			}
		}

		private void ShowFolderList()
		{
			this.pnlSetPassword.Visible = false;
			this.pnlLogin.Visible = false;
			this.pnlMain.Visible = true;
			this.menuStrip1.Enabled = true;
			this.AcceptButton = null;
			this.LoadFolderList();
			this.UpdateFolderButtons();
			// The periodic reload starts only after log-in, and StartJob stops it during jobs.
			this.reloadTimer.Start();
		}

		private void btnSHOk_Click(object sender, EventArgs e)
		{
			if (!this.IsPasswordRight(this.txtShPass.Text))
			{
				MessageBox.Show("Incorrect password!", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				this.txtShPass.SelectAll();
				return;
			}
			string folder = Program.ShellDirectory;
			if (this.mode == 3)
			{
				// The Modes dialog reports its choice through the static SelectedMode, and the
				// drive's NTFS result is handed to it.
				new Modes(SecureFolder.IsNtfs(folder)).ShowDialog();
				// Cancel leaves 0, and the shell window closes without a job.
				if (SecureFolder.SelectedMode == 0)
				{
					this.Close();
					return;
				}
				if (!Program.FolderList.ContainsKey(folder))
				{
					Program.FolderList.Add(folder, new SecuredFolder(folder));
				}
				this.pendingQueue.Enqueue(new FolderSettings { Folder = folder, AddMode = SecureFolder.SelectedMode });
				this.StartJob("Securing Folder...");
			}
			else
			{
				// Unsecuring from the shell removes every bit of the folder's current mode and
				// opens the folder in Explorer afterwards.
				this.pendingQueue.Enqueue(new FolderSettings { Folder = folder, RemoveMode = ((SecuredFolder)Program.FolderList[folder]).Mode, OpenFolder = true });
				this.StartJob("Unsecuring Folder...");
			}
		}

		private static bool IsNtfs(string folder)
		{
			try
			{
				// Only the format of the folder's root drive is checked. Any exception, such as a
				// drive that cannot be read, counts as not NTFS.
				return new DriveInfo(Directory.GetDirectoryRoot(folder)).DriveFormat == "NTFS";
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Fills the list from Program.FolderList, keeping the check marks of paths still listed.
		/// </summary>
		private void LoadFolderList()
		{
			// Check marks are saved by path text before the list is cleared, so a reload keeps the
			// user's selection.
			List<string> checkedPaths = new List<string>();
			foreach (ListViewItem item in this.FolderListView.CheckedItems)
			{
				checkedPaths.Add(item.Text);
			}
			List<string> paths = new List<string>();
			foreach (string path in Program.FolderList.Keys)
			{
				paths.Add(path);
			}
			// Sorting by ordinal order keeps the rows in the same order from one reload to the
			// next.
			paths.Sort(StringComparer.Ordinal);
			this.FolderListView.BeginUpdate();
			this.FolderListView.Items.Clear();
			foreach (string path in paths)
			{
				ListViewItem item = this.FolderListView.Items.Add(path);
				item.SubItems.Add(SecureFolder.DescribeMode(((SecuredFolder)Program.FolderList[path]).Mode));
				item.Checked = checkedPaths.Contains(path);
			}
			this.FolderListView.EndUpdate();
			// While the tools panel is shown, the button states are left as they are.
			if (!this.pnlTools.Visible)
			{
				this.UpdateFolderButtons();
			}
		}

		/// <summary>
		/// Bits above 4 are ignored: 5 gives "Locked, Encrypted", 0 gives "Unsecured", and 8 gives
		/// an empty string.
		/// </summary>
		internal static string DescribeMode(int folderMode)
		{
			if (folderMode == 0)
			{
				return "Unsecured";
			}
			List<string> parts = new List<string>();
			if ((folderMode & 1) != 0)
			{
				parts.Add("Locked");
			}
			if ((folderMode & 2) != 0)
			{
				parts.Add("Hidden");
			}
			if ((folderMode & 4) != 0)
			{
				parts.Add("Encrypted");
			}
			return string.Join(", ", parts.ToArray());
		}

		/// <summary>
		/// Remove, Secure and Insecure need a checked folder; Secure is off after the trial expired.
		/// </summary>
		private void UpdateFolderButtons()
		{
			bool anyChecked = this.FolderListView.CheckedItems.Count > 0;
			this.btnRemove.Enabled = anyChecked;
			this.btnInsecure.Enabled = anyChecked;
			// Secure also needs an activated copy or a trial that has not expired.
			this.btnSecure.Enabled = anyChecked && (Program.IsActivated || !Program.IsExpired);
		}

		private void FolderListView_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			if (!this.pnlTools.Visible)
			{
				this.UpdateFolderButtons();
			}
		}

		private void chkSelectAll_CheckedChanged(object sender, EventArgs e)
		{
			foreach (ListViewItem item in this.FolderListView.Items)
			{
				// Each change raises ItemChecked, which updates the buttons.
				item.Checked = this.chkSelectAll.Checked;
			}
		}

		private void btnAdd_Click(object sender, EventArgs e)
		{
			// An expired trial offers the purchase page instead of adding a folder.
			if (!Program.IsActivated && Program.IsExpired)
			{
				if (MessageBox.Show("Your 21 days free trial expired. Click \"Yes\" to purchase Secure Folder.", Program.ApplicationVersion, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
				{
					Process.Start(Program.OrderURL);
				}
				return;
			}
			if (this.folderBrowserDialog.ShowDialog() == DialogResult.OK)
			{
				this.AddFolder(this.folderBrowserDialog.SelectedPath);
			}
		}

		/// <summary>
		/// Lists a folder under its lower-cased path; the trial allows one folder.
		/// </summary>
		internal void AddFolder(string folder)
		{
			// Lower-casing makes "C:\Data" and "c:\data" one entry.
			string path = folder.ToLower();
			// An unregistered copy that already lists a folder can only re-add that same path:
			// with "c:\a" listed, "C:\A" passes and "c:\b" is refused.
			if (!Program.IsActivated && Program.FolderList.Count > 0 && !Program.FolderList.ContainsKey(path))
			{
				if (MessageBox.Show("You can secure only one folder in unregistered version. Click \"Yes\" to purchase Secure Folder.", Program.ApplicationVersion, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
				{
					Process.Start(Program.OrderURL);
				}
				return;
			}
			// A path already listed is not saved again, and the list is only redrawn.
			if (!Program.FolderList.ContainsKey(path))
			{
				Program.FolderList.Add(path, new SecuredFolder(path));
				FolderUtils.SaveFolderList();
			}
			this.LoadFolderList();
		}

		private void btnRemove_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in this.FolderListView.CheckedItems)
			{
				SecuredFolder securedFolder = (SecuredFolder)Program.FolderList[item.Text];
				// Unsecured folders are dropped at once. Secured ones are queued with CleanEntry,
				// so the worker first undoes their mode and then removes the entry.
				if (securedFolder.Mode == 0)
				{
					Program.FolderList.Remove(item.Text);
				}
				else
				{
					this.pendingQueue.Enqueue(new FolderSettings { Folder = item.Text, RemoveMode = securedFolder.Mode, CleanEntry = true });
				}
			}
			// This save covers the immediate removals before any job runs.
			FolderUtils.SaveFolderList();
			this.LoadFolderList();
			if (this.pendingQueue.Count > 0)
			{
				this.StartJob("Unsecuring Folders...");
			}
		}

		private void btnSecure_Click(object sender, EventArgs e)
		{
			if (this.FolderListView.CheckedItems.Count == 0)
			{
				return;
			}
			// TopMost is turned off while the modal dialog is open and restored afterwards.
			bool topMost = this.TopMost;
			this.TopMost = false;
			// Only the first checked folder's drive is tested, but the chosen mode is queued for
			// every checked folder.
			new Modes(SecureFolder.IsNtfs(this.FolderListView.CheckedItems[0].Text)).ShowDialog();
			this.TopMost = topMost;
			if (SecureFolder.SelectedMode == 0)
			{
				return;
			}
			foreach (ListViewItem item in this.FolderListView.CheckedItems)
			{
				this.pendingQueue.Enqueue(new FolderSettings { Folder = item.Text, AddMode = SecureFolder.SelectedMode });
			}
			this.StartJob("Securing Folders...");
		}

		private void btnInsecure_Click(object sender, EventArgs e)
		{
			foreach (ListViewItem item in this.FolderListView.CheckedItems)
			{
				SecuredFolder securedFolder = (SecuredFolder)Program.FolderList[item.Text];
				// Folders already at mode 0 are not queued, and if none remain no job starts.
				if (securedFolder.Mode != 0)
				{
					this.pendingQueue.Enqueue(new FolderSettings { Folder = item.Text, RemoveMode = securedFolder.Mode });
				}
			}
			if (this.pendingQueue.Count > 0)
			{
				this.StartJob("Unsecuring Folders...");
			}
		}

		/// <summary>
		/// Switches off what could change the list, as TSSUninstall_Click does, and runs the queue.
		/// </summary>
		private void StartJob(string text)
		{
			this.btnAdd.Enabled = false;
			this.TSAdd.Enabled = false;
			this.btnTools.Enabled = false;
			this.btnRemove.Enabled = false;
			this.btnSecure.Enabled = false;
			this.btnInsecure.Enabled = false;
			this.menuStrip1.Enabled = false;
			this.FolderListView.Visible = false;
			this.pnlTools.Visible = false;
			// The shell modes show their own stop button instead of btnStop.
			this.btnStop.Visible = this.mode != 3 && this.mode != 4;
			this.btnSHStop.Visible = this.mode == 3 || this.mode == 4;
			this.pnlProcessing.Visible = true;
			this.lblProgressText.Text = text;
			// The periodic reload pauses while the worker changes FolderList and the list view is
			// hidden.
			this.reloadTimer.Stop();
			this.elapsedSeconds = 1;
			this.lblTimer.Text = "Time :  1 sec.";
			this.workTimer.Start();
			this.elapsedTimer.Start();
			this.decryptWorker.RunWorkerAsync();
		}

		private void btnStop_Click(object sender, EventArgs e)
		{
			// The lock is shared with DoWork, so the folder being processed still finishes and
			// only the folders after it are dropped.
			lock (this.pendingQueue)
			{
				this.pendingQueue.Clear();
			}
			this.btnStop.Visible = false;
		}

		/// <summary>
		/// Runs on the worker thread: takes folders off pendingQueue until it is empty. For the
		/// uninstall (isDecrypting) the argument lists every folder, each unsecured fully.
		/// </summary>
		private void decryptWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			// The stored "Key" value, the password hash, is the key passed to every file operation
			// in this job.
			string key = Program.RegKey.GetValue("Key", string.Empty).ToString();
			if (this.isDecrypting)
			{
				foreach (string path in (List<string>)e.Argument)
				{
					SecuredFolder securedFolder = (SecuredFolder)Program.FolderList[path];
					// A path with no entry gets RemoveMode 0, so only its entry is cleaned.
					this.pendingQueue.Enqueue(new FolderSettings { Folder = path, RemoveMode = securedFolder == null ? 0 : securedFolder.Mode, CleanEntry = true });
				}
			}
			// The total is taken once and is at least 1, so an empty queue causes no division by
			// zero. With 3 folders the progress reads 33, 66 and 100.
			int total = Math.Max(this.pendingQueue.Count, 1);
			int done = 0;
			while (true)
			{
				FolderSettings folderSettings;
				// The lock is held only for the dequeue, so btnStop_Click never waits for a whole
				// folder to finish.
				lock (this.pendingQueue)
				{
					if (this.pendingQueue.Count == 0)
					{
						break;
					}
					folderSettings = this.pendingQueue.Dequeue();
				}
				// An exception here ends DoWork and reaches the completion handler as e.Error.
				SecureFolder.ProcessFolder(folderSettings, key);
				done++;
				// Math.Min keeps the value at most 100 even if done passes total.
				this.progressValue = Math.Min(100, done * 100 / total);
			}
			if (this.isDecrypting)
			{
				Program.FolderList.Clear();
				FolderUtils.SaveFolderList();
				FolderUtils.SetEncryptedFileAssociation(false);
				FolderUtils.SetFolderContextMenu(false);
				FolderUtils.SetSecurityTabVisibility(false);
				// The uninstall clean-up removes the file association, context menu, security tab
				// setting and uninstall entry. The false argument makes an already missing key no
				// error.
				Registry.CurrentUser.DeleteSubKeyTree("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\SecureFolder", false);
			}
		}

		/// <summary>
		/// Applies AddMode, or takes RemoveMode off, and records the folder's new mode.
		/// </summary>
		private static void ProcessFolder(FolderSettings folderSettings, string key)
		{
			string folder = folderSettings.Folder;
			SecuredFolder securedFolder = (SecuredFolder)Program.FolderList[folder];
			// A folder without an entry starts from mode 0.
			int folderMode = securedFolder == null ? 0 : securedFolder.Mode;
			// For a missing folder no files are touched, but its entry is still updated or removed
			// below.
			if (Directory.Exists(folder))
			{
				if (folderSettings.AddMode != 0)
				{
					// Adding goes encrypt, icon, hide, lock, and removing goes unlock, unhide,
					// decrypt, which is the reverse order.
					if ((folderSettings.AddMode & 4) != 0)
					{
						foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
						{
							// Every file in all subfolders is written to its name plus ".xxx", so
							// "a.doc" gives "a.doc.xxx".
							FolderUtils.EncryptFile(file, file + ".xxx", key);
						}
					}
					if (Program.ApplicationSettings.ChageFolderIcon)
					{
						FolderUtils.SetFolderIcon(folder, true);
					}
					if ((folderSettings.AddMode & 2) != 0)
					{
						FolderUtils.HideFolderTree(folder);
					}
					if ((folderSettings.AddMode & 1) != 0)
					{
						FolderUtils.LockFolder(folder);
						FolderUtils.SetSecurityTabVisibility(true);
					}
					// New bits are ORed in, so mode 1 plus AddMode 4 becomes 5.
					folderMode |= folderSettings.AddMode;
				}
				if (folderSettings.RemoveMode != 0)
				{
					if ((folderSettings.RemoveMode & 1) != 0)
					{
						FolderUtils.UnlockFolder(folder);
					}
					if ((folderSettings.RemoveMode & 2) != 0)
					{
						FolderUtils.UnlockFolderTree(folder);
					}
					if ((folderSettings.RemoveMode & 4) != 0)
					{
						foreach (string file in Directory.GetFiles(folder, "*.xxx", SearchOption.AllDirectories))
						{
							// The last 4 characters are cut off, so "a.doc.xxx" is restored to
							// "a.doc".
							FolderUtils.DecryptFile(file, file.Substring(0, file.Length - 4), key);
						}
					}
					// The icon is reset whenever any bit is removed, even if other bits remain.
					FolderUtils.SetFolderIcon(folder, false);
					// Only the removed bits are cleared: 7 with RemoveMode 4 leaves 3.
					folderMode &= ~folderSettings.RemoveMode;
				}
			}
			if (folderSettings.CleanEntry)
			{
				Program.FolderList.Remove(folder);
			}
			else
			{
				Program.FolderList[folder] = new SecuredFolder(folder, folderMode);
			}
			// Saving after each folder means a stopped job still records the folders it finished.
			FolderUtils.SaveFolderList();
			if (folderSettings.OpenFolder)
			{
				// Explorer is started with /e and the path in quotes.
				Process.Start(new ProcessStartInfo("Explorer", "/e, \"" + folder + "\""));
			}
		}

		/// <summary>
		/// Runs after decryptWorker_RunWorkerCompleted has restored the window.
		/// </summary>
		private void decryptWorker_JobCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (e.Error != null)
			{
				// The job stopped at a file it could not change: nothing after it is done, nor
				// is the uninstall finished.
				this.isDecrypting = false;
				// Clearing the leftover entries keeps the next job from picking them up.
				this.pendingQueue.Clear();
				MessageBox.Show(e.Error.Message, Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			if (this.isDecrypting)
			{
				this.isDecrypting = false;
				MessageBox.Show("Secure Folder has been uninstalled.", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				this.Close();
				return;
			}
			// The shell modes exist for one job only, so the window closes when it ends.
			if (this.mode == 3 || this.mode == 4)
			{
				this.Close();
				return;
			}
			this.LoadFolderList();
		}

		private void workTimer_Tick(object sender, EventArgs e)
		{
			// The bar only shows the last value the worker wrote, and it updates on each tick.
			this.progressBar1.Value = this.progressValue;
			this.SSProgress.Text = this.progressValue + "%";
		}

		private void elapsedTimer_Tick(object sender, EventArgs e)
		{
			this.elapsedSeconds++;
			this.lblTimer.Text = "Time :  " + this.elapsedSeconds + " sec.";
		}

		private void reloadTimer_Tick(object sender, EventArgs e)
		{
			// While a job runs the list is left alone, and the completion handler reloads it.
			if (!this.decryptWorker.IsBusy)
			{
				this.LoadFolderList();
			}
		}

		private void btnTools_Click(object sender, EventArgs e)
		{
			this.pnlTools.Visible = !this.pnlTools.Visible;
			// BringToFront draws the panel over the folder list.
			this.pnlTools.BringToFront();
		}

		private void recoverFolderToolStripMenuItem_Click(object sender, EventArgs e)
		{
			bool topMost = this.TopMost;
			this.TopMost = false;
			new Recovery().ShowDialog();
			this.TopMost = topMost;
		}

		private void registerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			bool topMost = this.TopMost;
			this.TopMost = false;
			new Register().ShowDialog();
			this.TopMost = topMost;
			// After the Register dialog the trial notice is hidden if the copy is now activated.
			this.StatusDaysLeft.Visible = !Program.IsActivated;
		}

		private void checkForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			FolderUtils.CheckForUpdatesVerbose();
		}

		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		private void topMostToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The item's Checked state is read as it stands when Click is handled.
			Program.ApplicationSettings.TopMost = this.topMostToolStripMenuItem.Checked;
			this.TopMost = Program.ApplicationSettings.TopMost;
			FolderUtils.SaveSettings();
		}

		private void contextMenuToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Program.ApplicationSettings.ContextMenu = this.contextMenuToolStripMenuItem.Checked;
			// The context menu setting takes effect at once. The folder icon setting at 1113 only
			// affects later secure jobs, through ProcessFolder.
			FolderUtils.SetFolderContextMenu(Program.ApplicationSettings.ContextMenu);
			FolderUtils.SaveSettings();
		}

		private void changeFolderIconToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Program.ApplicationSettings.ChageFolderIcon = this.changeFolderIconToolStripMenuItem.Checked;
			FolderUtils.SaveSettings();
		}

		private void checkUpdateToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Program.ApplicationSettings.CheckUpdate = this.checkUpdateToolStripMenuItem.Checked;
			FolderUtils.SaveSettings();
		}
	}
}
