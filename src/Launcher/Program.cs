/*
 * Runs the application as a single instance, and a second launch only broadcasts a registered
 * message. The first instance sets paths and links, then loads or creates the settings and
 * folder-list files and works out trial state from a per-user registry value. It rewrites the
 * uninstall entry when the version changes, then picks a window or a maintenance action from the
 * first argument. The static properties hold this process-wide state, and all of it is filled in
 * before any form runs.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using App.Folders;
using ns2;
using ns4;
using SecureFolder;

namespace Launcher
{
	internal sealed class Program
	{
		[DllImport("user32.dll", EntryPoint = "PostMessage")]
		public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

		/// <summary>
		/// 0xFFFF is the Win32 HWND_BROADCAST handle, so a post to it reaches every top-level
		/// window.
		/// </summary>
		public const int BroadcastWindowHandle = 65535;

		/// <summary>
		/// Resolved once per process; the same name yields the same id in every running instance.
		/// </summary>
		public static readonly int ShowMeMessageId = RegisterWindowMessage("WM_SHOWME");

		[DllImport("user32.dll", EntryPoint = "RegisterWindowMessage")]
		public static extern int RegisterWindowMessage(string message);

		/// <summary>
		/// Starts at 21 but is overwritten, when not activated, with the days since the first
		/// recorded run.
		/// </summary>
		internal static int TrialDays { get; set; }

		internal static bool IsExpired { get; set; }

		internal static bool IsActivated { get; set; }

		internal static bool IsTrial { get; set; }

		/// <summary>
		/// Lower-cased full path, so it matches FolderList keys whatever the casing of the
		/// argument.
		/// </summary>
		internal static string ShellDirectory { get; set; }

		internal static string SecureKey { get; set; }

		internal static string ApplicationVersion { get; set; }

		internal static string BuildDate { get; set; }

		internal static string SettingsFile { get; set; }

		internal static string FolderListFile { get; set; }

		internal static string OrderURL { get; set; }

		internal static string HelpURL { get; set; }

		/// <summary>
		/// Keyed by folder path, with SecuredFolder values whose Mode marks the folder's state.
		/// </summary>
		internal static System.Collections.Hashtable FolderList { get; set; }

		internal static ProgramSettings ApplicationSettings { get; set; }

		internal static RegistryKey RegKey { get; set; }

		[STAThread]
		private static void Main(string[] args)
		{
			// The zero timeout makes a second instance fail at once instead of waiting for the
			// first to exit.
			if (Program.appMutex.WaitOne(TimeSpan.Zero, true))
			{
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				Program.TrialDays = 21;
				Program.BuildDate = "14-January-2016";
				Program.OrderURL = "http://www.vendor.example/purchase-securefolder.aspx";
				Program.HelpURL = "http://www.vendor.example/securefolder.aspx";
				Program.ApplicationVersion = Application.ProductName + " " + Application.ProductVersion;
				Program.SecureKey = "Software\\CaltaLix\\Secure Folder";
				Program.SettingsFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CaltaLix\\SecureFolder\\Configuration.bin");
				Program.FolderListFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CaltaLix\\SecureFolder\\FolderList.bin");
				// Has no effect if the folder exists, but it must run before either .bin file can
				// be saved.
				Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "CaltaLix\\SecureFolder"));

				// On a first run, defaults are built and written at once, so later runs take the
				// load branch.
				if (!File.Exists(Program.SettingsFile))
				{
					ApplicationSettings = new ProgramSettings();
					ApplicationSettings.ChageFolderIcon = true;
					ApplicationSettings.CloseAction = 0;
					ApplicationSettings.ContextMenu = true;
					ApplicationSettings.LastSelectedMode = 3;
					ApplicationSettings.RunCleanerOnExit = true;
					ApplicationSettings.TopMost = false;
					ApplicationSettings.CheckUpdate = true;
					FolderUtils.SaveSettings();
				}
				else
				{
					FolderUtils.LoadSettings();
				}

				// With no list file, an empty table keeps the later lookups and counts from
				// hitting null.
				if (File.Exists(Program.FolderListFile))
				{
					FolderUtils.LoadFolderList();
				}
				else
				{
					Program.FolderList = new System.Collections.Hashtable();
				}

				// The trial start date is kept under this per-user key, apart from the
				// application's own key.
				string text = "Software\\Microsoft\\Cryptography";
				Program.RegKey = Registry.CurrentUser.CreateSubKey(Program.SecureKey);
				if (!Program.IsActivated)
				{
					// An empty LastRun marks a first run: the encrypted date is stored and zero
					// days have passed.
					if (string.IsNullOrEmpty(Registry.CurrentUser.CreateSubKey(text).GetValue("LastRun", string.Empty).ToString()))
					{
						Registry.CurrentUser.CreateSubKey(text).SetValue("LastRun", FolderUtils.EncryptText(DateTime.Today.ToShortDateString()), RegistryValueKind.String);
						Program.TrialDays = 0;
					}
					else
					{
						// TrialDays becomes whole days since the stored date. For example, if the
						// date is 25 days back, TrialDays is 25. That is above 21, so Expired is
						// written and IsExpired is set. At exactly 21 days the trial is still
						// open.
						Program.TrialDays = Convert.ToInt32(DateTime.Today.Subtract(DateTime.Parse(FolderUtils.DecryptText(Registry.CurrentUser.CreateSubKey(text).GetValue("LastRun", FolderUtils.EncryptText(DateTime.Today.ToShortDateString())).ToString()))).TotalDays);
						if (Program.TrialDays > 21)
						{
							Registry.CurrentUser.CreateSubKey(text).SetValue("Expired", "1", RegistryValueKind.String);
							Program.IsExpired = true;
						}
					}
				}

				// A missing entry reads as "", so both a first run and a version change
				// re-register the file association, the context menu and the uninstall entry.
				if (Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\SecureFolder").GetValue("DisplayVersion", "").ToString() != Application.ProductVersion)
				{
					FolderUtils.SetEncryptedFileAssociation(true);
					FolderUtils.SetFolderContextMenu(true);
					RegistryKey registryKey = Registry.CurrentUser.CreateSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\SecureFolder");
					registryKey.SetValue("DisplayName", "Secure Folder", RegistryValueKind.String);
					registryKey.SetValue("DisplayIcon", Application.ExecutablePath, RegistryValueKind.String);
					registryKey.SetValue("DisplayVersion", Application.ProductVersion, RegistryValueKind.String);
					registryKey.SetValue("Publisher", "CaltaLix Softwares", RegistryValueKind.String);
					registryKey.SetValue("HelpLink", Program.HelpURL, RegistryValueKind.String);
					registryKey.SetValue("Contact", "support@vendor.example", RegistryValueKind.String);
					registryKey.SetValue("InstallLocation", Application.StartupPath, RegistryValueKind.String);
					registryKey.SetValue("EstimatedSize", "3100", RegistryValueKind.DWord);
					registryKey.SetValue("VersionMajor", 8, RegistryValueKind.DWord);
					registryKey.SetValue("VersionMinor", 1, RegistryValueKind.DWord);
					registryKey.SetValue("NoModify", 1, RegistryValueKind.DWord);
					registryKey.SetValue("NoRepair", 1, RegistryValueKind.DWord);
					registryKey.SetValue("URLInfoAbout", "http://www.vendor.example/securefolder.aspx", RegistryValueKind.String);
					registryKey.SetValue("URLUpdateInfo", "http://www.vendor.example/securefolder.aspx", RegistryValueKind.String);
					// Uninstall relaunches this executable with /Uninstall, which the argument
					// switch below handles.
					registryKey.SetValue("UninstallString", Application.ExecutablePath + " /Uninstall", RegistryValueKind.String);
					registryKey.Close();
				}

				if (args.Length == 0)
				{
					// A stored Key value picks window mode 2 over 1.
					if (string.IsNullOrEmpty(Program.RegKey.GetValue("Key", string.Empty).ToString()))
					{
						Application.Run(new ns2.SecureFolder(1));
					}
					else
					{
						Application.Run(new ns2.SecureFolder(2));
					}
				}
				else
				{
					// The match ignores case and outer spaces. Options that contain a space match
					// only if passed as one quoted argument.
					switch (args[0].ToUpper().Trim())
					{
						case "/UNINSTALL":
							Application.Run(new ns2.SecureFolder(5));
							break;
						case "/APPBLOCKER":
							Application.Run(new AppBlocker());
							break;
						case "/RESET SETTINGS":
							// Errors are swallowed, so the success box appears only when every
							// step before it succeeds.
							try
							{
								File.Delete(Program.FolderListFile);
								File.Delete(Program.SettingsFile);
								MessageBox.Show("Reset successful!", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							}
							catch
							{
							}
							break;
						case "/RESET CONFIG":
							try
							{
								File.Delete(Program.SettingsFile);
								MessageBox.Show("Reset successful!", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							}
							catch
							{
							}
							break;
						case "/WEBBLOCKER":
							Application.Run(new WebBlocker());
							break;
						case "/RESET":
							try
							{
								// Clears the application's registry key only. The trial values
								// under the other key stay.
								Registry.CurrentUser.DeleteSubKeyTree(Program.SecureKey);
								File.Delete(Program.SettingsFile);
								File.Delete(Program.FolderListFile);
								MessageBox.Show("Reset successful!", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							}
							catch
							{
							}
							break;
						case "/RESET REG":
							try
							{
								Registry.CurrentUser.DeleteSubKeyTree(Program.SecureKey);
								MessageBox.Show("Reset successful!", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							}
							catch
							{
							}
							break;
						case "/AUTO":
						{
							// Paths are collected first because FolderList is changed below, and
							// changing a Hashtable while enumerating its keys throws.
							System.Collections.Generic.List<string> list = new System.Collections.Generic.List<string>();
							foreach (string folder in Program.FolderList.Keys)
							{
								SecuredFolder securedFolder = (SecuredFolder)Program.FolderList[folder];
								if (securedFolder.Mode == 0)
								{
									list.Add(securedFolder.FolderPath);
								}
							}
							foreach (string path in list)
							{
								if (ApplicationSettings.ChageFolderIcon)
								{
									FolderUtils.SetFolderIcon(path, true);
								}
								// Each Mode 0 folder is hidden, locked and stored again as Mode 3,
								// then the list is saved once.
								File.SetAttributes(path, FileAttributes.Hidden | FileAttributes.System);
								FolderUtils.LockFolder(path);
								Program.FolderList.Remove(path);
								Program.FolderList.Add(path, new SecuredFolder(path, 3));
							}
							FolderUtils.SaveFolderList();
							break;
						}
						case "/RESET LIST":
							try
							{
								File.Delete(Program.FolderListFile);
								MessageBox.Show("Reset successful!", Program.ApplicationVersion, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							}
							catch
							{
							}
							break;
						case "/DRIVEMANAGER":
							Application.Run(new DriveManager());
							break;
						case "/PRIVACYSWEEP":
							Application.Run(new PrivacySweep());
							break;
						default:
							// A path that is not an existing directory ends the run with no
							// window.
							Program.ShellDirectory = Path.GetFullPath(args[0]).ToLower();
							if (!Directory.Exists(Program.ShellDirectory))
							{
								break;
							}
							// A folder not yet listed, or listed with Mode 0, opens mode 3 subject
							// to licensing. Any other listed folder opens mode 4.
							if (!Program.FolderList.Contains(Program.ShellDirectory) || ((SecuredFolder)Program.FolderList[Program.ShellDirectory]).Mode == 0)
							{
								if (Program.IsActivated)
								{
									Application.Run(new ns2.SecureFolder(3));
								}
								else if (!Program.IsExpired)
								{
									// Unregistered trial use allows one folder: the list must be
									// empty or already hold this path.
									if (Program.FolderList.Count > 0 && !Program.FolderList.ContainsKey(Program.ShellDirectory))
									{
										if (MessageBox.Show("You can secure only one folder in unregistered version. Click \"Yes\" to purchase Secure Folder.", Program.ApplicationVersion, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
										{
											System.Diagnostics.Process.Start(Program.OrderURL);
										}
									}
									else
									{
										Application.Run(new ns2.SecureFolder(3));
									}
								}
								else if (MessageBox.Show("Your 21 days free trial expired. Click \"Yes\" to purchase Secure Folder.", Program.ApplicationVersion, MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.Yes)
								{
									System.Diagnostics.Process.Start(Program.OrderURL);
								}
							}
							else
							{
								Application.Run(new ns2.SecureFolder(4));
							}
							break;
					}
				}
				// Reached after the chosen window closes or the action finishes.
				Program.appMutex.ReleaseMutex();
				return;
			}
			// Lets an already running instance's windows see the registered message.
			NativeMethods.PostMessage((IntPtr)Program.BroadcastWindowHandle, NativeMethods.ShowMeMessageId, IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// Created on first use of Program. The name is machine-wide, so every launch checks the
		/// same mutex.
		/// </summary>
		private static Mutex appMutex = new Mutex(true, "{9F6F0AC4-B9F1-45fd-A8AF-12F04E4BDE8F}");
	}
}
