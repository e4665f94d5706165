/*
 * Plain JSON shapes that ValdeRo deserializes with Newtonsoft: a success envelope with an optional
 * typed data payload, and the listing, workspace, folder, shortcut and zip-file records inside it.
 * None of these types holds logic beyond ListingJs filling empty collections.
 */
using System;
using System.Collections.Generic;

namespace GalreRo.Service
{
    /// <summary>
    /// Envelope read by ForgotPassword directly and, through ResponseObject&lt;T&gt;, by the
    /// listing and zip calls; DoLogin reads its own fields from a raw JObject instead.
    /// </summary>
    public class ResponseObject
    {
        public bool success { get; set; }
        public string message { get; set; }
        public string errorMessage { get; set; }
        public string redirecturl { get; set; }
    }

    /// <summary>
    /// data carries the typed payload; it stays null when the JSON has no data key.
    /// </summary>
    public class ResponseObject<T> : ResponseObject
    {
        public T data { get; set; }
    }

    /// <summary>
    /// Payload of the root-folder request; GetFolderContents reads only Listing from it.
    /// </summary>
    public class FilesystemRootListingJs
    {
        public FilesystemJs FilesystemInfo { get; set; }
        public ListingJs Listing { get; set; }
    }

    public class ListingJs
    {
        public List<InvitationJs> Invitations { get; set; }
        public List<FilesystemJs> Filesystems { get; set; }
        public List<FolderRowJs> Folders { get; set; }
        public List<ShortcutJs> Shortcuts { get; set; }
        public Dictionary<string, string> AdditionalVars { get; set; }

        /// <summary>
        /// Starts every collection empty, so a key absent from the JSON still leaves GetFolder
        /// something to enumerate.
        /// </summary>
        public ListingJs()
        {
            Invitations = new List<InvitationJs>();
            Filesystems = new List<FilesystemJs>();
            Folders = new List<FolderRowJs>();
            Shortcuts = new List<ShortcutJs>();
            AdditionalVars = new Dictionary<string, string>();
        }

        /// <summary>
        /// Keeps the same invariant as the parameterless constructor: no collection is null after
        /// construction.
        /// </summary>
        public ListingJs(List<InvitationJs> invitations, List<FilesystemJs> filesystems, List<FolderRowJs> folders, List<ShortcutJs> shortcuts, Dictionary<string, string> additionalVars)
        {
            Invitations = invitations ?? new List<InvitationJs>();
            Filesystems = filesystems ?? new List<FilesystemJs>();
            Folders = folders ?? new List<FolderRowJs>();
            Shortcuts = shortcuts ?? new List<ShortcutJs>();
            AdditionalVars = additionalVars ?? new Dictionary<string, string>();
        }
    }

    public class InvitationJs
    {
        public Guid FilesystemId { get; set; }
        public string Owner { get; set; }
        public string FilesystemName { get; set; }
        public string Message { get; set; }
        public DateTime CreatedOn { get; set; }
    }

    /// <summary>
    /// GetFolder maps FilesystemId, DisplayName and CreatedOn into workspace entries; the other
    /// fields are not read in ValdeRo.
    /// </summary>
    public class FilesystemJs
    {
        public string DisplayName { get; set; }
        public bool IsDefaultFs { get; set; }
        public Guid FilesystemId { get; set; }
        public string Owner { get; set; }
        public List<string> InvitedUsers { get; set; }
        public List<string> SharedUsers { get; set; }
        public bool ViewerFs { get; set; }
        public bool HttpsOnly { get; set; }
        public bool UserViewOnly { get; set; }
        public DateTime CreatedOn { get; set; }
        public int EntryCount { get; set; }
    }

    /// <summary>
    /// GetFolder keeps FolderId and FolderName and orders folders by CreatedOn, newest first.
    /// </summary>
    public class FolderRowJs
    {
        public Guid FolderId { get; set; }
        public string FolderName { get; set; }
        public DateTime CreatedOn { get; set; }
        public int EntryCount { get; set; }
    }

    /// <summary>
    /// GetFolder lists a shortcut only when TargetPrototypeId has a value and ShortcutState is
    /// exactly "Ok"; its date there is the later of CreatedOn and
    /// TargetPrototypeGenerationTimestamp.
    /// </summary>
    public class ShortcutJs
    {
        public string PrototypeUrl { get; set; }
        public bool CustomDomain { get; set; }
        public string Shortcut { get; set; }
        public string Name { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime? ModifiedOn { get; set; }
        public DateTime? DeletedOn { get; set; }
        public bool HasPassword { get; set; }
        public bool FeedbackEnabled { get; set; }
        public string ShortcutState { get; set; }
        public Guid? TargetPrototypeId { get; set; }
        public string TargetPrototypeFileName { get; set; }
        public DateTime? TargetPrototypeCreatedOn { get; set; }
        public DateTime? TargetPrototypeGenerationFailedTimestamp { get; set; }
        public DateTime? TargetPrototypeGenerationTimestamp { get; set; }
        public bool? Regenerating { get; set; }

        public bool InFsViewerFolder { get; set; }

        public bool IsTeamProject { get; set; }

        public bool IsExpoProject { get; set; }
        /// <summary>
        /// A null ResourceDirVersion becomes 0 in the entry built by GetFolder.
        /// </summary>
        public int? ResourceDirVersion { get; set; }
    }

    /// <summary>
    /// data payload of GenerateZipFile; GetShortcutZipUrl returns FileUrl as is.
    /// </summary>
    public class ZippedFileJs
    {
        public string FileUrl { get; set; }
    }
}
