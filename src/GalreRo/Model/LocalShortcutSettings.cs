/*
 * Settings for a locally stored prototype, one row per prototype id, with extra fields used for
 * display in listings.
 */
using SQLite;
using System;

namespace GalreRo.Model
{
	public class LocalShortcutSettings : ShortcutSettings, IShortcut
	{
		public LocalShortcutSettings() : this(null)
		{

		}

		public LocalShortcutSettings(string shortcut = null) : base(shortcut)
		{
		}

		public override ShortcutSource Source => ShortcutSource.Local;

		public string Name { get; set; }

		public bool EncounteredError { get; set; }

		[PrimaryKey]
		public Guid TargetPrototypeId { get; set; }


		public string SizeInKB { get; set; }

		/// <summary>
		/// This value is computed from CreatedOn and marked Ignore, so no column is created for it.
		/// </summary>
		[Ignore]
		public string DateString => CreatedOn.ToString("MMM dd, yyyy");
		
		[Ignore]
		public bool IsFolderOrFilesystem => false;

		/// <summary>
		/// Older tables may lack this column; LocalData adds it before saving.
		/// </summary>
		public int ResourceDirVersion { get; set; }
	}
}
