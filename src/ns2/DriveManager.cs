/*
 * Provides a three-tab Windows Forms tool for managing drives as they appear in Explorer. The
 * first tab maps folders to drive letters with subst and keeps the mappings under a per-user
 * registry key. It also regenerates a CreateDrive.bat that a Run entry replays at logon. The
 * second tab hides checked drives by writing a letter bitmask to the explorer policy values
 * NoDrives and NoViewOnDrive. The third tab stores a per-drive icon path under the machine-wide
 * DriveIcons key. Each tab's Enter handler reloads its lists, and an expired, unactivated trial
 * disables the action buttons and deletes every registry value and file the form writes.
 */
namespace ns2
{
    /// <summary>
    /// Each tab reads its state fresh from the system and the registry rather than caching it, so
    /// changes made outside the form show up the next time the tab is entered.
    /// </summary>
    internal sealed class DriveManager : System.Windows.Forms.Form
    {
        /// <summary>
        /// Icon file chosen in btnBrowse_Click and consumed by btnDriveIcon_Click. It starts as
        /// null and is set to empty after an apply or reset, so File.Exists fails and the apply
        /// handler asks for an icon until a new file is picked.
        /// </summary>
        string selectedIconPath;
        System.Windows.Forms.Label label2;
        System.Windows.Forms.TabControl tabControl1;
        System.Windows.Forms.TabPage tabRestrictDrive;
        System.Windows.Forms.TabPage tabDriveIcon;
        System.Windows.Forms.Label label4;
        System.Windows.Forms.ComboBox cmbDriveIcon;
        System.Windows.Forms.Label label3;
        System.Windows.Forms.PictureBox picIcon;
        System.Windows.Forms.OpenFileDialog openIconDialog;
        System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        System.Windows.Forms.Panel panel1;
        System.Windows.Forms.Panel panel2;
        System.Windows.Forms.TabPage tabVirtualDrive;
        System.Windows.Forms.Label label5;
        System.Windows.Forms.GroupBox groupBox3;
        System.Windows.Forms.ComboBox cmbUsedDriveLetters;
        System.Windows.Forms.Button btnRemoveVirtualDrive;
        System.Windows.Forms.Label label7;
        System.Windows.Forms.GroupBox groupBox4;
        System.Windows.Forms.TextBox txtFolderPath;
        System.Windows.Forms.Label label8;
        System.Windows.Forms.Label label9;
        System.Windows.Forms.Button btnCreateVirtualDrive;
        System.Windows.Forms.ComboBox cmbFreeDriveLetters;
        System.Windows.Forms.FolderBrowserDialog folderBrowserDialog;
        System.Windows.Forms.Label label10;
        System.Windows.Forms.Button btnUnHide;
        System.Windows.Forms.Button btnHideDrv;
        System.Windows.Forms.Button btnBrowse;
        System.Windows.Forms.Button btnResetIcon;
        System.Windows.Forms.Button btnDriveIcon;
        System.Windows.Forms.ListView lstHideDrive;
        System.Windows.Forms.ColumnHeader colDrive;
        System.Windows.Forms.ColumnHeader colDriveType;
        System.Windows.Forms.ImageList imgDriveIcons;
        System.Windows.Forms.Panel pnlHeader;
        System.Windows.Forms.ColumnHeader colVolumeLabel;
        System.Windows.Forms.Label lblBrowse;
        System.Windows.Forms.LinkLabel lnkTrialExpired;
        /// <summary>
        /// Per-user key whose value names are drive letters in "X:" form and whose data are the
        /// mapped folder paths. LoadDriveLetters, both virtual-drive handlers and the trial cleanup
        /// in DriveManager_Load all share it, and CreateDrive.bat is rebuilt from its values.
        /// </summary>
        string virtualDriveKey = Launcher.Program.SecureKey + "\\VirtualDrive";
        System.ComponentModel.IContainer components = null;

        public DriveManager()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs once when the form loads, and does anything only when Launcher.Program reports the
        /// copy as not activated and expired.
        /// </summary>
        private void DriveManager_Load(object sender, System.EventArgs e)
        {
            if ((!Launcher.Program.IsActivated) && Launcher.Program.IsExpired)
            {
                // These locals are only aliases for the two buttons, so disabling through them
                // disables the form's own Hide and Create buttons.
                System.Windows.Forms.Button hideButton = btnHideDrv;
                System.Windows.Forms.Button createButton = btnCreateVirtualDrive;
                btnDriveIcon.Enabled = false;
                createButton.Enabled = false; hideButton.Enabled = false;
                lnkTrialExpired.Visible = true;
                // Undoes what the three tabs write: the logon batch file and its Run entry, the
                // hide policy values, the virtual drive mappings and the custom icons. File.Delete
                // and DeleteValue with false do not throw when the item is already absent.
                System.IO.File.Delete(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "CreateDrive.bat"));
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run").DeleteValue("Virtual Drive", false);
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\explorer").DeleteValue("NoDrives", false);
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\explorer").DeleteValue("NoViewOnDrive", false);
                // DeleteSubKeyTree throws when the key does not exist, and the HKLM delete below
                // can also fail for lack of rights, so each is wrapped separately and one failure
                // does not skip the other.
                try
                {
                    Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(virtualDriveKey);
                }
                catch
                { }
                try
                {
                    Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\DriveIcons");
                }
                catch { }
            }
        }

        /// <summary>
        /// Refills the hide list with one row per removable, fixed or optical drive; network, RAM
        /// and unknown drives are left out. The columns are drive name, then volume label, then
        /// type.
        /// </summary>
        void LoadDrives()
        {
            lstHideDrive.Items.Clear();
            foreach (System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives())
            {
                // Reading drive properties can throw, for example on a drive that is not ready.
                // The catches keep one bad drive from stopping the loop over the rest.
                try
                {
                    switch (drive.DriveType)
                    {
                        case System.IO.DriveType.Removable:
                            try
                            {
                                System.Windows.Forms.ListViewItem item = lstHideDrive.Items.Add(drive.Name);
                                // ImageIndex values 0, 1 and 2 follow the key order set on
                                // imgDriveIcons in InitializeComponent: fixed, CD and removable.
                                item.ImageIndex = 2;
                                item.SubItems.Add(drive.VolumeLabel);
                                item.SubItems.Add(drive.DriveType.ToString());
                            }
                            catch { }

                            break;
                        case System.IO.DriveType.Fixed:
                            try
                            {
                                System.Windows.Forms.ListViewItem item = lstHideDrive.Items.Add(drive.Name);
                                item.ImageIndex = 0;
                                item.SubItems.Add(drive.VolumeLabel);
                                item.SubItems.Add(drive.DriveType.ToString());

                            }
                            catch
                            { }
                            break;
                        case System.IO.DriveType.CDRom:
                            try
                            {
                                System.Windows.Forms.ListViewItem item = lstHideDrive.Items.Add(drive.Name);
                                item.ImageIndex = 1;
                                // For optical drives a fixed text replaces the volume label in the
                                // label column.
                                item.SubItems.Add("DVD Drive");
                                item.SubItems.Add(drive.DriveType.ToString());
                            }
                            catch { }
                            break;
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// Builds a bit mask of the checked drives and stores it in both policy values, replacing
        /// any mask set before. When nothing is checked, no registry write happens and only the
        /// list is reloaded.
        /// </summary>
        private void btnHideDrv_Click(object sender, System.EventArgs e)
        {
            if (lstHideDrive.CheckedItems.Count > 0)
            {
                int mask = 0;
                System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
                foreach (System.Windows.Forms.ListViewItem item in lstHideDrive.CheckedItems)
                {
                    // Row text is the drive name, such as "C:\", so the first character is the
                    // letter.
                    list.Add(item.Text.Substring(0, 1));
                }
                // Letter A maps to bit 0 and Z to bit 25, with each letter adding its own power of
                // two. For example, checking C and D gives 4 + 8 = 12, and checking only Z gives
                // 33554432. Any other character adds nothing.
                foreach (string letter in list)
                {
                    if (letter == "A")
                    {
                        mask++;
                    }
                    else if (letter == "B")
                    {
                        mask += 2;
                    }
                    else if (letter == "C")
                    {
                        mask += 4;
                    }
                    else if (letter == "D")
                    {
                        mask += 8;
                    }
                    else if (letter == "E")
                    {
                        mask += 16;
                    }
                    else if (letter == "F")
                    {
                        mask += 32;
                    }
                    else if (letter == "G")
                    {
                        mask += 64;
                    }
                    else if (letter == "H")
                    {
                        mask += 128;
                    }
                    else if (letter == "I")
                    {
                        mask += 256;
                    }
                    else if (letter == "J")
                    {
                        mask += 512;
                    }
                    else if (letter == "K")
                    {
                        mask += 1024;
                    }
                    else if (letter == "L")
                    {
                        mask += 2048;
                    }
                    else if (letter == "M")
                    {
                        mask += 4096;
                    }
                    else if (letter == "N")
                    {
                        mask += 8192;
                    }
                    else if (letter == "O")
                    {
                        mask += 16384;
                    }
                    else if (letter == "P")
                    {
                        mask += 32768;
                    }
                    else if (letter == "Q")
                    {
                        mask += 65536;
                    }
                    else if (letter == "R")
                    {
                        mask += 131072;
                    }
                    else if (letter == "S")
                    {
                        mask += 262144;
                    }
                    else if (letter == "T")
                    {
                        mask += 524288;
                    }
                    else if (letter == "U")
                    {
                        mask += 1048576;
                    }
                    else if (letter == "V")
                    {
                        mask += 2097152;
                    }
                    else if (letter == "W")
                    {
                        mask += 4194304;
                    }
                    else if (letter == "X")
                    {
                        mask += 8388608;
                    }
                    else if (letter == "Y")
                    {
                        mask += 16777216;
                    }
                    else if (letter == "Z")
                    {
                        mask += 33554432;
                    }
                }
                // The mask is written in decimal text with DWord kind. The same number goes into
                // both values, so the drives are left out of the drive views and their contents
                // are also blocked from view.
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\explorer").SetValue("NoDrives", mask.ToString(), Microsoft.Win32.RegistryValueKind.DWord);
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\explorer").SetValue("NoViewOnDrive", mask.ToString(), Microsoft.Win32.RegistryValueKind.DWord);
                System.Windows.Forms.MessageBox.Show("Selected drive(s) hidden! Restart computer for changes to take effect.", Launcher.Program.ApplicationVersion, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            // Reloading also clears every checkbox, so the next Hide click starts from an empty
            // selection.
            LoadDrives();
        }

        /// <summary>
        /// Removes both policy values instead of writing a zero mask, which unhides every drive
        /// regardless of which ones are checked.
        /// </summary>
        private void btnUnHide_Click(object sender, System.EventArgs e)
        {
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\explorer").DeleteValue("NoDrives", false);
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Policies\\explorer").DeleteValue("NoViewOnDrive", false);
            System.Windows.Forms.MessageBox.Show("All drive(s) displayed! Restart computer for changes to take effect.", Launcher.Program.ApplicationVersion, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Called each time the tab gains focus, so drives plugged in since the last visit appear.
        /// </summary>
        private void tabRestrictDrive_Enter(object sender, System.EventArgs e)
        {
            LoadDrives();
        }

        /// <summary>
        /// Shows a preview only; nothing is written until Apply. The Icon is disposed after
        /// ToBitmap because the bitmap is a separate image.
        /// </summary>
        private void btnBrowse_Click(object sender, System.EventArgs e)
        {
            if (openIconDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                selectedIconPath = openIconDialog.FileName;
                using (System.Drawing.Icon icon = new System.Drawing.Icon(selectedIconPath))
                {
                    picIcon.Image = icon.ToBitmap();
                }
            }
        }

        /// <summary>
        /// Deletes the selected drive's whole DriveIcons subkey. When no drive is selected, or the
        /// key is missing or cannot be deleted, the exception is swallowed and no message is shown.
        /// </summary>
        void btnResetIcon_Click(object sender, System.EventArgs e)
        {
            try
            {
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\DriveIcons\\" + cmbDriveIcon.SelectedItem.ToString());
                System.Windows.Forms.MessageBox.Show("Drive " + cmbDriveIcon.Text + " reset to default.", Launcher.Program.ApplicationVersion);
                picIcon.Image = null;
                selectedIconPath = string.Empty;
            }
            catch { }
        }

        /// <summary>
        /// Lists the first letter of every drive. Clearing the items resets SelectedIndex to -1, so
        /// the assignment to 0 at the end always raises SelectedIndexChanged and loads the current
        /// icon preview.
        /// </summary>
        void tabDriveIcon_Enter(object sender, System.EventArgs e)
        {
            cmbDriveIcon.Items.Clear();
            openIconDialog.InitialDirectory = System.Windows.Forms.Application.StartupPath;
            try
            {
                foreach (System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives())
                {
                    try
                    {
                        // Items are bare letters without a colon, because they are joined directly
                        // into the registry path DriveIcons\<letter>\DefaultIcon.
                        cmbDriveIcon.Items.Add(drive.Name.Substring(0, 1));
                    }
                    catch { }
                }
            }
            catch { }
            // This needs at least one drive in the list; with an empty list the assignment would
            // throw outside any catch.
            cmbDriveIcon.SelectedIndex = 0;
        }

        /// <summary>
        /// Stores the chosen file path as the default value of DefaultIcon under HKLM, which needs
        /// write access to that hive. The path is only checked for existence, not for being a valid
        /// icon.
        /// </summary>
        void btnDriveIcon_Click(object sender, System.EventArgs e)
        {
            if (System.IO.File.Exists(selectedIconPath))
            {
                Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\DriveIcons\\" + cmbDriveIcon.SelectedItem.ToString() + "\\DefaultIcon").SetValue("", selectedIconPath);
                System.Windows.Forms.MessageBox.Show("Successfully customized " + cmbDriveIcon.Text + " drive.", Launcher.Program.ApplicationVersion, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                // Clearing the path means a second Apply click asks for a file again, though the
                // preview stays visible.
                selectedIconPath = string.Empty;
            }
            else
                System.Windows.Forms.MessageBox.Show("Select an icon(.ico) file.", Launcher.Program.ApplicationVersion, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Shows the icon currently registered for the selected drive.
        /// </summary>
        void cmbDriveIcon_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                // CreateSubKey is used for reading, so selecting a drive creates an empty
                // DriveIcons\<letter>\DefaultIcon key when none exists. Any failure, including
                // lack of HKLM write rights, lands in the catch and blanks the preview.
                string iconPath = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Explorer\\DriveIcons\\" + cmbDriveIcon.SelectedItem.ToString() + "\\DefaultIcon").GetValue("", string.Empty).ToString();
                // When no usable icon file is found, the preview is cleared.
                if (System.IO.File.Exists(iconPath))
                {
                    using (System.Drawing.Icon icon = new System.Drawing.Icon(iconPath))
                    {
                        picIcon.Image = icon.ToBitmap();
                    }
                }
                else
                {
                    picIcon.Image = null;
                }
            }
            catch
            {
                picIcon.Image = null;
            }
        }

        /// <summary>
        /// Fills the two combo boxes for the virtual-drive tab. The free list holds all 26 letters
        /// minus those currently mounted, and the used list holds the letters recorded under
        /// virtualDriveKey.
        /// </summary>
        void LoadDriveLetters()
        {
            cmbFreeDriveLetters.Items.Clear();
            cmbUsedDriveLetters.Items.Clear();
            System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>(25) { "A:", "B:", "C:", "D:", "E:", "F:", "G:", "H:", "I:", "J:", "K:", "L:", "M:", "N:", "O:", "P:", "Q:", "R:", "S:", "T:", "U:", "V:", "W:", "X:", "Y:", "Z:" };
            foreach (System.IO.DriveInfo drive in System.IO.DriveInfo.GetDrives())
            {
                // DriveInfo names look like "E:\", so removing the backslash yields "E:" to match
                // the list entries. Mounted subst drives are reported as drives too, so mapped
                // letters also drop out.
                list.Remove(drive.Name.Replace("\\", string.Empty));
            }
            cmbFreeDriveLetters.Items.AddRange(list.ToArray());

            // Only mappings made through this form appear here; subst drives created any other way
            // are not listed as removable.
            foreach (string valueName in Microsoft.Win32.Registry.CurrentUser.CreateSubKey(virtualDriveKey).GetValueNames())
            {
                cmbUsedDriveLetters.Items.Add(valueName);
            }
        }

        void lblBrowse_Click(object sender, System.EventArgs e)
        {
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                txtFolderPath.Text = folderBrowserDialog.SelectedPath;
        }

        /// <summary>
        /// Reloads the letters each time the tab gains focus, because drives may have been mounted
        /// or removed since the last visit.
        /// </summary>
        void tabVirtualDrive_Enter(object sender, System.EventArgs e)
        {
            LoadDriveLetters();
        }

        /// <summary>
        /// Needs a letter and an existing folder. It mounts the drive now with subst, records the
        /// mapping, and then rebuilds the logon batch file from all recorded mappings so the drive
        /// comes back after a restart.
        /// </summary>
        void btnCreateVirtualDrive_Click(object sender, System.EventArgs e)
        {
            if (!string.IsNullOrEmpty(cmbFreeDriveLetters.Text) && System.IO.Directory.Exists(txtFolderPath.Text))
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = "subst";
                // The letter and quoted path produce arguments such as ` X: "C:\Data"`.
                // Process.Start returns without waiting for subst to finish or checking its exit
                // code.
                p.StartInfo.Arguments = " " + cmbFreeDriveLetters.Text + " \"" + txtFolderPath.Text + "\"";
                p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                p.Start();
                // The mapping must be stored before the batch file is rebuilt below, since the
                // file is generated from the registry values and must include the new drive.
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey(virtualDriveKey).SetValue(cmbFreeDriveLetters.SelectedItem.ToString(), txtFolderPath.Text, Microsoft.Win32.RegistryValueKind.String);
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run").SetValue("Virtual Drive", System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "CreateDrive.bat"), Microsoft.Win32.RegistryValueKind.String);
                // The folder path text is cleared only after it has been saved to the registry.
                txtFolderPath.Clear();
                System.IO.StreamWriter sw = new System.IO.StreamWriter(new System.IO.FileStream(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "CreateDrive.bat"), System.IO.FileMode.Create, System.IO.FileAccess.Write));
                foreach (string valueName in Microsoft.Win32.Registry.CurrentUser.CreateSubKey(virtualDriveKey).GetValueNames())
                {
                    // Doubling % keeps cmd from treating percent signs in folder names as variable
                    // references when the batch runs, so "C:\100%" is written as "C:\100%%".
                    sw.WriteLine("subst " + valueName + " \"" + Microsoft.Win32.Registry.CurrentUser.CreateSubKey(virtualDriveKey).GetValue(valueName.ToString(), string.Empty).ToString().Replace("%", "%%") + "\"");
                }
                sw.Close();
                System.Windows.Forms.MessageBox.Show("Virtual Drive " + cmbFreeDriveLetters.Text + " created!\nYou may need to restart system for changes to take effect.", Launcher.Program.ApplicationVersion, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                // The message above still reads the selected letter, which is why this refresh
                // comes after it.
                LoadDriveLetters();
            }
            else
                System.Windows.Forms.MessageBox.Show("Kindly select a drive letter & folder.", Launcher.Program.ApplicationVersion, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Unmounts the selected letter with subst /D and forgets its mapping. When no mappings
        /// remain it deletes the Run entry and the batch file; otherwise it rebuilds the batch file
        /// from the remaining values.
        /// </summary>
        void btnRemoveVirtualDrive_Click(object sender, System.EventArgs e)
        {
            if (cmbUsedDriveLetters.Items.Count > 0 && cmbUsedDriveLetters.SelectedItem != null)
            {
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = "subst";
                p.StartInfo.Arguments = " /D " + cmbUsedDriveLetters.SelectedItem.ToString();
                p.StartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
                p.Start();
                Microsoft.Win32.Registry.CurrentUser.CreateSubKey(virtualDriveKey).DeleteValue(cmbUsedDriveLetters.SelectedItem.ToString(), false);
                // This count is read after the delete, so removing the last mapping takes the
                // cleanup branch and no empty batch file is left behind.
                if (Microsoft.Win32.Registry.CurrentUser.CreateSubKey(virtualDriveKey).ValueCount == 0)
                {
                    Microsoft.Win32.Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Run").DeleteValue("Virtual Drive", false);
                    System.IO.File.Delete(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "CreateDrive.bat"));
                }
                else
                {
                    System.IO.StreamWriter sw = new System.IO.StreamWriter(new System.IO.FileStream(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath, "CreateDrive.bat"), System.IO.FileMode.Create, System.IO.FileAccess.Write));
                    foreach (string valueName in Microsoft.Win32.Registry.CurrentUser.CreateSubKey(virtualDriveKey).GetValueNames())
                    {
                        sw.WriteLine("subst " + valueName + " \"" + Microsoft.Win32.Registry.CurrentUser.CreateSubKey(virtualDriveKey).GetValue(valueName.ToString(), string.Empty).ToString().Replace("%", "%%") + "\"");
                    }
                    sw.Close();
                }
                System.Windows.Forms.MessageBox.Show("Virtual Drive " + cmbUsedDriveLetters.SelectedItem.ToString() + " removed!", Launcher.Program.ApplicationVersion, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
            }
            // Runs whether or not anything was removed, so both letter lists stay current with the
            // drives.
            LoadDriveLetters();
        }

        /// <summary>
        /// Opens the order address through the shell, which uses the default handler for that URL.
        /// </summary>
        void lnkTrialExpired_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(Launcher.Program.OrderURL);
        }

        /// <summary>
        /// The container holds the non-control components, such as imgDriveIcons; child controls
        /// are disposed by the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the form and wires every handler: Load, the three tab Enter events, the button
        /// and label clicks, drive selection and the trial link. The virtual-drive tab is added
        /// first, so it is the one shown when the form opens.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ns2.DriveManager));
            this.label2 = new System.Windows.Forms.Label();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabVirtualDrive = new System.Windows.Forms.TabPage();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.cmbUsedDriveLetters = new System.Windows.Forms.ComboBox();
            this.btnRemoveVirtualDrive = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.lblBrowse = new System.Windows.Forms.Label();
            this.txtFolderPath = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.btnCreateVirtualDrive = new System.Windows.Forms.Button();
            this.cmbFreeDriveLetters = new System.Windows.Forms.ComboBox();
            this.tabRestrictDrive = new System.Windows.Forms.TabPage();
            this.lstHideDrive = new System.Windows.Forms.ListView();
            this.colDrive = new System.Windows.Forms.ColumnHeader();
            this.colVolumeLabel = new System.Windows.Forms.ColumnHeader();
            this.colDriveType = new System.Windows.Forms.ColumnHeader();
            this.imgDriveIcons = new System.Windows.Forms.ImageList(this.components);
            this.btnUnHide = new System.Windows.Forms.Button();
            this.btnHideDrv = new System.Windows.Forms.Button();
            this.tabDriveIcon = new System.Windows.Forms.TabPage();
            this.label10 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.cmbDriveIcon = new System.Windows.Forms.ComboBox();
            this.picIcon = new System.Windows.Forms.PictureBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnResetIcon = new System.Windows.Forms.Button();
            this.btnDriveIcon = new System.Windows.Forms.Button();
            this.openIconDialog = new System.Windows.Forms.OpenFileDialog();
            this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.pnlHeader = new System.Windows.Forms.Panel();
            this.lnkTrialExpired = new System.Windows.Forms.LinkLabel();
            this.tabControl1.SuspendLayout();
            this.tabVirtualDrive.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.tabRestrictDrive.SuspendLayout();
            this.tabDriveIcon.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).BeginInit();
            this.panel2.SuspendLayout();
            this.pnlHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label2.Location = new System.Drawing.Point(4, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(322, 53);
            this.label2.TabIndex = 7;
            this.label2.Text = "Restrict access to drives from My Computer and Windows Explorer.\r\nYou may need t" +
                "o restart computer for changes to take effect.\r\n";
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabVirtualDrive);
            this.tabControl1.Controls.Add(this.tabRestrictDrive);
            this.tabControl1.Controls.Add(this.tabDriveIcon);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tabControl1.Location = new System.Drawing.Point(0, 37);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(338, 292);
            this.tabControl1.SizeMode = System.Windows.Forms.TabSizeMode.Fixed;
            this.tabControl1.TabIndex = 12;
            // 
            // tabVirtualDrive
            // 
            this.tabVirtualDrive.Controls.Add(this.label5);
            this.tabVirtualDrive.Controls.Add(this.groupBox3);
            this.tabVirtualDrive.Controls.Add(this.groupBox4);
            this.tabVirtualDrive.Location = new System.Drawing.Point(4, 22);
            this.tabVirtualDrive.Name = "tabVirtualDrive";
            this.tabVirtualDrive.Padding = new System.Windows.Forms.Padding(3);
            this.tabVirtualDrive.Size = new System.Drawing.Size(330, 266);
            this.tabVirtualDrive.TabIndex = 2;
            this.tabVirtualDrive.Text = "Virtual Drive  ";
            this.tabVirtualDrive.UseVisualStyleBackColor = true;
            this.tabVirtualDrive.Enter += new System.EventHandler(this.tabVirtualDrive_Enter);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(4, 8);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(322, 47);
            this.label5.TabIndex = 22;
            this.label5.Text = "Associate frequently used folder with a drive letter to quickly access it from M" +
                "y Computer.";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.cmbUsedDriveLetters);
            this.groupBox3.Controls.Add(this.btnRemoveVirtualDrive);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.groupBox3.Location = new System.Drawing.Point(9, 177);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(313, 81);
            this.groupBox3.TabIndex = 20;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Remove Drive";
            // 
            // cmbUsedDriveLetters
            // 
            this.cmbUsedDriveLetters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUsedDriveLetters.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cmbUsedDriveLetters.FormattingEnabled = true;
            this.cmbUsedDriveLetters.Location = new System.Drawing.Point(87, 20);
            this.cmbUsedDriveLetters.Name = "cmbUsedDriveLetters";
            this.cmbUsedDriveLetters.Size = new System.Drawing.Size(215, 21);
            this.cmbUsedDriveLetters.TabIndex = 8;
            // 
            // btnRemoveVirtualDrive
            // 
            this.btnRemoveVirtualDrive.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btnRemoveVirtualDrive.Location = new System.Drawing.Point(131, 48);
            this.btnRemoveVirtualDrive.Name = "btnRemoveVirtualDrive";
            this.btnRemoveVirtualDrive.Size = new System.Drawing.Size(74, 26);
            this.btnRemoveVirtualDrive.TabIndex = 6;
            this.btnRemoveVirtualDrive.Text = "Remove";
            this.btnRemoveVirtualDrive.UseVisualStyleBackColor = true;
            this.btnRemoveVirtualDrive.Click += new System.EventHandler(this.btnRemoveVirtualDrive_Click);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label7.Location = new System.Drawing.Point(13, 24);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(68, 13);
            this.label7.TabIndex = 7;
            this.label7.Text = "Drive Letter:";
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.lblBrowse);
            this.groupBox4.Controls.Add(this.txtFolderPath);
            this.groupBox4.Controls.Add(this.label8);
            this.groupBox4.Controls.Add(this.label9);
            this.groupBox4.Controls.Add(this.btnCreateVirtualDrive);
            this.groupBox4.Controls.Add(this.cmbFreeDriveLetters);
            this.groupBox4.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.groupBox4.Location = new System.Drawing.Point(9, 54);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(313, 112);
            this.groupBox4.TabIndex = 19;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Create Drive";
            // 
            // lblBrowse
            // 
            this.lblBrowse.Image = global::Resources2.ImageResources.BrowseFolder;
            this.lblBrowse.Location = new System.Drawing.Point(280, 22);
            this.lblBrowse.Name = "lblBrowse";
            this.lblBrowse.Size = new System.Drawing.Size(22, 16);
            this.lblBrowse.TabIndex = 23;
            this.lblBrowse.Click += new System.EventHandler(this.lblBrowse_Click);
            // 
            // txtFolderPath
            // 
            this.txtFolderPath.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.txtFolderPath.Location = new System.Drawing.Point(87, 19);
            this.txtFolderPath.Name = "txtFolderPath";
            this.txtFolderPath.Size = new System.Drawing.Size(217, 22);
            this.txtFolderPath.TabIndex = 1;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label8.Location = new System.Drawing.Point(5, 23);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(76, 13);
            this.label8.TabIndex = 0;
            this.label8.Text = "Select Folder:";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.label9.Location = new System.Drawing.Point(13, 54);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(68, 13);
            this.label9.TabIndex = 3;
            this.label9.Text = "Drive Letter:";
            // 
            // btnCreateVirtualDrive
            // 
            this.btnCreateVirtualDrive.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.btnCreateVirtualDrive.Location = new System.Drawing.Point(131, 79);
            this.btnCreateVirtualDrive.Name = "btnCreateVirtualDrive";
            this.btnCreateVirtualDrive.Size = new System.Drawing.Size(74, 26);
            this.btnCreateVirtualDrive.TabIndex = 5;
            this.btnCreateVirtualDrive.Text = "Create";
            this.btnCreateVirtualDrive.UseVisualStyleBackColor = true;
            this.btnCreateVirtualDrive.Click += new System.EventHandler(this.btnCreateVirtualDrive_Click);
            // 
            // cmbFreeDriveLetters
            // 
            this.cmbFreeDriveLetters.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbFreeDriveLetters.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.cmbFreeDriveLetters.FormattingEnabled = true;
            this.cmbFreeDriveLetters.Location = new System.Drawing.Point(87, 50);
            this.cmbFreeDriveLetters.Name = "cmbFreeDriveLetters";
            this.cmbFreeDriveLetters.Size = new System.Drawing.Size(215, 21);
            this.cmbFreeDriveLetters.TabIndex = 4;
            // 
            // tabRestrictDrive
            // 
            this.tabRestrictDrive.Controls.Add(this.lstHideDrive);
            this.tabRestrictDrive.Controls.Add(this.btnUnHide);
            this.tabRestrictDrive.Controls.Add(this.btnHideDrv);
            this.tabRestrictDrive.Controls.Add(this.label2);
            this.tabRestrictDrive.Location = new System.Drawing.Point(4, 22);
            this.tabRestrictDrive.Name = "tabRestrictDrive";
            this.tabRestrictDrive.Padding = new System.Windows.Forms.Padding(3);
            this.tabRestrictDrive.Size = new System.Drawing.Size(330, 266);
            this.tabRestrictDrive.TabIndex = 0;
            this.tabRestrictDrive.Text = "Restrict Drive";
            this.tabRestrictDrive.ToolTipText = "Restrict access to selected drive from My Computer.";
            this.tabRestrictDrive.UseVisualStyleBackColor = true;
            this.tabRestrictDrive.Enter += new System.EventHandler(this.tabRestrictDrive_Enter);
            // 
            // lstHideDrive
            // 
            this.lstHideDrive.CheckBoxes = true;
            this.lstHideDrive.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.colDrive,
            this.colVolumeLabel,
            this.colDriveType});
            this.lstHideDrive.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
            this.lstHideDrive.Location = new System.Drawing.Point(8, 63);
            this.lstHideDrive.Name = "lstHideDrive";
            this.lstHideDrive.Size = new System.Drawing.Size(315, 169);
            this.lstHideDrive.SmallImageList = this.imgDriveIcons;
            this.lstHideDrive.TabIndex = 15;
            this.lstHideDrive.UseCompatibleStateImageBehavior = false;
            this.lstHideDrive.View = System.Windows.Forms.View.Details;
            // 
            // colDrive
            // 
            this.colDrive.Text = "Drive";
            this.colDrive.Width = 62;
            // 
            // colVolumeLabel
            // 
            this.colVolumeLabel.Text = "Volume Label";
            this.colVolumeLabel.Width = 110;
            // 
            // colDriveType
            // 
            this.colDriveType.Text = "Drive Type";
            this.colDriveType.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.colDriveType.Width = 100;
            // 
            // imgDriveIcons
            // 
            this.imgDriveIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imgDriveIcons.TransparentColor = System.Drawing.Color.Transparent;
            this.imgDriveIcons.Images.SetKeyName(0, "FixedDrive.png");
            this.imgDriveIcons.Images.SetKeyName(1, "CDDrive.png");
            this.imgDriveIcons.Images.SetKeyName(2, "RemovableDrive.png");
            // 
            // btnUnHide
            // 
            this.btnUnHide.Location = new System.Drawing.Point(160, 236);
            this.btnUnHide.Name = "btnUnHide";
            this.btnUnHide.Size = new System.Drawing.Size(75, 29);
            this.btnUnHide.TabIndex = 14;
            this.btnUnHide.Text = "&Unhide All";
            this.btnUnHide.UseVisualStyleBackColor = true;
            this.btnUnHide.Click += new System.EventHandler(this.btnUnHide_Click);
            // 
            // btnHideDrv
            // 
            this.btnHideDrv.Location = new System.Drawing.Point(241, 236);
            this.btnHideDrv.Name = "btnHideDrv";
            this.btnHideDrv.Size = new System.Drawing.Size(75, 29);
            this.btnHideDrv.TabIndex = 12;
            this.btnHideDrv.Text = "&Hide";
            this.btnHideDrv.UseVisualStyleBackColor = true;
            this.btnHideDrv.Click += new System.EventHandler(this.btnHideDrv_Click);
            // 
            // tabDriveIcon
            // 
            this.tabDriveIcon.Controls.Add(this.label10);
            this.tabDriveIcon.Controls.Add(this.tableLayoutPanel1);
            this.tabDriveIcon.Location = new System.Drawing.Point(4, 22);
            this.tabDriveIcon.Name = "tabDriveIcon";
            this.tabDriveIcon.Padding = new System.Windows.Forms.Padding(3);
            this.tabDriveIcon.Size = new System.Drawing.Size(330, 266);
            this.tabDriveIcon.TabIndex = 1;
            this.tabDriveIcon.Text = "Drive Icon";
            this.tabDriveIcon.UseVisualStyleBackColor = true;
            this.tabDriveIcon.Enter += new System.EventHandler(this.tabDriveIcon_Enter);
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(15, 8);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(301, 41);
            this.label10.TabIndex = 14;
            this.label10.Text = "Customize default display icon of any drive.";
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
            this.tableLayoutPanel1.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Single;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.panel2, 0, 1);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(15, 59);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(301, 189);
            this.tableLayoutPanel1.TabIndex = 13;
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.Transparent;
            this.panel1.Controls.Add(this.btnBrowse);
            this.panel1.Controls.Add(this.cmbDriveIcon);
            this.panel1.Controls.Add(this.picIcon);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(4, 4);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(293, 135);
            this.panel1.TabIndex = 0;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Location = new System.Drawing.Point(104, 68);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(75, 26);
            this.btnBrowse.TabIndex = 13;
            this.btnBrowse.Text = "&Browse...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // cmbDriveIcon
            // 
            this.cmbDriveIcon.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbDriveIcon.FormattingEnabled = true;
            this.cmbDriveIcon.Location = new System.Drawing.Point(104, 29);
            this.cmbDriveIcon.Name = "cmbDriveIcon";
            this.cmbDriveIcon.Size = new System.Drawing.Size(160, 21);
            this.cmbDriveIcon.TabIndex = 1;
            this.cmbDriveIcon.SelectedIndexChanged += new System.EventHandler(this.cmbDriveIcon_SelectedIndexChanged);
            // 
            // picIcon
            // 
            this.picIcon.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.picIcon.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.picIcon.Location = new System.Drawing.Point(191, 67);
            this.picIcon.Name = "picIcon";
            this.picIcon.Size = new System.Drawing.Size(73, 61);
            this.picIcon.TabIndex = 12;
            this.picIcon.TabStop = false;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(29, 32);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Select Drive:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(33, 75);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(65, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Select Icon:";
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.Color.Transparent;
            this.panel2.Controls.Add(this.btnResetIcon);
            this.panel2.Controls.Add(this.btnDriveIcon);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(4, 146);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(293, 39);
            this.panel2.TabIndex = 1;
            // 
            // btnResetIcon
            // 
            this.btnResetIcon.Location = new System.Drawing.Point(66, 7);
            this.btnResetIcon.Name = "btnResetIcon";
            this.btnResetIcon.Size = new System.Drawing.Size(75, 26);
            this.btnResetIcon.TabIndex = 15;
            this.btnResetIcon.Text = "&Reset";
            this.btnResetIcon.UseVisualStyleBackColor = true;
            this.btnResetIcon.Click += new System.EventHandler(this.btnResetIcon_Click);
            // 
            // btnDriveIcon
            // 
            this.btnDriveIcon.Location = new System.Drawing.Point(151, 7);
            this.btnDriveIcon.Name = "btnDriveIcon";
            this.btnDriveIcon.Size = new System.Drawing.Size(75, 26);
            this.btnDriveIcon.TabIndex = 14;
            this.btnDriveIcon.Text = "&Apply";
            this.btnDriveIcon.UseVisualStyleBackColor = true;
            this.btnDriveIcon.Click += new System.EventHandler(this.btnDriveIcon_Click);
            // 
            // openIconDialog
            // 
            this.openIconDialog.DefaultExt = "Ico";
            this.openIconDialog.Filter = "Icon Files|*.ico;";
            // 
            // pnlHeader
            // 
            this.pnlHeader.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlHeader.BackgroundImage")));
            this.pnlHeader.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.pnlHeader.Controls.Add(this.lnkTrialExpired);
            this.pnlHeader.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlHeader.Location = new System.Drawing.Point(0, 0);
            this.pnlHeader.Name = "pnlHeader";
            this.pnlHeader.Size = new System.Drawing.Size(338, 36);
            this.pnlHeader.TabIndex = 13;
            // 
            // lnkTrialExpired
            // 
            this.lnkTrialExpired.AutoSize = true;
            this.lnkTrialExpired.BackColor = System.Drawing.Color.Transparent;
            this.lnkTrialExpired.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Bold);
            this.lnkTrialExpired.LinkBehavior = System.Windows.Forms.LinkBehavior.AlwaysUnderline;
            this.lnkTrialExpired.LinkColor = System.Drawing.Color.White;
            this.lnkTrialExpired.Location = new System.Drawing.Point(260, 13);
            this.lnkTrialExpired.Name = "lnkTrialExpired";
            this.lnkTrialExpired.Size = new System.Drawing.Size(74, 20);
            this.lnkTrialExpired.TabIndex = 6;
            this.lnkTrialExpired.TabStop = true;
            this.lnkTrialExpired.Text = "Trial Expired!";
            this.lnkTrialExpired.UseCompatibleTextRendering = true;
            this.lnkTrialExpired.Visible = false;
            this.lnkTrialExpired.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lnkTrialExpired_LinkClicked);
            // 
            // DriveManager
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(338, 329);
            this.Controls.Add(this.pnlHeader);
            this.Controls.Add(this.tabControl1);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DriveManager";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Drive Manager";
            this.Load += new System.EventHandler(this.DriveManager_Load);
            this.tabControl1.ResumeLayout(false);
            this.tabVirtualDrive.ResumeLayout(false);
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.tabRestrictDrive.ResumeLayout(false);
            this.tabDriveIcon.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picIcon)).EndInit();
            this.panel2.ResumeLayout(false);
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.ResumeLayout(false);

        }

    }
}
