using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
namespace ns2
{
	internal sealed partial class SecureFolder : Form
	{
		/// <summary>
		/// Per-folder options held as a value type, so assigning or passing one copies all five
		/// fields rather than sharing them.
		/// </summary>
		private struct FolderSettings
		{
			[field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public string Folder
			{
				get;
				set;
			}

			[field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public int RemoveMode
			{
				get;
				set;
			}

			[field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public int AddMode
			{
				get;
				set;
			}

			[field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool CleanEntry
			{
				get;
				set;
			}

			[field: DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public bool OpenFolder
			{
				get;
				set;
			}
		}
	}
}
