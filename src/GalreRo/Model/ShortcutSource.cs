/*
 * Shortcut origin; Cloud is 0 and is the default value.
 */
namespace GalreRo.Model
{
    public enum ShortcutSource
    {
        Cloud,
        Local,
    }
}
