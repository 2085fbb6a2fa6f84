/*
 * Declares the user32 imports for posting a message and registering a named window message.
 * RegisterWindowMessage gives every process the same id for the same name, so separate instances
 * can signal each other.
 */
using System;

namespace Launcher
{
	internal sealed class NativeMethods
	{
		[System.Runtime.InteropServices.DllImport("user32", EntryPoint = "PostMessage")]
		public static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam);

		public const int BroadcastWindowHandle = 65535;

		public static readonly int ShowMeMessageId = RegisterWindowMessage("WM_SHOWME");

		[System.Runtime.InteropServices.DllImport("user32", EntryPoint = "RegisterWindowMessage")]
		public static extern int RegisterWindowMessage(string message);
	}
}
