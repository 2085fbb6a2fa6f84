/*
 * A dialog that takes a folder path, typed or picked with the folder browser, and a base name,
 * then renames the files directly in that folder to the base name plus a 1-based number, keeping
 * each file's extension. The Browse button only fills txtFolder, and the Rename handler reads both
 * text boxes when clicked, so either box can also be edited by hand. On load the Rename button is
 * disabled when Program reports an expired trial on a copy that is not activated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Launcher;
using Resources2;

namespace App.Folders
{
	/// <summary>
	/// Renames the files of one folder to a new name followed by a running number.
	/// </summary>
	internal sealed class Batch_IT : Form
	{
		private Label lblLogo;

		private Label label1;

		private TextBox txtFolder;

		private Button btnBrowse;

		private Label label2;

		private TextBox txtName;

		private Button btnRename;

		private FolderBrowserDialog folderBrowserDialog;

		private IContainer components = null;

		public Batch_IT()
		{
			InitializeComponent();
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
			{
				txtFolder.Text = folderBrowserDialog.SelectedPath;
			}
		}

		/// <summary>
		/// Files directly in the folder, desktop.ini left out, are renamed in the order of their
		/// old names; a file whose target name exists is skipped.
		/// </summary>
		private void btnRename_Click(object sender, EventArgs e)
		{
			string name = txtName.Text.Trim();
			string folder = txtFolder.Text.Trim();
			if (name.Length == 0)
			{
				MessageBox.Show("Please enter a new name.", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			if (!Directory.Exists(folder))
			{
				MessageBox.Show("Directory \"" + folder + "\" does not exist.", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			List<string> files = new List<string>();
			// The file list is read once before any move, so files renamed in the loop are not
			// seen again.
			foreach (string file in Directory.GetFiles(folder))
			{
				// The comparison ignores case, so "Desktop.ini" is left out as well.
				if (string.Compare(Path.GetFileName(file), "desktop.ini", true) != 0)
				{
					files.Add(file);
				}
			}
			// Sorting fixes the numbering: "b.txt" and "A.jpg" sort to "A.jpg" then "b.txt" and
			// become name1.jpg and name2.txt.
			files.Sort(StringComparer.OrdinalIgnoreCase);
			int count = 0;
			for (int i = 0; i < files.Count; i++)
			{
				// The number comes from the position i, not from count, so a skipped file still
				// uses up its number.
				string target = Path.Combine(folder, name + (i + 1) + Path.GetExtension(files[i]));
				// A file already named as its own target, such as "name1.jpg" in first place,
				// counts as existing and is skipped without being counted.
				if (!File.Exists(target))
				{
					File.Move(files[i], target);
					count++;
				}
			}
			MessageBox.Show(count + " file(s) renamed.", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		private void Batch_IT_Load(object sender, EventArgs e)
		{
			if (!Program.IsActivated && Program.IsExpired)
			{
				btnRename.Enabled = false;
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
			lblLogo = new Label();
			label1 = new Label();
			txtFolder = new TextBox();
			btnBrowse = new Button();
			label2 = new Label();
			txtName = new TextBox();
			btnRename = new Button();
			folderBrowserDialog = new FolderBrowserDialog();
			SuspendLayout();
			lblLogo.Image = ImageResources.BatchITLogo;
			lblLogo.Location = new Point(8, 8);
			lblLogo.Name = "lblLogo";
			lblLogo.Size = new Size(48, 48);
			label1.Location = new Point(64, 12);
			label1.Name = "label1";
			label1.Size = new Size(70, 20);
			label1.Text = "Folder:";
			txtFolder.Location = new Point(136, 10);
			txtFolder.Name = "txtFolder";
			txtFolder.Size = new Size(200, 22);
			txtFolder.TabIndex = 0;
			btnBrowse.Image = ImageResources.BrowseFolder;
			btnBrowse.ImageAlign = ContentAlignment.MiddleLeft;
			btnBrowse.Location = new Point(342, 8);
			btnBrowse.Name = "btnBrowse";
			btnBrowse.Size = new Size(88, 26);
			btnBrowse.TabIndex = 1;
			btnBrowse.Text = "&Browse...";
			btnBrowse.UseVisualStyleBackColor = true;
			btnBrowse.Click += new EventHandler(btnBrowse_Click);
			label2.Location = new Point(64, 44);
			label2.Name = "label2";
			label2.Size = new Size(70, 20);
			label2.Text = "New name:";
			txtName.Location = new Point(136, 42);
			txtName.Name = "txtName";
			txtName.Size = new Size(200, 22);
			txtName.TabIndex = 2;
			btnRename.Location = new Point(342, 78);
			btnRename.Name = "btnRename";
			btnRename.Size = new Size(88, 28);
			btnRename.TabIndex = 3;
			btnRename.Text = "&Rename";
			btnRename.UseVisualStyleBackColor = true;
			btnRename.Click += new EventHandler(btnRename_Click);
			folderBrowserDialog.Description = "Select a folder to rename its files...";
			folderBrowserDialog.ShowNewFolderButton = false;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.White;
			ClientSize = new Size(440, 116);
			Controls.Add(lblLogo);
			Controls.Add(label1);
			Controls.Add(txtFolder);
			Controls.Add(btnBrowse);
			Controls.Add(label2);
			Controls.Add(txtName);
			Controls.Add(btnRename);
			Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "Batch_IT";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Batch IT";
			Load += new EventHandler(Batch_IT_Load);
			ResumeLayout(false);
		}
	}
}
