using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Launcher;
using Resources2;

namespace ns4
{
	/// <summary>
	/// Blocks websites by pointing them at 127.0.0.1 in the Windows hosts file.
	/// </summary>
	internal sealed class WebBlocker : Form
	{
		private Panel pnlHeader;

		private Label label2;

		private GroupBox grpWebsites;

		private CheckedListBox WebBlockerList;

		private Panel panel2;

		private TextBox txtSite;

		private Button btnBlock;

		private Button btnUnBlock;

		private IContainer components = null;

		public WebBlocker()
		{
			InitializeComponent();
		}

		internal static string HostsFile
		{
			get
			{
				return Path.Combine(Environment.SystemDirectory, "drivers\\etc\\hosts");
			}
		}

		/// <summary>
		/// The site a line "127.0.0.1 site" blocks, or null for any other line.
		/// </summary>
		private static string GetBlockedSite(string line)
		{
			string[] parts = line.Trim().Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length >= 2 && parts[0] == "127.0.0.1")
			{
				return parts[1].ToLower();
			}
			return null;
		}

		/// <summary>
		/// The hosts file's text, empty while it does not exist. (Under Mono, File.Exists misses a
		/// relative path with backslashes that opening it finds.)
		/// </summary>
		private static string ReadHostsFile()
		{
			try
			{
				return File.ReadAllText(HostsFile);
			}
			catch (FileNotFoundException)
			{
				return string.Empty;
			}
			catch (DirectoryNotFoundException)
			{
				return string.Empty;
			}
		}

		private static string[] ReadHostsLines()
		{
			// "\r\n" is tried before "\n", so files with either line ending split into the same
			// lines. Text ending in a break yields a final empty element.
			return ReadHostsFile().Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
		}

		private void LoadBlockedWebsites()
		{
			// The list is cleared first and deduplicated below, so a site blocked on several lines
			// shows once.
			WebBlockerList.Items.Clear();
			foreach (string line in ReadHostsLines())
			{
				string site = GetBlockedSite(line);
				if (site != null && !WebBlockerList.Items.Contains(site))
				{
					WebBlockerList.Items.Add(site);
				}
			}
		}

		private void WebBlocker_Load(object sender, EventArgs e)
		{
			LoadBlockedWebsites();
			// Only Add is disabled when the program is not activated and is expired, so existing
			// blocks can still be removed.
			if (!Program.IsActivated && Program.IsExpired)
			{
				btnBlock.Enabled = false;
			}
		}

		private void btnBlock_Click(object sender, EventArgs e)
		{
			// Lowercased so the duplicate check matches the lowercased entries from
			// GetBlockedSite.
			string site = txtSite.Text.Trim().ToLower();
			if (site.Length == 0)
			{
				MessageBox.Show("Please enter a website to block.", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			if (WebBlockerList.Items.Contains(site))
			{
				MessageBox.Show("Website \"" + site + "\" is already blocked.", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				return;
			}
			string text = ReadHostsFile();
			// A last line without its line break gets one before the new line.
			string separator = text.Length > 0 && !text.EndsWith("\n") ? Environment.NewLine : string.Empty;
			File.AppendAllText(HostsFile, separator + "127.0.0.1 " + site + Environment.NewLine);
			txtSite.Clear();
			LoadBlockedWebsites();
		}

		private void btnUnBlock_Click(object sender, EventArgs e)
		{
			List<string> sites = new List<string>();
			foreach (object checkedItem in WebBlockerList.CheckedItems)
			{
				sites.Add(checkedItem.ToString());
			}
			if (sites.Count > 0)
			{
				// Every line that blocks no checked site stays as it was.
				List<string> lines = new List<string>();
				foreach (string line in ReadHostsLines())
				{
					// Lines that block nothing map to the empty string, which never matches
					// because GetBlockedSite never returns an empty site, so those lines are kept.
					// Every duplicate line for a checked site is dropped.
					if (!sites.Contains(GetBlockedSite(line) ?? string.Empty))
					{
						lines.Add(line);
					}
				}
				// Every line break is rewritten as Environment.NewLine, and a trailing empty
				// element keeps the final break.
				File.WriteAllText(HostsFile, string.Join(Environment.NewLine, lines.ToArray()));
			}
			LoadBlockedWebsites();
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
			label2 = new Label();
			grpWebsites = new GroupBox();
			WebBlockerList = new CheckedListBox();
			panel2 = new Panel();
			txtSite = new TextBox();
			btnBlock = new Button();
			btnUnBlock = new Button();
			grpWebsites.SuspendLayout();
			panel2.SuspendLayout();
			SuspendLayout();
			pnlHeader.BackgroundImage = ImageResources.WBHeader;
			pnlHeader.BackgroundImageLayout = ImageLayout.None;
			pnlHeader.Dock = DockStyle.Top;
			pnlHeader.Name = "pnlHeader";
			pnlHeader.Size = new Size(340, 38);
			label2.Location = new Point(4, 41);
			label2.Name = "label2";
			label2.Size = new Size(331, 28);
			label2.Text = "Restrict access to websites by adding them to the list of blocked websites.";
			WebBlockerList.BorderStyle = BorderStyle.None;
			WebBlockerList.CheckOnClick = true;
			WebBlockerList.Dock = DockStyle.Fill;
			WebBlockerList.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			WebBlockerList.FormattingEnabled = true;
			WebBlockerList.Name = "WebBlockerList";
			grpWebsites.Controls.Add(WebBlockerList);
			grpWebsites.Font = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			grpWebsites.Location = new Point(4, 71);
			grpWebsites.Name = "grpWebsites";
			grpWebsites.Size = new Size(332, 243);
			grpWebsites.TabStop = false;
			grpWebsites.Text = "Blocked Websites";
			txtSite.Location = new Point(8, 9);
			txtSite.Name = "txtSite";
			txtSite.Size = new Size(324, 22);
			txtSite.TabIndex = 0;
			btnUnBlock.Location = new Point(148, 38);
			btnUnBlock.Name = "btnUnBlock";
			btnUnBlock.Size = new Size(88, 28);
			btnUnBlock.TabIndex = 2;
			btnUnBlock.Text = "&Remove";
			btnUnBlock.UseVisualStyleBackColor = true;
			btnUnBlock.Click += new EventHandler(btnUnBlock_Click);
			btnBlock.Image = ImageResources.WBsmall;
			btnBlock.ImageAlign = ContentAlignment.MiddleLeft;
			btnBlock.Location = new Point(244, 38);
			btnBlock.Name = "btnBlock";
			btnBlock.Size = new Size(88, 28);
			btnBlock.TabIndex = 1;
			btnBlock.Text = "&Add";
			btnBlock.UseVisualStyleBackColor = true;
			btnBlock.Click += new EventHandler(btnBlock_Click);
			panel2.Controls.Add(txtSite);
			panel2.Controls.Add(btnUnBlock);
			panel2.Controls.Add(btnBlock);
			panel2.Dock = DockStyle.Bottom;
			panel2.Name = "panel2";
			panel2.Size = new Size(340, 72);
			AcceptButton = btnBlock;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.White;
			ClientSize = new Size(340, 388);
			Controls.Add(grpWebsites);
			Controls.Add(pnlHeader);
			Controls.Add(panel2);
			Controls.Add(label2);
			DoubleBuffered = true;
			Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "WebBlocker";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Website Blocker";
			Load += new EventHandler(WebBlocker_Load);
			grpWebsites.ResumeLayout(false);
			panel2.ResumeLayout(false);
			panel2.PerformLayout();
			ResumeLayout(false);
		}
	}
}
