/*
 * Contract for a saved shortcut to a prototype; callers can only read the folder flag and the date
 * text.
 */
using System;

namespace GalreRo.Model
{
    public interface IShortcut
    {
        string Shortcut { get; set; }
        string Name { get; set; }
        Guid TargetPrototypeId { get; set; }
        bool IsFolderOrFilesystem { get; }
        string DateString { get; }
        int ResourceDirVersion { get; set; }
    }
}
