/*
 * Keeps a per-user list of executables that Explorer is told not to run, stored under the current
 * user's Explorer policy key. On load, the form reads the DisallowRun subkey's value names into a
 * checked list. Add writes a new entry and switches the policy on, while Remove deletes the
 * checked entries and rereads the registry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;
using Launcher;
using Resources2;

namespace App.Folders
{
	internal sealed class AppBlocker : Form
	{
		private Panel panel2;

		private CheckedListBox AppBlockerList;

		private Button btnBlock;

		private Button btnUnBlock;

		private OpenFileDialog openFileDialog;

		private Label label2;

		private GroupBox grpApplication;

		private Panel pnlHeader;

		private IContainer components = null;

		public AppBlocker()
		{
			InitializeComponent();
		}

		private void btnBlock_Click(object sender, EventArgs e)
		{
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer"))
				{
					// This DWORD flag turns the policy on. The entries themselves live in the
					// subkey of the same name, written next.
					registryKey.SetValue("DisallowRun", 1, RegistryValueKind.DWord);
				}
				using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer\\DisallowRun"))
				{
					// The value name is the lowercased full path, and that same string is shown in
					// the list. Remove deletes by the shown text, so the two must match.
					registryKey.SetValue(openFileDialog.FileName.ToLower(), Path.GetFileName(openFileDialog.FileName), RegistryValueKind.String);
				}
				AppBlockerList.Items.Add(openFileDialog.FileName.ToLower());
				openFileDialog.FileName = string.Empty;
			}
		}

		private void LoadBlockedApplications()
		{
			AppBlockerList.Items.Clear();
			try
			{
				using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\explorer\\DisallowRun"))
				{
					// If the subkey does not exist, OpenSubKey gives null and the resulting
					// exception is swallowed, leaving the list empty.
					AppBlockerList.Items.AddRange(registryKey.GetValueNames());
				}
			}
			catch
			{
			}
		}

		private void AppBlocker_Load(object sender, EventArgs e)
		{
			LoadBlockedApplications();
			// Only adding is disabled. Removing existing entries stays available.
			if (!Program.IsActivated && Program.IsExpired)
			{
				btnBlock.Enabled = false;
			}
		}

		private void btnUnBlock_Click(object sender, EventArgs e)
		{
			foreach (object checkedItem in AppBlockerList.CheckedItems)
			{
				using (RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\Explorer\\DisallowRun"))
				{
					// Passing false means an entry that is already gone causes no exception.
					registryKey.DeleteValue(checkedItem.ToString(), false);
				}
			}
			// The list is rebuilt from the registry rather than edited in place, so it shows what
			// actually remains.
			LoadBlockedApplications();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AppBlocker));
			AppBlockerList = new System.Windows.Forms.CheckedListBox();
			panel2 = new System.Windows.Forms.Panel();
			btnUnBlock = new System.Windows.Forms.Button();
			btnBlock = new System.Windows.Forms.Button();
			openFileDialog = new System.Windows.Forms.OpenFileDialog();
			label2 = new System.Windows.Forms.Label();
			grpApplication = new System.Windows.Forms.GroupBox();
			pnlHeader = new System.Windows.Forms.Panel();
			panel2.SuspendLayout();
			grpApplication.SuspendLayout();
			SuspendLayout();
			AppBlockerList.BorderStyle = System.Windows.Forms.BorderStyle.None;
			AppBlockerList.CheckOnClick = true;
			AppBlockerList.Dock = System.Windows.Forms.DockStyle.Fill;
			AppBlockerList.Font = new System.Drawing.Font("Segoe UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			AppBlockerList.ForeColor = System.Drawing.Color.Black;
			AppBlockerList.FormattingEnabled = true;
			AppBlockerList.Location = new System.Drawing.Point(3, 18);
			AppBlockerList.Name = "AppBlockerList";
			AppBlockerList.Size = new System.Drawing.Size(326, 258);
			AppBlockerList.TabIndex = 0;
			AppBlockerList.UseCompatibleTextRendering = true;
			panel2.Controls.Add(btnUnBlock);
			panel2.Controls.Add(btnBlock);
			panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			panel2.Location = new System.Drawing.Point(0, 352);
			panel2.Name = "panel2";
			panel2.Size = new System.Drawing.Size(340, 36);
			panel2.TabIndex = 1;
			btnUnBlock.Location = new System.Drawing.Point(148, 4);
			btnUnBlock.Name = "btnUnBlock";
			btnUnBlock.Size = new System.Drawing.Size(88, 28);
			btnUnBlock.TabIndex = 1;
			btnUnBlock.Text = "&Remove";
			btnUnBlock.UseVisualStyleBackColor = true;
			btnUnBlock.Click += new System.EventHandler(btnUnBlock_Click);
			btnBlock.Location = new System.Drawing.Point(244, 4);
			btnBlock.Name = "btnBlock";
			btnBlock.Size = new System.Drawing.Size(88, 28);
			btnBlock.TabIndex = 0;
			btnBlock.Text = "&Add";
			btnBlock.UseVisualStyleBackColor = true;
			btnBlock.Click += new System.EventHandler(btnBlock_Click);
			openFileDialog.Filter = "Applications|*.exe";
			openFileDialog.Title = "Select an application to block.";
			label2.Location = new System.Drawing.Point(4, 41);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(331, 36);
			label2.TabIndex = 53;
			label2.Text = "Restrict access to programs by adding them to the list of blocked applications.";
			grpApplication.Controls.Add(AppBlockerList);
			grpApplication.Font = new System.Drawing.Font("Segoe UI", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			grpApplication.ForeColor = System.Drawing.Color.Black;
			grpApplication.Location = new System.Drawing.Point(4, 71);
			grpApplication.Name = "grpApplication";
			grpApplication.Size = new System.Drawing.Size(332, 279);
			grpApplication.TabIndex = 54;
			grpApplication.TabStop = false;
			grpApplication.Text = "Blocked Applications";
			pnlHeader.BackgroundImage = Resources2.ImageResources.ABHeader;
			pnlHeader.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
			pnlHeader.Location = new System.Drawing.Point(0, 0);
			pnlHeader.Name = "pnlHeader";
			pnlHeader.Size = new System.Drawing.Size(340, 38);
			pnlHeader.TabIndex = 55;
			AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			BackColor = System.Drawing.Color.White;
			BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
			ClientSize = new System.Drawing.Size(340, 388);
			Controls.Add(grpApplication);
			Controls.Add(pnlHeader);
			Controls.Add(panel2);
			Controls.Add(label2);
			DoubleBuffered = true;
			Font = new System.Drawing.Font("Segoe UI", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "AppBlocker";
			ShowInTaskbar = false;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			Text = "Application Blocker";
			Load += new System.EventHandler(AppBlocker_Load);
			panel2.ResumeLayout(false);
			grpApplication.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
