/*
 * Sets up an isolated test profile and drives the WinForms program from tests. TestEnv's type
 * initializer puts the stub executables first on PATH and redirects the config home into the work
 * directory. Reset wipes that directory, the test registry key and Program's static state, and
 * Ui.Run calls it before each queued action on one STA thread. After the action, Ui.Run disposes
 * the open forms and rethrows any error on the caller's thread. While modal loops pump messages,
 * Dialogs polls the open forms to answer message boxes and pass registered dialog types to
 * handlers.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Forms;
using App.Folders;
using Launcher;
using Microsoft.Win32;
using SecureFolder;

namespace SecureFolder.Tests
{
	/// <summary>
	/// A profile of the tests' own (settings, list, registry key) and the stand-ins of stubs/ on PATH.
	/// Everything that touches Program or a form runs on the one UI thread of Ui.Run.
	/// </summary>
	internal static class TestEnv
	{
		/// <summary>
		/// This is the nearest ancestor of the test assembly's directory that holds the stub
		/// service script under stubs/.
		/// </summary>
		internal static readonly string Root = FindRoot();

		/// <summary>
		/// All lower-case and outside TMPDIR: the program lower-cases folder paths, and Mono's
		/// file system is case-sensitive.
		/// </summary>
		internal static readonly string Work = "/tmp/securefolder-tests";

		/// <summary>
		/// Its path reaches the stub programs through the STUB_LOG variable, and ReadStubLog reads
		/// it back.
		/// </summary>
		internal static string StubLog
		{
			get { return Path.Combine(Work, "stubs.log"); }
		}

		/// <summary>
		/// Because the stub directory is prepended rather than appended, its executables are found
		/// before any system ones with the same name.
		/// </summary>
		static TestEnv()
		{
			Environment.SetEnvironmentVariable("PATH", Path.Combine(Root, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
			Environment.SetEnvironmentVariable("BROWSER", Path.Combine(Root, "stubs", "bin", "browser"));
			Environment.SetEnvironmentVariable("STUB_LOG", StubLog);
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Work, "config"));
		}

		/// <summary>
		/// The search climbs one parent per pass. At "/" the length is 1, so it throws there
		/// instead of climbing forever.
		/// </summary>
		private static string FindRoot()
		{
			string dir = Path.GetDirectoryName(typeof(TestEnv).Assembly.Location);
			while (!File.Exists(Path.Combine(dir, "stubs", "caltalix_service.py")))
			{
				if (dir.Length < 2) throw new InvalidOperationException("stubs/ not found");
				dir = Path.GetDirectoryName(dir.TrimEnd('/'));
			}
			return dir;
		}

		/// <summary>
		/// The order matters: the work directory is recreated and made current before any path
		/// under it is assigned or written.
		/// </summary>
		internal static void Reset()
		{
			if (Directory.Exists(Work))
			{
				Directory.Delete(Work, true);
			}
			Directory.CreateDirectory(Work);
			// A test that moved into a folder under Work would leave the next one in a deleted folder.
			Directory.SetCurrentDirectory(Work);
			// The key name is set before the tree is deleted, so the delete and the reopen both
			// hit the test key. With false, a missing key is not an error.
			Program.SecureKey = "Software\\CaltaLix\\Secure Folder Tests";
			Registry.CurrentUser.DeleteSubKeyTree(Program.SecureKey, false);
			Program.RegKey = Registry.CurrentUser.CreateSubKey(Program.SecureKey);
			Program.SettingsFile = Path.Combine(Work, "Configuration.bin");
			Program.FolderListFile = Path.Combine(Work, "FolderList.bin");
			// These settings are assigned before SaveSettings runs, after SettingsFile already
			// points into Work.
			Program.ApplicationSettings = new ProgramSettings { ChageFolderIcon = true, ContextMenu = true, LastSelectedMode = 3, RunCleanerOnExit = true };
			FolderUtils.SaveSettings();
			Program.FolderList = new Hashtable();
			Program.IsActivated = false;
			Program.IsExpired = false;
			Program.TrialDays = 0;
			Program.ShellDirectory = null;
			Program.ApplicationVersion = "Secure Folder 8.1.0.0";
			Program.OrderURL = "http://www.vendor.example/purchase-securefolder.aspx";
			// Nothing listens there: no test reaches the vendor's host.
			SecureFolder.Properties.Settings.Default["SecFol_CaltaLixServer_CaltaLixServices"] = "http://127.0.0.1:9/Services.asmx";
		}

		/// <summary>
		/// The main window in mode 2, logged in with the password "pw".
		/// </summary>
		internal static ns2.SecureFolder OpenLoggedIn()
		{
			// The password hash is stored before the form is built. DoEvents lets the messages
			// queued by Show run before the password is typed.
			SetPassword("pw");
			ns2.SecureFolder form = new ns2.SecureFolder(2);
			form.Show();
			Application.DoEvents();
			Field<TextBox>(form, "txtPassword").Text = "pw";
			Click(form, "btnLogin");
			return form;
		}

		/// <summary>
		/// Answers the Modes dialog with the given mask.
		/// </summary>
		internal static Dialogs ChooseMode(this Dialogs dialogs, int mode)
		{
			// Each bit of the mask sets one checkbox. For example, 5 (1|4) checks chkLock and
			// chkEncrypt and clicks btnSecure, while 0 clicks btnCancel.
			return dialogs.On("Modes", form =>
			{
				Field<CheckBox>(form, "chkLock").Checked = (mode & 1) != 0;
				Field<CheckBox>(form, "chkHide").Checked = (mode & 2) != 0;
				Field<CheckBox>(form, "chkEncrypt").Checked = (mode & 4) != 0;
				Click(form, mode == 0 ? "btnCancel" : "btnSecure");
			});
		}

		internal static void CheckAll(ns2.SecureFolder form)
		{
			foreach (ListViewItem item in Field<ListView>(form, "FolderListView").Items)
			{
				item.Checked = true;
			}
		}

		/// <summary>
		/// Both the worker and the processing panel must be idle. The worker can finish before its
		/// completion handler hides the panel.
		/// </summary>
		internal static void WaitForJob(ns2.SecureFolder form)
		{
			System.ComponentModel.BackgroundWorker worker = Field<System.ComponentModel.BackgroundWorker>(form, "decryptWorker");
			WaitFor(() => !worker.IsBusy && !Field<Panel>(form, "pnlProcessing").Visible);
		}

		internal static void SetPassword(string password)
		{
			Program.RegKey.SetValue("Key", FolderUtils.HashPassword(password));
		}

		/// <summary>
		/// A folder holding a.txt, sub/b.dat and sub/deeper/c.txt.
		/// </summary>
		internal static string MakeFolderTree(string name)
		{
			// The return value is lower-cased, so callers must pass lower-case names. Otherwise
			// the path would name a different directory on a case-sensitive file system.
			string folder = Path.Combine(Work, name);
			Directory.CreateDirectory(Path.Combine(folder, "sub", "deeper"));
			File.WriteAllText(Path.Combine(folder, "a.txt"), "plain text of a " + name);
			// The 5000 bytes are i*7 wrapped to a byte. For example, i=37 gives 259, which is
			// stored as 3.
			File.WriteAllBytes(Path.Combine(folder, "sub", "b.dat"), Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray());
			File.WriteAllText(Path.Combine(folder, "sub", "deeper", "c.txt"), "plain text of c " + name);
			return folder.ToLower();
		}

		internal static Dictionary<string, byte[]> Snapshot(string folder)
		{
			// Keys are paths relative to the folder, keeping the leading separator, such as
			// "/sub/b.dat". Two snapshots can be compared key by key.
			return Directory.GetFiles(folder, "*", SearchOption.AllDirectories).ToDictionary(f => f.Substring(folder.Length), f => File.ReadAllBytes(f));
		}

		internal static string ReadStubLog()
		{
			return File.Exists(StubLog) ? File.ReadAllText(StubLog) : string.Empty;
		}

		internal static void RunMain(params string[] args)
		{
			// Main is non-public, so it is reached through reflection. Its exceptions arrive
			// wrapped in TargetInvocationException, which Ui.Run unwraps.
			typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
		}

		internal static T Field<T>(object owner, string name)
		{
			// If no field has this name, GetField returns null and the call throws
			// NullReferenceException. For a static field, owner is ignored.
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
		}

		internal static void SetField(object owner, string name, object value)
		{
			owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, value);
		}

		internal static void Invoke(object owner, string name, params object[] args)
		{
			// Empty arguments are passed as null, so a parameterless method can be invoked.
			owner.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(owner, args.Length == 0 ? null : args);
		}

		internal static void Click(object owner, string name)
		{
			// Only Button and ToolStripItem are handled, and any other control fails the cast.
			// DoEvents then runs the messages the click posted.
			object control = Field<object>(owner, name);
			if (control is Button)
			{
				((Button)control).PerformClick();
			}
			else
			{
				((ToolStripItem)control).PerformClick();
			}
			Application.DoEvents();
		}

		/// <summary>
		/// Pumps messages until the condition holds.
		/// </summary>
		internal static void WaitFor(Func<bool> condition, int milliseconds = 30000)
		{
			// The condition is checked before any wait, so a condition that already holds returns
			// at once. Each miss pumps messages and sleeps 20 ms until the timeout throws.
			Stopwatch stopwatch = Stopwatch.StartNew();
			while (!condition())
			{
				if (stopwatch.ElapsedMilliseconds > milliseconds)
				{
					throw new TimeoutException("Condition not met in time.");
				}
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}
	}

	/// <summary>
	/// Runs every UI step on one long-lived STA thread, where Program's type initializer took its mutex.
	/// </summary>
	internal static class Ui
	{
		private static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();

		static Ui()
		{
			// The loop never ends. IsBackground keeps the thread from holding the process open,
			// and WinForms needs the STA apartment.
			Thread thread = new Thread(() =>
			{
				foreach (Action action in Queue.GetConsumingEnumerable())
				{
					action();
				}
			});
			thread.IsBackground = true;
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
		}

		internal static void Run(Action action)
		{
			Exception error = null;
			ManualResetEventSlim done = new ManualResetEventSlim();
			// Reset runs inside the queued action, so every step starts from the same state on the
			// UI thread.
			Queue.Add(() =>
			{
				try
				{
					TestEnv.Reset();
					action();
				}
				catch (Exception e)
				{
					error = e;
				}
				finally
				{
					// The forms are copied to an array first, because disposing one changes
					// OpenForms while it is enumerated.
					foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
					{
						form.Dispose();
					}
					done.Set();
				}
			});
			// The wait has a three-minute limit, so a hung modal dialog fails the test instead of
			// blocking it.
			if (!done.Wait(TimeSpan.FromMinutes(3)))
			{
				throw new TimeoutException("The UI step did not finish.");
			}
			if (error != null)
			{
				// The reflection wrapper is removed, and ExceptionDispatchInfo rethrows with the
				// original stack trace.
				ExceptionDispatchInfo.Capture(error is TargetInvocationException && error.InnerException != null ? error.InnerException : error).Throw();
			}
		}
	}

	/// <summary>
	/// Answers the modal dialogs that open while it lives: message boxes get Answer and their text
	/// is kept; a form whose type name has a handler is passed to it.
	/// </summary>
	internal sealed class Dialogs : IDisposable
	{
		/// <summary>
		/// A Windows Forms timer ticks on the message loop of the thread that created it. Built on
		/// the Ui thread, it keeps firing inside modal dialog loops there.
		/// </summary>
		private readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };

		private readonly Dictionary<string, Action<Form>> handlers = new Dictionary<string, Action<Form>>();

		/// <summary>
		/// Each form is answered only once, even though it stays open across several ticks.
		/// </summary>
		private readonly HashSet<Form> handled = new HashSet<Form>();

		internal readonly List<string> Messages = new List<string>();

		internal readonly List<string> Opened = new List<string>();

		internal DialogResult Answer = DialogResult.No;

		internal Dialogs()
		{
			timer.Tick += Tick;
			timer.Start();
		}

		internal Dialogs On(string typeName, Action<Form> handler)
		{
			// A second handler for the same type name replaces the first.
			handlers[typeName] = handler;
			return this;
		}

		/// <summary>
		/// Closes every form of these types when it shows.
		/// </summary>
		internal Dialogs Close(params string[] typeNames)
		{
			foreach (string typeName in typeNames)
			{
				On(typeName, form => form.Close());
			}
			return this;
		}

		internal string AllMessages
		{
			get { return string.Join("\n", Messages); }
		}

		private void Tick(object sender, EventArgs e)
		{
			foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
			{
				if (!form.Visible || handled.Contains(form))
				{
					continue;
				}
				string name = form.GetType().Name;
				Action<Form> handler;
				if (name == "MessageBoxForm")
				{
					handled.Add(form);
					// The text is read from the private msgbox_text field. Setting DialogResult
					// then ends the modal loop with Answer.
					Messages.Add(form.Text + ": " + TestEnv.Field<string>(form, "msgbox_text"));
					form.DialogResult = Answer;
				}
				else if (handlers.TryGetValue(name, out handler))
				{
					handled.Add(form);
					Opened.Add(name);
					handler(form);
				}
			}
		}

		/// <summary>
		/// Once the timer stops, later dialogs go unanswered and a modal one blocks the UI thread.
		/// </summary>
		public void Dispose()
		{
			timer.Stop();
			timer.Dispose();
		}
	}
}
