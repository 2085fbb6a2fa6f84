using System.Drawing;

namespace Launcher
{
	/// <summary>
	/// These are process-wide static values, so every form that reads them shares one set of
	/// colors.
	/// </summary>
	internal sealed class ThemeColors
	{
		public static Color ButtonColor { get; set; }

		public static Color FormBackColor { get; set; }

		public static Color ButtonForeColor { get; set; }

		public static Color MenuBarColor { get; set; }

		public static Color TextColor { get; set; }
	}
}
