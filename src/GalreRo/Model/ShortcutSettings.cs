/*
 * Base for stored shortcut settings. Create picks the concrete type from the source, and every new
 * instance stamps CreatedOn with the current UTC time.
 */
using System;
using SQLite;

namespace GalreRo.Model
{
	public abstract class ShortcutSettings
	{
		[Ignore]
		public abstract ShortcutSource Source { get; }

		protected ShortcutSettings(string shortcut = null)
		{
			Shortcut = shortcut;
			CreatedOn = DateTime.UtcNow;
		}

		public static ShortcutSettings Create(string shortcut = null, ShortcutSource source = ShortcutSource.Cloud)
		{
			switch (source)
			{
				case ShortcutSource.Cloud:
					return new CloudShortcutSettings(shortcut);
				// Any source other than Cloud yields local settings.
				default:
					return new LocalShortcutSettings(shortcut);
			}
		}

		public virtual string Shortcut { get; set; }

		public bool HideStatusBar { get; set; }

		public DateTime CreatedOn { get; set; }
	}
}
