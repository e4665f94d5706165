/*
 * Holds shared values: version thresholds, key strings, user-facing error text, layout sizes and a
 * toast duration. All are compile-time constants except the Version fields, which are read-only
 * statics built when the class is first initialized.
 */
using System;

namespace GalreRo.Utils
{
  public static class AxConstants
  {
    /// <summary>
    /// APP_ASSEMBLY_VERSION is a fixed literal, while ASSEMBLY_VERSION is read by reflection from
    /// the executing assembly at type initialization. The two can therefore differ if the build's
    /// version changes without this literal being edited.
    /// </summary>
    public const string APP_ASSEMBLY_VERSION = "1.0.1.0";
    public static readonly Version ASSEMBLY_VERSION = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;

    public static readonly Version SUPPORTED_ENTERPRISE_VERSION = new Version(1, 0, 0, 172);
    public static readonly Version USING_ZIP_VERSION = new Version(1, 0, 0, 177);

    public const string USED_ENTERPRISE_LOGIN = "com.quaratia.valdero.used_enterprise_login_last_time";
    public const string ACCOUNT_SERVER_ID =   "com.quaratia.valdero.normal";
    public const string ACCOUNT_SERVER_ENT_ID =   "com.quaratia.valdero.enterprise";
    public const string ACCOUNT_SERVER_KEY = "account_server";
    public const string ACCOUNT_PWD_KEY =   "account_password";
    public const string ACCOUNT_USERID_KEY =   "account_userid";
    public const string ACCOUNT_AUTHTOKEN_KEY =  "account_authtoken";
    public const string ACCOUNT_ENCRYPTED_KEY = "account_encrypted_password";
    public const string SERVER_LIST_KEY = "enterprise_server_list";
    public const string SHOULD_SKIP_TOUR =  "com.quaratia.valdero.show_help";
     public const string LAST_SESSION =  "last_used_login";

    /// <summary>
    /// These messages are const, so their text is copied into each calling assembly at compile
    /// time. Editing them only takes effect in other assemblies once those are recompiled.
    /// </summary>
    public const string DOWNLOAD_TIMEOUT = "Sorry, the project could not be downloaded. It may still be processing, especially if it is large. Please try again in a few minutes. If the problem persists, contact support@vendor.example.";
    public const string ENTERPRISE_NEEDS_UPGRADE = "Sorry, your Quaratia Cloud Enterprise server needs an update before you can connect through this app.";
    public const string CONNECTION_ERROR = "Could not connect to Quaratia Cloud. Please try again or contact support@vendor.example";
    public const string CONNECTION_MESSAGE = "Could not connect to Quaratia Cloud";
    public const string EMPTY_PAGES_ERROR = "It looks like the HTML Generator of this project does not have any pages selected. Please generate at least one page.";
    public const string SAML_LOGIN_ERROR = "Unable to authenticate account through identity provider. Please try again or contact your IT team for assistance.";

    public const int DIALOG_CONTENT_MARGIN = 16;
    public const int CELL_TITLE_LEFT_MARGIN = 52;
    public const int CELL_ROW_HEIGHT = 56;
    public const int CELL_SEPARATOR_HEIGHT = 8;
    public const int TAB_BAR_HEIGHT = 58;
    /// <summary>
    /// Value is in milliseconds: 5000 ms is five seconds.
    /// </summary>
    public const int TOAST_TIME_IN_MS = 5000;
    public const int RP9_RESOURCE_DIR = 3600;
    public const int RP9_RESOURCE_DIR_FIVE_DIGIT = 15940;

  }
}
