/*
 * Lets the user pick a folder and strips its protection: the Everyone deny rule, file attributes
 * and desktop.ini files. Browse fills selectedFolderPath, and Unlock starts a worker that runs
 * UnlockRecursive and then the attribute and desktop.ini passes. The completion handler either
 * reports the error or shows a check mark and starts openTimer, which opens the folder in Explorer
 * after 2.5 seconds and closes the form.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Security.AccessControl;
using System.Windows.Forms;
using App.Folders;
using Launcher;
using Resources2;

namespace ns2
{
	internal sealed class Recovery : Form
	{
		public Recovery()
		{
			InitializeComponent();
		}

		private void btnRecoveryBrowse_Click(object sender, EventArgs e)
		{
			// Super-hidden visibility is switched off only while the dialog is open, and switched
			// back on afterwards whether or not a folder was chosen.
			FolderUtils.SetSuperHiddenVisibility(false);
			if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
			{
				txtFolder.Text = (selectedFolderPath = folderBrowserDialog.SelectedPath.ToLower());
				btnRecoveryUnlock.Enabled = true;
			}
			FolderUtils.SetSuperHiddenVisibility(true);
		}

		private void btnRecoveryUnlock_Click(object sender, EventArgs e)
		{
			if (Directory.Exists(selectedFolderPath))
			{
				btnRecoveryUnlock.Enabled = false;
				backgroundWorker.RunWorkerAsync();
				label9.Visible = true;
				return;
			}
			// A missing folder clears the stored path, so later clicks report an empty path until
			// Browse is used again.
			MessageBox.Show("Directory \"" + selectedFolderPath + "\" does not exist.", Program.ApplicationVersion);
			txtFolder.Text = (selectedFolderPath = string.Empty);
		}

		private static void RemoveDenyRule(string DirectoryToUnlock)
		{
			try
			{
				DirectoryInfo directoryInfo = new DirectoryInfo(DirectoryToUnlock);
				DirectorySecurity accessControl = directoryInfo.GetAccessControl();
				// Only a matching Deny rule for Everyone is removed. If reading or writing the ACL
				// throws, CACLS runs hidden with /E /R to edit the ACL in place and revoke
				// Everyone's entries, and the code waits for it to finish.
				accessControl.RemoveAccessRule(new FileSystemAccessRule("EVERYONE", FileSystemRights.ReadData | FileSystemRights.DeleteSubdirectoriesAndFiles | FileSystemRights.Delete, AccessControlType.Deny));
				directoryInfo.SetAccessControl(accessControl);
			}
			catch
			{
				try
				{
					using (Process process = new Process())
					{
						ProcessStartInfo startInfo = new ProcessStartInfo("CACLS", "\"" + DirectoryToUnlock + "\" /E /R EVERYONE");
						startInfo.WindowStyle = ProcessWindowStyle.Hidden;
						startInfo.UseShellExecute = true;
						process.StartInfo = startInfo;
						process.Start();
						process.WaitForExit();
					}
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
			}
		}

		private static void UnlockRecursive(string DirectoryToUnlock)
		{
			// The deny rule goes first because resetting attributes and listing subfolders may
			// otherwise be refused. A failure in the file loop skips this folder's remaining
			// files, but the recursion into subfolders has its own try and still runs.
			RemoveDenyRule(DirectoryToUnlock);
			ProcessedPaths.Add(DirectoryToUnlock);
			try
			{
				File.SetAttributes(DirectoryToUnlock, FileAttributes.Normal);
				string[] files = Directory.GetFiles(DirectoryToUnlock);
				for (int i = 0; i < files.Length; i++)
				{
					File.SetAttributes(files[i], FileAttributes.Normal);
				}
			}
			catch
			{
			}
			try
			{
				string[] directories = Directory.GetDirectories(DirectoryToUnlock);
				foreach (string directory in directories)
				{
					UnlockRecursive(directory);
				}
			}
			catch
			{
			}
		}

		private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			UnlockRecursive(selectedFolderPath);
			// Exceptions from GetFiles or File.Delete below are not caught and reach the
			// completion handler as e.Error.
			string[] files = Directory.GetFiles(selectedFolderPath, "*.xxx", SearchOption.AllDirectories);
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
			string[] iniFiles = Directory.GetFiles(selectedFolderPath, "*.ini", SearchOption.AllDirectories);
			foreach (string path in iniFiles)
			{
				// The *.ini pattern is narrowed to files named exactly desktop.ini. Attributes are
				// cleared first because a read-only file cannot be deleted.
				if (string.Equals(Path.GetFileName(path), "desktop.ini", StringComparison.OrdinalIgnoreCase))
				{
					File.SetAttributes(path, FileAttributes.Normal);
					File.Delete(path);
				}
			}
		}

		private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			btnRecoveryUnlock.Enabled = true;
			if (e.Error != null)
			{
				// The folder is not recovered: no check mark, no Explorer, the dialog stays open.
				label9.Visible = false;
				MessageBox.Show(e.Error.Message, Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			label9.Image = ImageResources.CheckGreen;
			openTimer.Start();
		}

		private void openTimer_Tick(object sender, EventArgs e)
		{
			ProcessStartInfo startInfo = new ProcessStartInfo("Explorer", "/e, \"" + selectedFolderPath + "\"");
			Process.Start(startInfo);
			label9.Visible = false;
			// Stopping the timer before Close keeps a second tick from launching Explorer again.
			openTimer.Stop();
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new Container();
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Recovery));
			this.btnRecoveryBrowse = new Button();
			this.txtFolder = new TextBox();
			this.label1 = new Label();
			this.btnRecoveryUnlock = new Button();
			this.label9 = new Label();
			this.folderBrowserDialog = new FolderBrowserDialog();
			this.backgroundWorker = new BackgroundWorker();
			this.openTimer = new Timer(this.components);
			this.label2 = new Label();
			this.label3 = new Label();
			this.label4 = new Label();
			base.SuspendLayout();
			this.btnRecoveryBrowse.Image = ImageResources.BrowseFolder;
			this.btnRecoveryBrowse.ImageAlign = ContentAlignment.BottomLeft;
			this.btnRecoveryBrowse.Location = new Point(299, 120);
			this.btnRecoveryBrowse.Name = "btnRecoveryBrowse";
			this.btnRecoveryBrowse.Size = new Size(88, 25);
			this.btnRecoveryBrowse.TabIndex = 42;
			this.btnRecoveryBrowse.Text = "&Browse...";
			this.btnRecoveryBrowse.TextImageRelation = TextImageRelation.ImageBeforeText;
			this.btnRecoveryBrowse.UseVisualStyleBackColor = true;
			this.btnRecoveryBrowse.Click += new EventHandler(this.btnRecoveryBrowse_Click);
			this.txtFolder.Location = new Point(76, 121);
			this.txtFolder.Name = "txtFolder";
			this.txtFolder.Size = new Size(217, 22);
			this.txtFolder.TabIndex = 32;
			this.label1.AutoSize = true;
			this.label1.Location = new Point(27, 126);
			this.label1.Name = "label1";
			this.label1.Size = new Size(43, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Folder:";
			this.btnRecoveryUnlock.Image = ImageResources.InSecure;
			this.btnRecoveryUnlock.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnRecoveryUnlock.Location = new Point(148, 166);
			this.btnRecoveryUnlock.Name = "btnRecoveryUnlock";
			this.btnRecoveryUnlock.Size = new Size(101, 30);
			this.btnRecoveryUnlock.TabIndex = 41;
			this.btnRecoveryUnlock.Text = "&Unlock";
			this.btnRecoveryUnlock.UseVisualStyleBackColor = true;
			this.btnRecoveryUnlock.Click += new EventHandler(this.btnRecoveryUnlock_Click);
			this.label9.BackColor = Color.WhiteSmoke;
			this.label9.Image = ImageResources.progress;
			this.label9.ImageAlign = ContentAlignment.BottomCenter;
			this.label9.Location = new Point(251, 169);
			this.label9.Name = "label9";
			this.label9.Size = new Size(36, 25);
			this.label9.TabIndex = 40;
			this.label9.Visible = false;
			this.folderBrowserDialog.Description = "Select a folder to recover...";
			this.folderBrowserDialog.RootFolder = Environment.SpecialFolder.MyComputer;
			this.folderBrowserDialog.ShowNewFolderButton = false;
			this.backgroundWorker.DoWork += new DoWorkEventHandler(this.backgroundWorker_DoWork);
			this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
			this.openTimer.Interval = 2500;
			this.openTimer.Tick += new EventHandler(this.openTimer_Tick);
			this.label2.BackColor = Color.White;
			this.label2.Font = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.label2.ForeColor = Color.Black;
			this.label2.Image = ImageResources.SFRecovery;
			this.label2.Location = new Point(0, 8);
			this.label2.Name = "label2";
			this.label2.Size = new Size(54, 57);
			this.label2.TabIndex = 43;
			this.label3.BackColor = Color.WhiteSmoke;
			this.label3.Dock = DockStyle.Bottom;
			this.label3.Font = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.label3.ForeColor = Color.White;
			this.label3.Location = new Point(0, 158);
			this.label3.Name = "label3";
			this.label3.Size = new Size(396, 45);
			this.label3.TabIndex = 44;
			this.label4.BackColor = Color.White;
			this.label4.Location = new Point(75, 37);
			this.label4.Name = "label4";
			this.label4.Size = new Size(318, 80);
			this.label4.TabIndex = 45;
			this.label4.Text = "In an event of system faliure, list of secured folders are lost when reinstalling the Operating System.\r\nYou can recover those folders here.\r\n\r\nSet same password that was used when encrypting folder.";
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			this.BackgroundImage = ImageResources.HeaderTop;
			this.BackgroundImageLayout = ImageLayout.None;
			base.ClientSize = new Size(396, 203);
			base.Controls.Add(this.btnRecoveryUnlock);
			base.Controls.Add(this.label9);
			base.Controls.Add(this.txtFolder);
			base.Controls.Add(this.btnRecoveryBrowse);
			base.Controls.Add(this.label1);
			base.Controls.Add(this.label4);
			base.Controls.Add(this.label2);
			base.Controls.Add(this.label3);
			base.DoubleBuffered = true;
			base.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "Recovery";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.CenterParent;
			this.Text = "Recover Folder";
			base.ResumeLayout(false);
			base.PerformLayout();
		}

		private string selectedFolderPath;

		/// <summary>
		/// Static, so it collects every directory visited by UnlockRecursive across all Recovery
		/// instances; this class does not clear it.
		/// </summary>
		public static ArrayList ProcessedPaths = new ArrayList();

		private Label label1;

		private FolderBrowserDialog folderBrowserDialog;

		private BackgroundWorker backgroundWorker;

		private Label label9;

		private Timer openTimer;

		private TextBox txtFolder;

		private Button btnRecoveryUnlock;

		private Button btnRecoveryBrowse;

		private Label label2;

		private Label label3;

		private Label label4;

		private System.ComponentModel.IContainer components = null;
	}
}
