/*
 * Runs the manual update check, the startup update check and licence verification against a local
 * HTTP service started by ServiceStandIn. ServiceStandIn writes a one-product data file, starts a
 * Python script on a free loopback port, points the service URL setting at it and waits until the
 * port accepts connections. Dispose kills the process, so code run after it meets a closed port.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using App.Folders;
using Launcher;
using Xunit;

namespace SecureFolder.Tests
{
	/// <summary>
	/// Runs stubs/caltalix_service.py on a free loopback port with a data file of the test's own.
	/// </summary>
	internal sealed class ServiceStandIn : IDisposable
	{
		private readonly Process process;

		internal ServiceStandIn(string versionId, string versionString)
		{
			string data = Path.Combine(TestEnv.Work, "products.json");
			File.WriteAllText(data, "{\"1\": {\"VersionID\": \"" + versionId + "\", \"VersionString\": \"" + versionString + "\", \"ReleaseDate\": \"1-June-2026\", \"Size\": \"3200\", \"Notes\": \"Faster encryption.#Fixes.\"}}");
			// Binding to port 0 makes the system pick a free port. The listener is stopped at once
			// so the script can bind that number.
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			process = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(TestEnv.Root, "stubs", "caltalix_service.py") + "\" " + port + " \"" + data + "\"") { UseShellExecute = false });
			SecureFolder.Properties.Settings.Default["SecFol_CaltaLixServer_CaltaLixServices"] = "http://127.0.0.1:" + port + "/Services.asmx";
			// Polls for up to 10000 ms. Each refused connection throws SocketException, which
			// counts as not ready yet.
			TestEnv.WaitFor(() =>
			{
				try
				{
					new TcpClient("127.0.0.1", port).Close();
					return true;
				}
				catch (SocketException)
				{
					return false;
				}
			}, 10000);
		}

		public void Dispose()
		{
			process.Kill();
			process.WaitForExit();
		}
	}

	public class WebServiceTests
	{
		[Fact]
		public void CheckForUpdates_ShowsNewerVersionOrLatestOrConnectionFailure()
		{
			Ui.Run(() =>
			{
				// With VersionID 8200 the check reports a newer version, and with 8100 it reports
				// the latest. The '#' in Notes shows as a line break.
				using (new ServiceStandIn("8200", "8.2.0.0"))
				using (Dialogs dialogs = new Dialogs())
				{
					FolderUtils.CheckForUpdatesVerbose();
					Assert.Contains("New version of Secure Folder 8.2.0.0", dialogs.AllMessages);
					Assert.Contains("Faster encryption." + Environment.NewLine + "Fixes.", dialogs.AllMessages);
				}
				using (new ServiceStandIn("8100", "8.1.0.0"))
				using (Dialogs dialogs = new Dialogs())
				{
					FolderUtils.CheckForUpdatesVerbose();
					Assert.Contains("this is the latest version", dialogs.AllMessages);
				}
				// No service runs here, and the URL setting still names the killed instance's
				// port, so the connection fails.
				using (Dialogs dialogs = new Dialogs())
				{
					FolderUtils.CheckForUpdatesVerbose();
					Assert.Contains("Server Connection Failed!", dialogs.AllMessages);
				}
			});
		}

		[Fact]
		public void MainWindow_ChecksForUpdatesOncePerDay()
		{
			Ui.Run(() =>
			{
				Program.ApplicationSettings.CheckUpdate = true;
				using (new ServiceStandIn("8100", "8.1.0.0"))
				{
					new ns2.SecureFolder(2).Show();
					// LastUpdateCheck holds only the day of the month, for example 5 on the fifth
					// of any month, not a full date.
					TestEnv.WaitFor(() => Program.RegKey.GetValue("LastUpdateCheck", string.Empty).ToString() == DateTime.Today.Day.ToString());
				}
			});
		}

		[Fact]
		public void Register_InvalidUserAtOnceAndLicenceServerRefusesAnyCode()
		{
			Ui.Run(() =>
			{
				Register form = new Register();
				form.Show();
				Application.DoEvents();
				// The malformed address is refused before any service exists, outside the
				// ServiceStandIn scope.
				TestEnv.Field<TextBox>(form, "txtUser").Text = "not an address";
				using (Dialogs dialogs = new Dialogs())
				{
					TestEnv.Click(form, "btnVerify");
					Assert.Contains("Invalid username or registration code!", dialogs.AllMessages);
				}
				using (new ServiceStandIn("8100", "8.1.0.0"))
				using (Dialogs dialogs = new Dialogs())
				{
					TestEnv.Field<TextBox>(form, "txtUser").Text = "user@example.com";
					TestEnv.Field<TextBox>(form, "txtRegCode").Text = "ANY-CODE-1234";
					TestEnv.Click(form, "btnVerify");
					// btnVerify being enabled again marks the end of the verification attempt.
					TestEnv.WaitFor(() => TestEnv.Field<Button>(form, "btnVerify").Enabled);
					// The form says so only where a network is up, as its own code checks.
					if (new Microsoft.VisualBasic.Devices.Network().IsAvailable)
					{
						Assert.Contains("Invalid username or registration code!", dialogs.AllMessages);
					}
				}
				Assert.False(Program.IsActivated);
				Assert.False(form.IsDisposed);
			});
		}
	}
}
