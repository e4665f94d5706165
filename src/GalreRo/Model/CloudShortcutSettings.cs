/*
 * Settings for a cloud shortcut, stored in their own SQLite table and keyed by the shortcut
 * string.
 */
using SQLite;

namespace GalreRo.Model
{
  public class CloudShortcutSettings : ShortcutSettings
  {
    public CloudShortcutSettings() : this(null)
    {

    }

    public CloudShortcutSettings(string shortcut = null) : base(shortcut)
    {
    }

    public override ShortcutSource Source => ShortcutSource.Cloud;

    /// <summary>
    /// The override exists to mark Shortcut as this table's primary key.
    /// </summary>
    [PrimaryKey]
    public override string Shortcut
    {
      get => base.Shortcut;
      set => base.Shortcut = value;
    }
  }
}
