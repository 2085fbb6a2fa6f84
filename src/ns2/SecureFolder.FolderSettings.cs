/*
 * Groups a folder path with its remove and add modes and two flags.
 */
using System.Windows.Forms;
namespace ns2
{
	internal sealed partial class SecureFolder : Form
	{
		private struct FolderSettings
		{
			public string Folder { get; set; }

			public int RemoveMode { get; set; }

			public int AddMode { get; set; }

			public bool CleanEntry { get; set; }

			public bool OpenFolder { get; set; }
		}
	}
}
