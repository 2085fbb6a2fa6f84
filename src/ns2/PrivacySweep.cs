/*
 * A dialog whose four checklist entries map by index to one clean-up each: files in the user's
 * Recent folder, the values under the RunMRU and TypedURLs keys of the current-user registry hive,
 * and the contents of the temp folder. btnSweep_Click runs the checked helpers, adds up the counts
 * they return and shows the total. On load the Sweep button is disabled when the trial expired and
 * the copy is not activated.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Launcher;
using Microsoft.Win32;
using Resources2;

namespace ns2
{
	/// <summary>
	/// Clears the checked traces: recent documents, Run history, typed URLs and temporary files.
	/// </summary>
	internal sealed class PrivacySweep : Form
	{
		private Panel pnlHeader;

		private Label lblLogo;

		private Label label2;

		private CheckedListBox SweepList;

		private Button btnSweep;

		private IContainer components = null;

		public PrivacySweep()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Only files directly in the folder are deleted, and subfolders stay.
		/// </summary>
		private static int DeleteFiles(string folder)
		{
			int count = 0;
			// A null, empty or missing folder counts as zero items.
			if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
			{
				return 0;
			}
			foreach (string file in Directory.GetFiles(folder))
			{
				try
				{
					// Resetting the attributes first lets read-only files be deleted. A file that
					// still fails is skipped and not counted.
					File.SetAttributes(file, FileAttributes.Normal);
					File.Delete(file);
					count++;
				}
				catch
				{
				}
			}
			return count;
		}

		private static int DeleteValues(string keyName)
		{
			int count = 0;
			// The key is opened writable, and a missing key counts as zero.
			RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(keyName, true);
			if (registryKey == null)
			{
				return 0;
			}
			foreach (string valueName in registryKey.GetValueNames())
			{
				// With throwOnMissingValue false, a value that is already gone raises no error and
				// is still counted. Subkeys are left in place.
				registryKey.DeleteValue(valueName, false);
				count++;
			}
			registryKey.Close();
			return count;
		}

		/// <summary>
		/// Files and folders still in use are skipped.
		/// </summary>
		private static int DeleteTemporaryFiles()
		{
			string folder = Path.GetTempPath();
			int count = DeleteFiles(folder);
			// Each subfolder is deleted recursively and counts as one item, however much it held.
			foreach (string directory in Directory.GetDirectories(folder))
			{
				try
				{
					Directory.Delete(directory, true);
					count++;
				}
				catch
				{
				}
			}
			return count;
		}

		private void btnSweep_Click(object sender, EventArgs e)
		{
			// With nothing checked, the handler only shows the prompt.
			if (SweepList.CheckedIndices.Count == 0)
			{
				MessageBox.Show("Select the traces to sweep.", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			int count = 0;
			// Indices 0 to 3 follow the order of Items.AddRange in InitializeComponent, and the
			// two must stay in step.
			if (SweepList.GetItemChecked(0))
			{
				count += DeleteFiles(Environment.GetFolderPath(Environment.SpecialFolder.Recent));
			}
			if (SweepList.GetItemChecked(1))
			{
				count += DeleteValues("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\RunMRU");
			}
			if (SweepList.GetItemChecked(2))
			{
				count += DeleteValues("Software\\Microsoft\\Internet Explorer\\TypedURLs");
			}
			if (SweepList.GetItemChecked(3))
			{
				count += DeleteTemporaryFiles();
			}
			// The total mixes files, registry values and temp subfolders.
			MessageBox.Show(count + " item(s) swept.", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		private void PrivacySweep_Load(object sender, EventArgs e)
		{
			if (!Program.IsActivated && Program.IsExpired)
			{
				btnSweep.Enabled = false;
			}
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
			pnlHeader = new Panel();
			lblLogo = new Label();
			label2 = new Label();
			SweepList = new CheckedListBox();
			btnSweep = new Button();
			SuspendLayout();
			pnlHeader.BackgroundImage = ImageResources.PrivacyHeader;
			pnlHeader.BackgroundImageLayout = ImageLayout.None;
			pnlHeader.Dock = DockStyle.Top;
			pnlHeader.Name = "pnlHeader";
			pnlHeader.Size = new Size(340, 38);
			lblLogo.Image = ImageResources.PrivacySweepLogo;
			lblLogo.Location = new Point(4, 44);
			lblLogo.Name = "lblLogo";
			lblLogo.Size = new Size(48, 48);
			label2.Location = new Point(56, 44);
			label2.Name = "label2";
			label2.Size = new Size(280, 40);
			label2.Text = "Remove the traces of your activity on this computer.";
			SweepList.CheckOnClick = true;
			SweepList.FormattingEnabled = true;
			SweepList.Items.AddRange(new object[] { "Recent documents", "Run history", "Typed URLs", "Temporary files" });
			SweepList.Location = new Point(8, 96);
			SweepList.Name = "SweepList";
			SweepList.Size = new Size(324, 80);
			SweepList.TabIndex = 0;
			btnSweep.Location = new Point(244, 186);
			btnSweep.Name = "btnSweep";
			btnSweep.Size = new Size(88, 28);
			btnSweep.TabIndex = 1;
			btnSweep.Text = "&Sweep";
			btnSweep.UseVisualStyleBackColor = true;
			btnSweep.Click += new EventHandler(btnSweep_Click);
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.White;
			ClientSize = new Size(340, 224);
			Controls.Add(pnlHeader);
			Controls.Add(lblLogo);
			Controls.Add(label2);
			Controls.Add(SweepList);
			Controls.Add(btnSweep);
			Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "PrivacySweep";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Privacy Sweep";
			Load += new EventHandler(PrivacySweep_Load);
			ResumeLayout(false);
		}
	}
}
