/*
 * Reads and sets the WriteProtect DWORD under StorageDevicePolicies in HKEY_LOCAL_MACHINE and
 * shows the result as an icon and a sentence. Both buttons go through SetProtection, which writes
 * the value and then re-reads it through ShowState, so the display follows the registry rather
 * than the button pressed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Launcher;
using Microsoft.Win32;
using Resources2;

namespace ns4
{
	/// <summary>
	/// Blocks or allows writing to USB storage through the StorageDevicePolicies value WriteProtect
	/// (1 = blocked).
	/// </summary>
	internal sealed class WriteProtect : Form
	{
		private const string PolicyKey = "SYSTEM\\CurrentControlSet\\Control\\StorageDevicePolicies";

		private Label lblLogo;

		private Label lblState;

		private Label lblStatus;

		private Button btnProtect;

		private Button btnUnprotect;

		private IContainer components = null;

		public WriteProtect()
		{
			InitializeComponent();
		}

		internal static bool IsProtected()
		{
			// The key is opened read-only, and a missing key counts as unprotected.
			RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(PolicyKey);
			if (registryKey == null)
			{
				return false;
			}
			// A missing value reads as 0, and only exactly 1 counts as protected, so a stored 2
			// shows as allowed.
			return Convert.ToInt32(registryKey.GetValue("WriteProtect", 0)) == 1;
		}

		private void ShowState()
		{
			if (IsProtected())
			{
				lblState.Image = ImageResources.USBProtected;
				lblStatus.Text = "Writing to USB storage devices is blocked.";
			}
			else
			{
				lblState.Image = ImageResources.USBUnProtected;
				lblStatus.Text = "Writing to USB storage devices is allowed.";
			}
		}

		private void SetProtection(int value)
		{
			// CreateSubKey opens the key for writing and creates it if absent, which needs write
			// access to HKEY_LOCAL_MACHINE.
			Registry.LocalMachine.CreateSubKey(PolicyKey).SetValue("WriteProtect", value, RegistryValueKind.DWord);
			ShowState();
			MessageBox.Show((value == 1 ? "USB write protection enabled." : "USB write protection disabled.") + "\nPlug your USB devices in again for the change to take effect.", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		}

		private void WriteProtect_Load(object sender, EventArgs e)
		{
			ShowState();
			// Only protecting is disabled; unprotecting still works after expiry.
			if (!Program.IsActivated && Program.IsExpired)
			{
				// After expiry only protecting is refused, so a protected machine can still be
				// unprotected.
				btnProtect.Enabled = false;
			}
		}

		private void btnProtect_Click(object sender, EventArgs e)
		{
			SetProtection(1);
		}

		private void btnUnprotect_Click(object sender, EventArgs e)
		{
			SetProtection(0);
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
			lblState = new Label();
			lblStatus = new Label();
			btnProtect = new Button();
			btnUnprotect = new Button();
			SuspendLayout();
			lblLogo.Image = ImageResources.Usb;
			lblLogo.Location = new Point(8, 8);
			lblLogo.Name = "lblLogo";
			lblLogo.Size = new Size(48, 48);
			lblState.Location = new Point(64, 8);
			lblState.Name = "lblState";
			lblState.Size = new Size(48, 48);
			lblStatus.Location = new Point(120, 20);
			lblStatus.Name = "lblStatus";
			lblStatus.Size = new Size(220, 28);
			btnProtect.Image = ImageResources.USBProtect;
			btnProtect.ImageAlign = ContentAlignment.MiddleLeft;
			btnProtect.Location = new Point(64, 70);
			btnProtect.Name = "btnProtect";
			btnProtect.Size = new Size(110, 30);
			btnProtect.TabIndex = 0;
			btnProtect.Text = "&Protect";
			btnProtect.UseVisualStyleBackColor = true;
			btnProtect.Click += new EventHandler(btnProtect_Click);
			btnUnprotect.Image = ImageResources.UnProtect;
			btnUnprotect.ImageAlign = ContentAlignment.MiddleLeft;
			btnUnprotect.Location = new Point(184, 70);
			btnUnprotect.Name = "btnUnprotect";
			btnUnprotect.Size = new Size(110, 30);
			btnUnprotect.TabIndex = 1;
			btnUnprotect.Text = "&Unprotect";
			btnUnprotect.UseVisualStyleBackColor = true;
			btnUnprotect.Click += new EventHandler(btnUnprotect_Click);
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.White;
			ClientSize = new Size(348, 112);
			Controls.Add(lblLogo);
			Controls.Add(lblState);
			Controls.Add(lblStatus);
			Controls.Add(btnProtect);
			Controls.Add(btnUnprotect);
			Font = new Font("Segoe UI", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "WriteProtect";
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Write Protect USB";
			Load += new EventHandler(WriteProtect_Load);
			ResumeLayout(false);
		}
	}
}
