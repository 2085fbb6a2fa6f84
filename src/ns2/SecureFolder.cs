/*
 * Event handlers of the main form that run the uninstall decryption and launch the companion
 * tools. In the uninstall path, TSSUninstall_Click locks the UI, copies the listed folder paths
 * and starts decryptWorker along with workTimer and elapsedTimer. decryptWorker_RunWorkerCompleted
 * then stops those timers, restores the controls, resets progressValue and elapsedSeconds and
 * starts reloadTimer. Tool handlers either show a modal dialog with TopMost cleared and restored
 * around it, or start an executable from the application's directory without waiting for it. The
 * label handlers unmask a password box only while the mouse button is held down.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ns2 {
    internal sealed partial class SecureFolder : Form {
        /// <summary>
        /// Runs on the UI thread once decryptWorker finishes, whether DoWork returned normally or
        /// threw, and undoes the lock-down applied in TSSUninstall_Click before RunWorkerAsync.
        /// </summary>
        private void decryptWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e) {
            // Stops the timer that TSSUninstall_Click started just before launching the worker.
            this.workTimer.Stop();
            this.btnInsecure.Enabled = true;
            this.btnSecure.Enabled = true;
            this.btnRemove.Enabled = true;
            this.btnTools.Enabled = true;
            this.TSAdd.Enabled = true;
            this.FolderListView.Visible = true;
            this.menuStrip1.Enabled = true;
            this.SSProgress.Visible = true;
            this.btnAdd.Enabled = true;
            // A green check on the status label marks the job as done, the error mark a job that
            // ended with an exception; the label itself is shown again just above.
            this.SSProgress.Image = e.Error == null ? Resources2.ImageResources.CheckGreen : Resources2.ImageResources.PassError;
            this.pnlProcessing.Visible = false;
            // Runs after the blanket re-enable, so UpdateFolderButtons has the final say on control
            // state.
            this.UpdateFolderButtons();
            // reloadTimer is started only after the job ends, so any refresh it drives sees the
            // folders in their final state.
            this.reloadTimer.Start();
            // Clears the progress and elapsed-time counters so the next job counts from zero, then
            // stops elapsedTimer so the label keeps the last time shown.
            this.progressValue = 0;
            this.progressBar1.Value = 0;
            this.elapsedSeconds = 0;
            this.elapsedTimer.Stop();
        }

        /// <summary>
        /// Clearing pendingQueue drops every queued entry that has not yet been taken, and the stop
        /// button then hides itself.
        /// </summary>
        private void btnSHStop_Click(object sender, EventArgs e) {
            this.pendingQueue.Clear();
            this.btnSHStop.Visible = false;
        }

        /// <summary>
        /// Path.Combine with Application.StartupPath resolves the executable in the application's
        /// own folder rather than the working directory, and the empty catch means a missing file
        /// or failed start leaves no visible trace.
        /// </summary>
        private void LaunchPowerSwitch(object sender, EventArgs e) {
            try {
                Process.Start(Path.Combine(Application.StartupPath, "PowerSwitch.exe"));
            } catch {
            }
        }

        /// <summary>
        /// Unmasks the box only while the mouse button is held on the label; the matching MouseUp
        /// handler masks it again.
        /// </summary>
        private void lblShowSHPass_MouseDown(object sender, MouseEventArgs e) {
            this.txtShPass.UseSystemPasswordChar = false;
        }
        private void lblShowSHPass_MouseUp(object sender, MouseEventArgs e) {
            this.txtShPass.UseSystemPasswordChar = true;
        }

        /// <summary>
        /// The same hold-to-reveal pair, applied to the new-password box.
        /// </summary>
        private void lblShowSetPass_MouseDown(object sender, MouseEventArgs e) {
            this.txtNewPass.UseSystemPasswordChar = false;
        }
        private void lblShowSetPass_MouseUp(object sender, MouseEventArgs e) {
            this.txtNewPass.UseSystemPasswordChar = true;
        }

        /// <summary>
        /// The same hold-to-reveal pair, applied to the main password box.
        /// </summary>
        private void lblShowPass_MouseDown(object sender, MouseEventArgs e) {
            this.txtPassword.UseSystemPasswordChar = false;
        }
        private void lblShowPass_MouseUp(object sender, MouseEventArgs e) {
            this.txtPassword.UseSystemPasswordChar = true;
        }

        private void powerSwitchToolStripMenuItem_Click(object sender, EventArgs e) {
            try {
                Process.Start(Path.Combine(Application.StartupPath, "PowerSwitch.exe"));
            } catch {
            }
        }
        /// <summary>
        /// Saves TopMost and clears it so the modal dialog can come to the front. ShowDialog blocks
        /// until that dialog closes, after which the saved value is put back.
        /// </summary>
        private void writeProtectToolStripMenuItem_Click(object sender, EventArgs e) {
            bool topMost = this.TopMost;
            this.TopMost = false;
            new ns4.WriteProtect().ShowDialog();
            this.TopMost = topMost;
        }
        private void batchItToolStripMenuItem_Click(object sender, EventArgs e) {
            bool topMost = this.TopMost;
            this.TopMost = false;
            new App.Folders.Batch_IT().ShowDialog();
            this.TopMost = topMost;
        }
        private void productsToolStripMenuItem_Click(object sender, EventArgs e) {
            // The URL goes to the shell's default handler. There is no try/catch here, unlike the
            // executable launches, so a failure to start propagates.
            Process.Start("http://www.vendor.example/products.aspx");
        }

        private void TSSUninstall_Click(object sender, EventArgs e) {
            // Any answer other than Yes leaves everything untouched; the dialog title is taken
            // from Launcher.Program.ApplicationVersion.
            if (MessageBox.Show("Are you sure to uninstall Secure Folder?", Launcher.Program.ApplicationVersion, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // Disables every action control and hides the folder list so nothing can be added,
            // removed or changed while the worker runs. Most of these controls are re-enabled in
            // decryptWorker_RunWorkerCompleted.
            this.btnStop.Visible = false;
            this.btnInsecure.Enabled = false;
            this.btnSecure.Enabled = false;
            this.btnRemove.Enabled = false;
            this.btnTools.Enabled = false;
            this.TSAdd.Enabled = false;
            this.FolderListView.Visible = false;
            this.menuStrip1.Enabled = false;
            this.btnAdd.Enabled = false;
            // Marks the form as busy decrypting for the duration of the uninstall job.
            this.isDecrypting = true;
            this.pnlProcessing.Visible = true;
            // Docking the processing panel to Fill lets it cover the hidden list and buttons for
            // the whole job.
            this.pnlProcessing.Dock = DockStyle.Fill;
            this.lblProgressText.Text = "Decrypting Files...";
            this.workTimer.Start();
            // The folder paths are copied out of the ListView on the UI thread, because the worker
            // receives them only as the RunWorkerAsync argument (e.Argument in DoWork). An empty
            // list still starts the worker.
            List<string> folders = new List<string>();
            foreach (ListViewItem item in this.FolderListView.Items) {
                folders.Add(item.Text);
            }
            // RunWorkerAsync throws InvalidOperationException if the worker is already busy; the
            // disabled menu above keeps this handler from being reached twice.
            this.decryptWorker.RunWorkerAsync(folders);
            // The counter starts at 1 and the label is preset to match, so one second shows before
            // the first elapsedTimer tick.
            this.elapsedSeconds = 1;
            this.lblTimer.Text = "Time :  1 sec.";
            this.elapsedTimer.Start();
            this.chkSelectAll.Checked = false;
        }

        private void shortcutKeysToolStripMenuItem_Click(object sender, EventArgs e) {
            // TopMost is cleared so the external program's window can appear in front. It is not
            // restored, because Process.Start returns without waiting for that program.
            this.TopMost = false;
            try {
                Process.Start(Path.Combine(Application.StartupPath, "ShortcutKeys.exe"));
            } catch {
            }
        }

        private void shortcutKeysToolStripMenuItem1_Click(object sender, EventArgs e) {
            this.TopMost = false;
            try {
                Process.Start(Path.Combine(Application.StartupPath, "ShortcutKeys.exe"));
            } catch {
            }
        }

        private void powerSwitchToolStripMenuItem1_Click(object sender, EventArgs e) {
            try {
                Process.Start(Path.Combine(Application.StartupPath, "PowerSwitch.exe"));
            } catch {
            }
        }
        private void batchITToolStripMenuItem1_Click(object sender, EventArgs e) {
            bool topMost = this.TopMost;
            this.TopMost = false;
            new App.Folders.Batch_IT().ShowDialog();
            this.TopMost = topMost;
        }
        private void writeToolStripMenuItem_Click(object sender, EventArgs e) {
            bool topMost = this.TopMost;
            this.TopMost = false;
            new ns4.WriteProtect().ShowDialog();
            this.TopMost = topMost;
        }

        /// <summary>
        /// After the modal tool closes, focus goes back to btnAdd.
        /// </summary>
        private void btnApplicationBlocker_Click(object sender, EventArgs e) {
            bool topMost = this.TopMost;
            this.TopMost = false;
            new App.Folders.AppBlocker().ShowDialog();
            this.TopMost = topMost;
            this.btnAdd.Select();
        }

        /// <summary>
        /// The same save-clear-restore of TopMost around a modal tool dialog, followed by moving
        /// focus to btnAdd.
        /// </summary>
        private void btnBatchIT_Click(object sender, EventArgs e) {
            bool topMost = this.TopMost;
            this.TopMost = false;
            new App.Folders.Batch_IT().ShowDialog();
            this.TopMost = topMost;
            this.btnAdd.Select();
        }

        private void btnDriveManager_Click(object sender, EventArgs e) {
            bool topMost = this.TopMost;
            this.TopMost = false;
            new DriveManager().ShowDialog();
            this.TopMost = topMost;
            this.btnAdd.Select();
        }

        private void btnPrivacySweep_Click(object sender, EventArgs e) {
            bool topMost = this.TopMost;
            this.TopMost = false;
            new PrivacySweep().ShowDialog();
            this.TopMost = topMost;
            this.btnAdd.Select();
        }

        /// <summary>
        /// An external tool runs in its own process, so TopMost stays cleared after it starts; a
        /// failed start is ignored.
        /// </summary>
        private void btnScreenCapture_Click(object sender, EventArgs e) {
            this.TopMost = false;
            try {
                Process.Start(Path.Combine(Application.StartupPath, "ScreenCapture.exe"));
            } catch {
            }
            this.btnAdd.Select();
        }

        private void btnStartupManager_Click(object sender, EventArgs e) {
            this.TopMost = false;
            try {
                Process.Start(Path.Combine(Application.StartupPath, "StartUpManager.exe"));
            } catch {
            }
            this.btnAdd.Select();
        }

        private void btnDuplicateFinder_Click(object sender, EventArgs e) {
            this.TopMost = false;
            try {
                Process.Start(Path.Combine(Application.StartupPath, "DuplicateFinder.exe"));
            } catch {
            }
            this.btnAdd.Select();
        }
        private void duplicateFinderToolStripMenuItem_Click(object sender, EventArgs e) {
            this.TopMost = false;
            try {
                Process.Start(Path.Combine(Application.StartupPath, "DuplicateFinder.exe"));
            } catch {
            }
            this.btnAdd.Select();
        }

        private void panel11_Paint(object sender, PaintEventArgs e) {
        }

        private void btnWebsiteBlocker_Click(object sender, EventArgs e) {
            bool topMost = this.TopMost;
            this.TopMost = false;
            new ns4.WebBlocker().ShowDialog();
            this.TopMost = topMost;
            this.btnAdd.Select();
        }

        private void btnWriteProtectUSB_Click(object sender, EventArgs e) {
            bool topMost = this.TopMost;
            this.TopMost = false;
            new ns4.WriteProtect().ShowDialog();
            this.TopMost = topMost;
            this.btnAdd.Select();
        }

        /// <summary>
        /// Follows the same launch-and-refocus pattern as the other external tools.
        /// </summary>
        private void btnPowerSwitch_Click(object sender, EventArgs e) {
            this.TopMost = false;
            try {
                Process.Start(Path.Combine(Application.StartupPath, "PowerSwitch.exe"));
            } catch {
            }
            this.btnAdd.Select();
        }

        private void btnShortcutKeys_Click(object sender, EventArgs e) {
            this.TopMost = false;
            try {
                Process.Start(Path.Combine(Application.StartupPath, "ShortcutKeys.exe"));
            } catch {
            }
            this.btnAdd.Select();
        }

        private void helpToolStripMenuItem_Click(object sender, EventArgs e) {
            Process.Start("http://www.vendor.example/securefolder-help.aspx");
        }

        /// <summary>
        /// While the tools panel is showing, Remove, Secure and Insecure are disabled; hiding the
        /// panel hands control state back to UpdateFolderButtons.
        /// </summary>
        private void pnlTools_VisibleChanged(object sender, EventArgs e) {
            if (this.pnlTools.Visible) {
                this.btnInsecure.Enabled = false;
                this.btnSecure.Enabled = false;
                this.btnRemove.Enabled = false;
            } else
                this.UpdateFolderButtons();
        }

        private void btnComputeHash_Click(object sender, EventArgs e) {
            this.TopMost = false;
            try {
                Process.Start(Path.Combine(Application.StartupPath, "ComputeHash.exe"));
            } catch {
            }
            this.btnAdd.Select();
        }
        /// <summary>
        /// Opens Launcher.Program.OrderURL through the shell without a try/catch, so an exception
        /// here reaches the caller.
        /// </summary>
        private void StatusDaysLeft_Click(object sender, EventArgs e) {
            Process.Start(Launcher.Program.OrderURL);
        }
        private void TSSComputeHash_Click(object sender, EventArgs e) {
            this.TopMost = false;
            try {
                Process.Start(Path.Combine(Application.StartupPath, "ComputeHash.exe"));
            } catch {
            }
            this.btnAdd.Select();
        }
        private void ctxComputeHash_Click(object sender, EventArgs e) {
            try {
                Process.Start(Path.Combine(Application.StartupPath, "ComputeHash.exe"));
            } catch {
            }
        }

        /// <summary>
        /// components holds the designer-created components. They are disposed only when disposing
        /// is true, meaning an explicit Dispose call rather than finalization, and the base Form is
        /// disposed in either case.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null)
                this.components.Dispose();
            base.Dispose(disposing);
        }
    }
}
