/*
 * Holds serializable settings records: one secured folder's path with an integer mode, and the
 * program-wide options.
 */
using System;

namespace SecureFolder
{
	[Serializable]
	public sealed class SecuredFolder
	{
		public string FolderPath { get; set; }

		public int Mode { get; set; }

		public SecuredFolder(string FolderPath, int Mode = 0)
		{
			// The path is stored lowercased, as Recovery also does with its selected path; a null
			// path throws here.
			this.FolderPath = FolderPath.ToLower();
			this.Mode = Mode;
		}
	}

	[Serializable]
	public sealed class ProgramSettings
	{
		public int LastSelectedMode { get; set; }

		public int CloseAction { get; set; }

		public bool ContextMenu { get; set; }

		public bool RunCleanerOnExit { get; set; }

		public bool ChageFolderIcon { get; set; }

		public bool CheckUpdate { get; set; }

		public bool TopMost { get; set; }
	}
}
