/*
 * Shows the mode dialog and hands its result back through two statics that the caller reads after
 * the form closes: SecureFolder.SelectedMode gets a bitmask (lock 1, hide 2, encrypt 4) and
 * FolderColor gets the icon slider value 1 to 4. Load restores the checkboxes from the saved
 * LastSelectedMode. Secure stores the new mask and persists settings. Cancel sets the mode to 0.
 */
using System;
using System.Windows.Forms;
using App.Folders;
using Launcher;
using Resources2;

namespace ns2
{
	/// <summary>
	/// Dialog that picks lock, hide and encrypt flags plus an icon colour, returning the choice
	/// through SecureFolder.SelectedMode and FolderColor.
	/// </summary>
	internal sealed class Modes : Form
	{
		public Modes()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The NTFS flag only enables or disables the lock box; Load later clears it when disabled.
		/// </summary>
		public Modes(bool NTFS) : this()
		{
			chkLock.Enabled = NTFS;
		}

		/// <summary>
		/// Cancel doesn't reset this, so it keeps any value set by scrolling.
		/// </summary>
		internal static int FolderColor { get; set; }

		private int GetSelectedMode()
		{
			// Sums the bits, e.g. lock plus encrypt gives 1 + 4 = 5.
			int mode = 0;
			if (chkLock.Checked) mode++;
			if (chkHide.Checked) mode += 2;
			if (chkEncrypt.Checked) mode += 4;
			return mode;
		}

		private void Modes_Load(object sender, EventArgs e)
		{
			// Moves the mouse pointer 30 by 25 pixels into the Secure button.
			Cursor.Position = new System.Drawing.Point(Location.X + btnSecure.Location.X + 30, Location.Y + btnSecure.Location.Y + 25);
			chkLock.Select();
			// Setting Value in code raises no Scroll, so FolderColor stays unchanged until the
			// user scrolls or presses Secure.
			trackBar1.Value = 1;
			switch (Program.ApplicationSettings.LastSelectedMode)
			{
				case 1: chkLock.Checked = true; chkHide.Checked = false; chkEncrypt.Checked = false; break;
				case 2: chkLock.Checked = false; chkHide.Checked = true; chkEncrypt.Checked = false; break;
				// Catches 0, 3 and any unlisted value, giving lock plus hide.
				default: chkHide.Checked = true; chkLock.Checked = true; chkEncrypt.Checked = false; break;
				case 4: chkLock.Checked = false; chkHide.Checked = false; chkEncrypt.Checked = true; break;
				case 5: chkLock.Checked = true; chkHide.Checked = false; chkEncrypt.Checked = true; break;
				case 6: chkEncrypt.Checked = true; chkHide.Checked = true; chkLock.Checked = false; break;
				case 7: chkLock.Checked = true; chkHide.Checked = true; chkEncrypt.Checked = true; break;
			}
			// A disabled lock box (not NTFS) stays clear, so the saved mask cannot choose lock.
			chkLock.Checked = chkLock.Checked && chkLock.Enabled;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			SecureFolder.SelectedMode = 0;
			Close();
		}

		private void btnSecure_Click(object sender, EventArgs e)
		{
			// The mask must be assigned before SaveSettings so the new choice is persisted.
			Program.ApplicationSettings.LastSelectedMode = SecureFolder.SelectedMode = GetSelectedMode();
			FolderUtils.SaveSettings();
			FolderColor = trackBar1.Value;
			Close();
		}

		private void trackBar1_Scroll(object sender, EventArgs e)
		{
			switch (trackBar1.Value)
			{
				// Cases 1 to 4 match the slider's Minimum and Maximum.
				case 1: lblLogo.Image = ImageResources.ixYellow; break;
				case 2: lblLogo.Image = ImageResources.ixBlue; break;
				case 3: lblLogo.Image = ImageResources.ixGreen; break;
				case 4: lblLogo.Image = ImageResources.ixGrey; break;
			}
			FolderColor = trackBar1.Value;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			tableLayoutPanel1 = new TableLayoutPanel();
			panel1 = new Panel();
			tableLayoutPanel2 = new TableLayoutPanel();
			panel2 = new Panel();
			panel3 = new Panel();
			btnCancel = new Button();
			btnSecure = new Button();
			label4 = new Label();
			label3 = new Label();
			label2 = new Label();
			groupBox1 = new GroupBox();
			chkLock = new CheckBox();
			lblLogo = new Label();
			label10 = new Label();
			trackBar1 = new TrackBar();
			chkHide = new CheckBox();
			label1 = new Label();
			chkEncrypt = new CheckBox();
			toolTip = new ToolTip(components);
			tableLayoutPanel1.SuspendLayout();
			panel1.SuspendLayout();
			tableLayoutPanel2.SuspendLayout();
			panel2.SuspendLayout();
			groupBox1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)trackBar1).BeginInit();
			SuspendLayout();
			tableLayoutPanel1.BackColor = System.Drawing.Color.DarkGray;
			tableLayoutPanel1.CellBorderStyle = TableLayoutPanelCellBorderStyle.Single;
			tableLayoutPanel1.ColumnCount = 1;
			tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			tableLayoutPanel1.Controls.Add(panel1, 0, 0);
			tableLayoutPanel1.Dock = DockStyle.Fill;
			tableLayoutPanel1.ForeColor = System.Drawing.Color.Black;
			tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 1;
			tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
			tableLayoutPanel1.Size = new System.Drawing.Size(307, 211);
			tableLayoutPanel1.TabIndex = 1;
			panel1.Controls.Add(tableLayoutPanel2);
			panel1.Dock = DockStyle.Fill;
			panel1.Location = new System.Drawing.Point(4, 4);
			panel1.Name = "panel1";
			panel1.Size = new System.Drawing.Size(299, 203);
			panel1.TabIndex = 0;
			tableLayoutPanel2.BackColor = System.Drawing.Color.DarkGray;
			tableLayoutPanel2.ColumnCount = 1;
			tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
			tableLayoutPanel2.Controls.Add(panel2, 0, 0);
			tableLayoutPanel2.Dock = DockStyle.Fill;
			tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel2.Name = "tableLayoutPanel2";
			tableLayoutPanel2.RowCount = 1;
			tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 50f));
			tableLayoutPanel2.Size = new System.Drawing.Size(299, 203);
			tableLayoutPanel2.TabIndex = 0;
			panel2.BackColor = System.Drawing.Color.White;
			panel2.Controls.Add(btnCancel);
			panel2.Controls.Add(btnSecure);
			panel2.Controls.Add(panel3);
			panel2.Controls.Add(label4);
			panel2.Controls.Add(label3);
			panel2.Controls.Add(label2);
			panel2.Controls.Add(groupBox1);
			panel2.Dock = DockStyle.Fill;
			panel2.Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			panel2.Location = new System.Drawing.Point(3, 3);
			panel2.Name = "panel2";
			panel2.Size = new System.Drawing.Size(293, 197);
			panel2.TabIndex = 0;
			panel3.BackColor = System.Drawing.Color.DarkGray;
			panel3.Dock = DockStyle.Bottom;
			panel3.Location = new System.Drawing.Point(0, 155);
			panel3.Name = "panel3";
			panel3.Size = new System.Drawing.Size(293, 42);
			panel3.TabIndex = 44;
			btnCancel.BackColor = System.Drawing.Color.WhiteSmoke;
			btnCancel.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
			btnCancel.FlatAppearance.MouseDownBackColor = System.Drawing.Color.DimGray;
			btnCancel.FlatAppearance.MouseOverBackColor = System.Drawing.Color.DarkGray;
			btnCancel.FlatStyle = FlatStyle.Flat;
			btnCancel.ForeColor = System.Drawing.Color.FromArgb(20, 20, 20);
			btnCancel.Location = new System.Drawing.Point(162, 165);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new System.Drawing.Size(98, 30);
			btnCancel.TabIndex = 5;
			btnCancel.Text = "&Cancel";
			btnCancel.UseVisualStyleBackColor = false;
			btnCancel.Click += btnCancel_Click;
			btnSecure.BackColor = System.Drawing.Color.WhiteSmoke;
			btnSecure.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
			btnSecure.FlatAppearance.MouseDownBackColor = System.Drawing.Color.DimGray;
			btnSecure.FlatAppearance.MouseOverBackColor = System.Drawing.Color.DarkGray;
			btnSecure.FlatStyle = FlatStyle.Flat;
			btnSecure.ForeColor = System.Drawing.Color.FromArgb(20, 20, 20);
			btnSecure.Image = ImageResources.Secure;
			btnSecure.Location = new System.Drawing.Point(42, 165);
			btnSecure.Name = "btnSecure";
			btnSecure.Size = new System.Drawing.Size(98, 30);
			btnSecure.TabIndex = 4;
			btnSecure.Text = "&Secure";
			btnSecure.TextImageRelation = TextImageRelation.ImageBeforeText;
			btnSecure.UseVisualStyleBackColor = false;
			btnSecure.Click += btnSecure_Click;
			label4.AutoSize = true;
			label4.BackColor = System.Drawing.Color.Transparent;
			label4.Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			label4.ForeColor = System.Drawing.Color.FromArgb(20, 20, 20);
			label4.Location = new System.Drawing.Point(9, 127);
			label4.Name = "label4";
			label4.Size = new System.Drawing.Size(250, 14);
			label4.TabIndex = 43;
			label4.Text = "Encrypt : Encrypt files with 256-bit AES encryption";
			label3.AutoSize = true;
			label3.BackColor = System.Drawing.Color.Transparent;
			label3.Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			label3.ForeColor = System.Drawing.Color.FromArgb(20, 20, 20);
			label3.Location = new System.Drawing.Point(9, 109);
			label3.Name = "label3";
			label3.Size = new System.Drawing.Size(182, 14);
			label3.TabIndex = 42;
			label3.Text = "Hide : Hides folder from File Explorer";
			label2.AutoSize = true;
			label2.BackColor = System.Drawing.Color.Transparent;
			label2.Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
			label2.ForeColor = System.Drawing.Color.FromArgb(20, 20, 20);
			label2.Location = new System.Drawing.Point(9, 91);
			label2.Name = "label2";
			label2.Size = new System.Drawing.Size(251, 14);
			label2.TabIndex = 41;
			label2.Text = "Lock : Prevent view, copy, move && delete on folder";
			groupBox1.BackColor = System.Drawing.Color.Transparent;
			groupBox1.Controls.Add(chkLock);
			groupBox1.Controls.Add(lblLogo);
			groupBox1.Controls.Add(label10);
			groupBox1.Controls.Add(trackBar1);
			groupBox1.Controls.Add(chkHide);
			groupBox1.Controls.Add(label1);
			groupBox1.Controls.Add(chkEncrypt);
			groupBox1.Location = new System.Drawing.Point(7, 1);
			groupBox1.Name = "groupBox1";
			groupBox1.Size = new System.Drawing.Size(278, 82);
			groupBox1.TabIndex = 41;
			groupBox1.TabStop = false;
			chkLock.BackColor = System.Drawing.Color.Transparent;
			chkLock.Checked = true;
			chkLock.CheckState = CheckState.Checked;
			chkLock.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Lime;
			chkLock.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Green;
			chkLock.Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			chkLock.ForeColor = System.Drawing.Color.FromArgb(20, 20, 20);
			chkLock.Location = new System.Drawing.Point(58, 13);
			chkLock.Name = "chkLock";
			chkLock.Size = new System.Drawing.Size(58, 24);
			chkLock.TabIndex = 1;
			chkLock.Text = "&Lock";
			toolTip.SetToolTip(chkLock, "Lock a folder.");
			chkLock.UseCompatibleTextRendering = true;
			chkLock.UseVisualStyleBackColor = true;
			lblLogo.Image = ImageResources.ixYellow;
			lblLogo.Location = new System.Drawing.Point(239, 42);
			lblLogo.Name = "lblLogo";
			lblLogo.Size = new System.Drawing.Size(32, 33);
			lblLogo.TabIndex = 40;
			label10.AutoSize = true;
			label10.BackColor = System.Drawing.Color.Transparent;
			label10.Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			label10.ForeColor = System.Drawing.Color.FromArgb(20, 20, 20);
			label10.Location = new System.Drawing.Point(5, 18);
			label10.Name = "label10";
			label10.Size = new System.Drawing.Size(41, 14);
			label10.TabIndex = 37;
			label10.Text = "Mode:";
			trackBar1.AutoSize = false;
			trackBar1.BackColor = System.Drawing.Color.White;
			trackBar1.LargeChange = 1;
			trackBar1.Location = new System.Drawing.Point(51, 47);
			trackBar1.Maximum = 4;
			trackBar1.Minimum = 1;
			trackBar1.Name = "trackBar1";
			trackBar1.Size = new System.Drawing.Size(186, 30);
			trackBar1.TabIndex = 39;
			trackBar1.Value = 1;
			trackBar1.Scroll += trackBar1_Scroll;
			chkHide.BackColor = System.Drawing.Color.Transparent;
			chkHide.Checked = true;
			chkHide.CheckState = CheckState.Checked;
			chkHide.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Lime;
			chkHide.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Green;
			chkHide.Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			chkHide.ForeColor = System.Drawing.Color.FromArgb(20, 20, 20);
			chkHide.Location = new System.Drawing.Point(130, 13);
			chkHide.Name = "chkHide";
			chkHide.Size = new System.Drawing.Size(55, 24);
			chkHide.TabIndex = 2;
			chkHide.Text = "&Hide";
			toolTip.SetToolTip(chkHide, "Hide folder from Windows explorer.");
			chkHide.UseCompatibleTextRendering = true;
			chkHide.UseVisualStyleBackColor = true;
			label1.AutoSize = true;
			label1.BackColor = System.Drawing.Color.Transparent;
			label1.Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			label1.ForeColor = System.Drawing.Color.FromArgb(20, 20, 20);
			label1.Location = new System.Drawing.Point(13, 51);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(33, 14);
			label1.TabIndex = 38;
			label1.Text = "Icon:";
			chkEncrypt.BackColor = System.Drawing.Color.Transparent;
			chkEncrypt.CausesValidation = false;
			chkEncrypt.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Lime;
			chkEncrypt.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Green;
			chkEncrypt.Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			chkEncrypt.ForeColor = System.Drawing.Color.FromArgb(20, 20, 20);
			chkEncrypt.Location = new System.Drawing.Point(199, 13);
			chkEncrypt.Name = "chkEncrypt";
			chkEncrypt.Size = new System.Drawing.Size(72, 24);
			chkEncrypt.TabIndex = 3;
			chkEncrypt.Text = "&Encrypt";
			toolTip.SetToolTip(chkEncrypt, "Encrypt files with 256-Bit AES Encryption.");
			chkEncrypt.UseCompatibleTextRendering = true;
			chkEncrypt.UseVisualStyleBackColor = true;
			base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			BackColor = System.Drawing.Color.White;
			BackgroundImageLayout = ImageLayout.Stretch;
			base.ClientSize = new System.Drawing.Size(307, 211);
			Controls.Add(tableLayoutPanel1);
			DoubleBuffered = true;
			FormBorderStyle = FormBorderStyle.None;
			MaximizeBox = false;
			MinimizeBox = false;
			base.Name = "Modes";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			Text = "Select Modes";
			TransparencyKey = System.Drawing.Color.Maroon;
			Load += Modes_Load;
			tableLayoutPanel1.ResumeLayout(false);
			panel1.ResumeLayout(false);
			tableLayoutPanel2.ResumeLayout(false);
			panel2.ResumeLayout(false);
			panel2.PerformLayout();
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)trackBar1).EndInit();
			ResumeLayout(false);
		}

		private TableLayoutPanel tableLayoutPanel1;
		private Panel panel1;
		private TableLayoutPanel tableLayoutPanel2;
		private Panel panel2;
		private CheckBox chkEncrypt;
		private CheckBox chkHide;
		private CheckBox chkLock;
		private Label label10;
		private Button btnCancel;
		private Button btnSecure;
		private ToolTip toolTip;
		private Label label1;
		private Label lblLogo;
		private TrackBar trackBar1;
		private GroupBox groupBox1;
		private Label label2;
		private Label label4;
		private Label label3;
		private Panel panel3;
		private System.ComponentModel.IContainer components = null;
	}
}
