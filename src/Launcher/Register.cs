/*
 * Collects a username and license code, checks the username with FolderUtils.IsValidEmail, and
 * runs activation through the ActivateSF service call on a background worker so the UI stays
 * responsive. btnVerify_Click disables the inputs and stores the trimmed values in userName and
 * registrationCode before starting the worker. The completion handler reads the shared
 * Program.IsActivated flag to either thank the user and close, or restore the inputs.
 * ComputeLicenseHash is a separate static helper tying a hash to the machine, the Windows user and
 * a password.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using App.Folders;
using Resources2;

namespace Launcher
{
	internal sealed class Register : Form
	{
		public Register()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Hashes the machine name, a fixed string, the password and the Windows user name as UTF-8
		/// with SHA-1. Each of the 20 bytes becomes two hex digits, so the result is always 40
		/// uppercase characters; byte 0x0A gives "0a", then "0A" after ToUpper.
		/// </summary>
		internal static string ComputeLicenseHash(string password)
		{
			SHA1Managed sha1Managed = new SHA1Managed();
			StringBuilder stringBuilder = new StringBuilder();
			byte[] array = sha1Managed.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "SALT_PLACEHOLDER" + password + Environment.UserName));
			for (int i = 0; i < array.Length; i++)
			{
				byte b = array[i];
				stringBuilder.Append(b.ToString("x2"));
			}
			sha1Managed.Clear();
			return stringBuilder.ToString().ToUpper();
		}

		private void btnPurchase_Click(object sender, EventArgs e)
		{
			Process.Start(Program.OrderURL);
		}

		private void btnVerify_Click(object sender, EventArgs e)
		{
			TextBox textBox = txtRegCode;
			TextBox textBox2 = txtUser;
			// The inputs stay disabled until the invalid-input branch below or the completion
			// handler re-enables them, so a second click cannot start the worker while it is busy.
			btnVerify.Enabled = false;
			textBox2.Enabled = false;
			textBox.Enabled = false;
			userName = txtUser.Text.Trim();
			registrationCode = txtRegCode.Text.Trim();
			if (FolderUtils.IsValidEmail(txtUser.Text))
			{
				lblTitle.Visible = false;
				pnlProgress.Visible = true;
				backgroundWorker.RunWorkerAsync();
				return;
			}
			MessageBox.Show("Invalid username or registration code!", Application.ProductName + " Registration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			pnlProgress.Visible = false;
			lblTitle.Visible = true;
			Button button = btnVerify;
			TextBox textBox3 = txtRegCode;
			txtUser.Enabled = true;
			textBox3.Enabled = true;
			button.Enabled = true;
			btnPurchase.Focus();
		}

		private void backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			try
			{
				// Any exception is swallowed, which leaves Program.IsActivated at its previous
				// value for the completion handler to read.
				Program.IsActivated = new SecureFolder.CaltaLixServer.CaltaLixServices().ActivateSF(userName, registrationCode);
			}
			catch
			{
			}
		}

		private void Register_Load(object sender, EventArgs e)
		{
		}

		private void backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (Program.IsActivated)
			{
				MessageBox.Show("Thank you for registering Secure Folder!", Program.ApplicationVersion + " Registration", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				Close();
				return;
			}
			// A failed activation shows an error only when a network is available; offline, the
			// form just restores its inputs.
			if (new Microsoft.VisualBasic.Devices.Network().IsAvailable)
			{
				MessageBox.Show("Invalid username or registration code!", Program.ApplicationVersion + " Registration", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
			pnlProgress.Visible = false;
			lblTitle.Visible = true;
			Button button = btnVerify;
			TextBox textBox = txtRegCode;
			txtUser.Enabled = true;
			textBox.Enabled = true;
			button.Enabled = true;
			btnPurchase.Focus();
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
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(Register));
			this.label1 = new Label();
			this.label2 = new Label();
			this.txtUser = new TextBox();
			this.ctxNone = new ContextMenuStrip(this.components);
			this.txtRegCode = new TextBox();
			this.pnlRegCode = new Panel();
			this.btnVerify = new Button();
			this.btnPurchase = new Button();
			this.label3 = new Label();
			this.toolTip = new ToolTip(this.components);
			this.label4 = new Label();
			this.label5 = new Label();
			this.label6 = new Label();
			this.pnlProgress = new Panel();
			this.backgroundWorker = new BackgroundWorker();
			this.lblTitle = new Label();
			this.pnlRegCode.SuspendLayout();
			this.pnlProgress.SuspendLayout();
			base.SuspendLayout();
			this.label1.AutoSize = true;
			this.label1.Font = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.label1.Location = new Point(32, 12);
			this.label1.Name = "label1";
			this.label1.Size = new Size(62, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Username:";
			this.label2.AutoSize = true;
			this.label2.Font = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.label2.Location = new Point(16, 41);
			this.label2.Name = "label2";
			this.label2.Size = new Size(78, 13);
			this.label2.TabIndex = 1;
			this.label2.Text = "License Code:";
			this.txtUser.CharacterCasing = CharacterCasing.Lower;
			this.txtUser.ContextMenuStrip = this.ctxNone;
			this.txtUser.Font = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.txtUser.ForeColor = Color.Black;
			this.txtUser.Location = new Point(96, 9);
			this.txtUser.MaxLength = 100;
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new Size(237, 22);
			this.txtUser.TabIndex = 1;
			this.toolTip.SetToolTip(this.txtUser, "Enter your username.");
			this.txtUser.WordWrap = false;
			this.ctxNone.Name = "ctxNone";
			this.ctxNone.Size = new Size(61, 4);
			this.txtRegCode.ContextMenuStrip = this.ctxNone;
			this.txtRegCode.Font = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.txtRegCode.ForeColor = Color.Black;
			this.txtRegCode.Location = new Point(96, 39);
			this.txtRegCode.MaxLength = 500;
			this.txtRegCode.Name = "txtRegCode";
			this.txtRegCode.Size = new Size(237, 22);
			this.txtRegCode.TabIndex = 2;
			this.toolTip.SetToolTip(this.txtRegCode, "Enter your registration code.");
			this.txtRegCode.WordWrap = false;
			this.pnlRegCode.BackColor = Color.White;
			this.pnlRegCode.Controls.Add(this.btnVerify);
			this.pnlRegCode.Controls.Add(this.btnPurchase);
			this.pnlRegCode.Controls.Add(this.txtUser);
			this.pnlRegCode.Controls.Add(this.txtRegCode);
			this.pnlRegCode.Controls.Add(this.label1);
			this.pnlRegCode.Controls.Add(this.label2);
			this.pnlRegCode.Dock = DockStyle.Bottom;
			this.pnlRegCode.Location = new Point(0, 77);
			this.pnlRegCode.Name = "pnlRegCode";
			this.pnlRegCode.Size = new Size(348, 115);
			this.pnlRegCode.TabIndex = 5;
			this.btnVerify.Font = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.btnVerify.ForeColor = Color.Black;
			this.btnVerify.Image = ImageResources.RegisterSuccess;
			this.btnVerify.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnVerify.Location = new Point(190, 71);
			this.btnVerify.Name = "btnVerify";
			this.btnVerify.Size = new Size(143, 36);
			this.btnVerify.TabIndex = 4;
			this.btnVerify.Text = "&Register";
			this.toolTip.SetToolTip(this.btnVerify, "Register!");
			this.btnVerify.UseVisualStyleBackColor = true;
			this.btnVerify.Click += new EventHandler(this.btnVerify_Click);
			this.btnPurchase.Font = new Font("Segoe UI", 8.25f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.btnPurchase.ForeColor = Color.Black;
			this.btnPurchase.Image = ImageResources.Update;
			this.btnPurchase.ImageAlign = ContentAlignment.MiddleLeft;
			this.btnPurchase.Location = new Point(17, 71);
			this.btnPurchase.Name = "btnPurchase";
			this.btnPurchase.Size = new Size(143, 36);
			this.btnPurchase.TabIndex = 3;
			this.btnPurchase.Text = "&Purchase Online";
			this.toolTip.SetToolTip(this.btnPurchase, "Visit purchase webpage.");
			this.btnPurchase.UseVisualStyleBackColor = true;
			this.btnPurchase.Click += new EventHandler(this.btnPurchase_Click);
			this.label3.Image = ImageResources.SFRegister;
			this.label3.Location = new Point(9, 9);
			this.label3.Name = "label3";
			this.label3.Size = new Size(35, 37);
			this.label3.TabIndex = 14;
			this.toolTip.BackColor = Color.White;
			this.toolTip.ForeColor = Color.Black;
			this.label4.Image = ImageResources.ServerLogo;
			this.label4.Location = new Point(32, 0);
			this.label4.Name = "label4";
			this.label4.Size = new Size(35, 37);
			this.label4.TabIndex = 15;
			this.label5.Image = ImageResources.Server;
			this.label5.Location = new Point(134, 0);
			this.label5.Name = "label5";
			this.label5.Size = new Size(35, 37);
			this.label5.TabIndex = 16;
			this.label6.Image = ImageResources.loadingGif;
			this.label6.Location = new Point(67, 1);
			this.label6.Name = "label6";
			this.label6.Size = new Size(67, 37);
			this.label6.TabIndex = 17;
			this.pnlProgress.Controls.Add(this.label5);
			this.pnlProgress.Controls.Add(this.label6);
			this.pnlProgress.Controls.Add(this.label4);
			this.pnlProgress.Location = new Point(74, 34);
			this.pnlProgress.Name = "pnlProgress";
			this.pnlProgress.Size = new Size(200, 41);
			this.pnlProgress.TabIndex = 18;
			this.pnlProgress.Visible = false;
			this.backgroundWorker.DoWork += new DoWorkEventHandler(this.backgroundWorker_DoWork);
			this.backgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.backgroundWorker_RunWorkerCompleted);
			this.lblTitle.Image = ImageResources.SFTitle;
			this.lblTitle.Location = new Point(69, 43);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new Size(211, 23);
			this.lblTitle.TabIndex = 49;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = Color.White;
			this.BackgroundImage = ImageResources.HeaderTop;
			this.BackgroundImageLayout = ImageLayout.None;
			base.ClientSize = new Size(348, 192);
			base.Controls.Add(this.lblTitle);
			base.Controls.Add(this.pnlProgress);
			base.Controls.Add(this.label3);
			base.Controls.Add(this.pnlRegCode);
			base.DoubleBuffered = true;
			base.Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.Icon = (Icon)componentResourceManager.GetObject("$this.Icon");
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = "Register";
			base.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "Register Secure Folder";
			base.Load += new EventHandler(this.Register_Load);
			this.pnlRegCode.ResumeLayout(false);
			this.pnlRegCode.PerformLayout();
			this.pnlProgress.ResumeLayout(false);
			base.ResumeLayout(false);
		}

		private string userName;

		private string registrationCode;

		private Label label1;

		private Label label2;

		private TextBox txtUser;

		private TextBox txtRegCode;

		private Panel pnlRegCode;

		private Button btnVerify;

		private Button btnPurchase;

		private ToolTip toolTip;

		private Label label3;

		private Label label4;

		private Label label5;

		private Label label6;

		private Panel pnlProgress;

		private BackgroundWorker backgroundWorker;

		private Label lblTitle;

		private ContextMenuStrip ctxNone;

		private System.ComponentModel.IContainer components = null;
	}
}
