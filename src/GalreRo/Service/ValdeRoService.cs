/*
 * Declares plain data types passed around by the service layer: a file-system listing entry with
 * derived flags and display text, a shortcut display record, and a server configuration record.
 * None of them has behavior beyond computed getters.
 */
using GalreRo.Model;
using GalreRo.Utils;
using System;
using System.Net.Http;

namespace GalreRo.Service
{
  public class FileSystemEntry : IShortcut
  {
    public string Shortcut { get; set; }

    public string Name { get; set; }

    public Guid TargetPrototypeId { get; set; }

    public DateTime? LastModifiedOn { get; set; }

    public Guid FolderId { get; set; }
    /// <summary>
    /// This flag is computed rather than stored. Any non-empty FolderId makes the entry a folder,
    /// and setting FolderId back to Guid.Empty clears it. Nothing stops FolderId and FilesystemId
    /// from both being set, in which case IsFolder and IsFilesystem are both true.
    /// </summary>
    public bool IsFolder { get { return FolderId != Guid.Empty; } }

    public Guid FilesystemId { get; set; }
    public bool IsFilesystem { get { return FilesystemId != Guid.Empty; } }

    public bool IsFolderOrFilesystem { get { return IsFilesystem || IsFolder; } }

    /// <summary>
    /// Formats with the current culture's abbreviated month name, a two-digit day and a four-digit
    /// year. When LastModifiedOn is null it returns the fixed placeholder, so callers always get a
    /// non-null string.
    /// </summary>
    public string DateString => LastModifiedOn?.ToString("MMM dd, yyyy") ?? "??? ??, ????";

    public bool IsTeamProject { get; set; }

    public bool IsExpoProject { get; set; }

    public string PrototypeUrl { get; set; }

    public int ResourceDirVersion { get; set; }
  }

  public class ShortcutDisplayInfo
  {
    public string Shortcut{ get; set; }

    public string AuthenticatedUrl { get; set; }

    public Sitemap Sitemap { get; set; }
  }

  /// <summary>
  /// Flat settings record made only of auto-properties with no initializers. Strings start null,
  /// bools start false and MaxFileSize starts at zero until a caller or deserializer fills them.
  /// </summary>
  public class ValdeRoConfigModel
  {
    public string ValdeRoPublicClientUrl { get; set; }
    public string ValdeRoHost { get; set; }
    public string ValdeRoHostUrl { get; set; }
    public string ValdeRoHostSecureUrl { get; set; }
    public string AxSitesFramedPrototypeDomain { get; set; } 
    public string AccountServiceUrl { get; set; }
    public string AccountServiceSecureUrl { get; set; }
    public string LicensingServiceHost { get; set; }
    public bool MatchProtocolMode { get; set; }

    public bool ValdeRoOnPrem { get; set; }
    public bool NeedsSetup { get; set; }
    public bool NeedsDbUpgrade { get; set; }
    public bool DisableSetup { get; set; }
    public bool LdapAuthenticationEnabled { get; set; }

    public string Version { get; set; }
    public string ReleaseDate { get; set; }
    public string SchemaVersion { get; set; }
    public bool IsSubInstance { get; set; }
    public string VCurrentUrl { get; set; }
    public int MaxFileSize { get; set; }
    public bool SubInstancesSupported { get; set; }
    public string SubInstanceTopLevelDomain { get; set; }
    public string SamlUrl { get; set; }
    public bool EnablePlugins { get; set; }
    public bool EnableBetaFeatures { get; set; }
    public bool PasswordUseExtraRules { get; set; }
    public string ManagePageMessage { get; set; }
    public bool ReadOnlyMode { get; set; }
    public string ReadOnlyMessage { get; set; }
    public string GoogleReCaptchaSiteKey { get; set; }
    public bool EnablePushNotifications { get; set; }
    public bool EnableWorkspacesMigration { get; set; }
    public bool EnableActivityFeedUI { get; set; }
    public bool AllowOndemand { get; set; }
  }
}
