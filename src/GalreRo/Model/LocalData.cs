/*
 * Manages per-user local storage: an SQLite settings database and zip and html folders under the
 * personal folder, plus a per-install id kept in Android shared preferences. InitPaths must run
 * before Open or any load, save or delete, because it sets the database path; ClearPaths empties
 * these paths again. Open creates the tables on first use. When only the previous version's
 * database exists, Open moves it and the old zips and html folders into the current per-user
 * locations. Each public load, save and delete opens its own connection and disposes it before
 * returning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using Android.Content;
using Android.Preferences;
using GalreRo.Model;
using GalreRo.Service;
using SQLite;
using Xamarin.Forms;

namespace GalreRo.Model
{
  public static class LocalData
  {
    public static string LocalZipPath;
    public static string LocalHtmlPath;
    private const int DB_VERSION = 2;
    private static string SETTINGS_DB_FILE;
    public static readonly Guid INSTANCE_ID;

    /// <summary>
    /// Returns settings.{version}.db3 when userId is the default Guid, which is how Open names the
    /// older database. Otherwise the name also carries ValdeRo.UserId as 32 hex digits, e.g.
    /// settings.2.&lt;hex&gt;.db3.
    /// </summary>
    private static string GetDbFilePath(int dbVersion, Guid userId = default(Guid))
    {
      string dbDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
      if (userId != default(Guid))
      {
        return Path.Combine(dbDir, string.Format("settings.{0}.{1}.db3", dbVersion, ValdeRo.UserId.ToString("N")));
      }
      else
      {
        return Path.Combine(dbDir, string.Format("settings.{0}.db3", dbVersion));
      }
    }
    
    public static void InitPaths(Guid userid)
    {
      SETTINGS_DB_FILE = GetDbFilePath(DB_VERSION, userid);
      string dbDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
      // Both folders sit in a per-user subfolder and are created if absent, so later file writes
      // need not check for them.
      LocalZipPath = Path.Combine(dbDir, ValdeRo.UserId.ToString("N"), "zips");
      if (!Directory.Exists(LocalZipPath))
        Directory.CreateDirectory(LocalZipPath);
      LocalHtmlPath = Path.Combine(dbDir, ValdeRo.UserId.ToString("N"), "html");
      if (!Directory.Exists(LocalHtmlPath))
        Directory.CreateDirectory(LocalHtmlPath);
    }

    public static void ClearPaths()
    {
      SETTINGS_DB_FILE = "";
      LocalZipPath = "";
      LocalHtmlPath = "";
    }

    /// <summary>
    /// Runs once, on first use of LocalData, and reads Forms.Context, so Xamarin.Forms must be
    /// initialised first. It reuses the stored id, or creates one and commits it so that later
    /// starts get the same value.
    /// </summary>
    static LocalData()
    {
      var context = Forms.Context;
      var prefs = PreferenceManager.GetDefaultSharedPreferences(Forms.Context);
      var uid = prefs.GetString(context.Resources.GetString(Resource.String.userid), "");
      if (!string.IsNullOrEmpty(uid))
      {
        INSTANCE_ID = new Guid(uid);
      }
      else
      {
        INSTANCE_ID = Guid.NewGuid();
        ISharedPreferencesEditor editor = prefs.Edit();
        editor.PutString(context.Resources.GetString(Resource.String.userid), INSTANCE_ID.ToString());
        editor.Commit();
      }
    }

    public static SQLiteConnection Open()
    {
      SQLiteConnection db;
      // A missing file means this is the first run for this database version or user.
      if (!File.Exists(SETTINGS_DB_FILE))
      {
        string dbDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

        // The previous version's file has no user id in its name. Moving it keeps the old rows,
        // and CreateDb then creates the tables if they are absent.
        var prevDbFile = GetDbFilePath(DB_VERSION - 1);
        if (File.Exists(prevDbFile))
        {
          File.Move(prevDbFile, SETTINGS_DB_FILE);
          db = new SQLiteConnection(SETTINGS_DB_FILE);

          CreateDb(db);          
          
          var prevZip = Path.Combine(dbDir, "zips");
          if (Directory.Exists(prevZip))
          {
            // Any existing target is deleted first because Directory.Move fails when the
            // destination exists.
            if (Directory.Exists(LocalZipPath))
              Directory.Delete(LocalZipPath, true);
            Directory.Move(prevZip, LocalZipPath);
          }

          var prevHtml = Path.Combine(dbDir, "html");
          if (Directory.Exists(prevHtml))
          {
            if (Directory.Exists(LocalHtmlPath))
              Directory.Delete(LocalHtmlPath, true);
            Directory.Move(prevHtml, LocalHtmlPath);
          }
        }
        else
        {
          db = new SQLiteConnection(SETTINGS_DB_FILE);
          CreateDb(db);
        }

      }
      else
      {
        db = new SQLiteConnection(SETTINGS_DB_FILE);
      }

      return db;
    }

    public static void Save(this ShortcutSettings settings)
    {
      using (var db = Open())
      {
        Save(settings, db);
      }
    }

    private static void Save(ShortcutSettings settings, SQLiteConnection db)
    {
      // Local settings are keyed by TargetPrototypeId and cloud ones by Shortcut, so each branch
      // looks up its own key to choose between Update and Insert.
      if (settings is LocalShortcutSettings)
      {
        // Older databases lack newer columns of LocalShortcutSettings, so add them here.
        var resourceDirColumn = from objectInfo in db.GetTableInfo(nameof(LocalShortcutSettings)) where objectInfo.Name == nameof(LocalShortcutSettings.ResourceDirVersion) select objectInfo;
        if (!resourceDirColumn.Any())
        {
          string command = "ALTER TABLE LocalShortcutSettings" + " ADD COLUMN " + nameof(LocalShortcutSettings.ResourceDirVersion) + " INT";
          db.Execute(command);
        }

        var localSettings = (LocalShortcutSettings) settings;
        if (db.Find<LocalShortcutSettings>(localSettings.TargetPrototypeId) != null)
        {
          db.Update(settings);
        }
        else
        {
          db.Insert(settings);
        }

      }
      else
      {
        if (db.Find<CloudShortcutSettings>(settings.Shortcut) != null)
        {
          db.Update(settings);
        }
        else
        {
          db.Insert(settings);
        }
      }
    }

    private static void CreateDb(SQLiteConnection db)
    {
      db.CreateTable<LocalShortcutSettings>();
      db.CreateTable<CloudShortcutSettings>();
    }

    public static ShortcutSettings LoadCloudSettings(string shortcut)
    {
      using (var db = Open())
      {
        var set = db.Find<CloudShortcutSettings>(shortcut);
        // When no row is stored, this yields fresh unsaved cloud settings with CreatedOn set to
        // now, so callers never get null.
        return set ?? ShortcutSettings.Create(shortcut);
      }
    }

    public static IEnumerable<LocalShortcutSettings> LoadLocalSettings(string shortcut)
    {
      using (var db = Open())
      {
        // Several prototypes can share one shortcut, hence a list. Query returns a filled list, so
        // the result stays usable after the connection closes.
        return db.Query<LocalShortcutSettings>("select * from LocalShortcutSettings where Shortcut = ?", shortcut);
      }
    }
    
    public static LocalShortcutSettings LoadLocalSettings(Guid prototypeId)
    {
      using (var db = Open())
      {
        return db.Find<LocalShortcutSettings>(prototypeId);
      }
    }

    public static IEnumerable<LocalShortcutSettings> GetAllLocalSettings()
    {
      using (var db = Open())
      {
        // ToList reads every row before the using block disposes the connection.
        return db.Table<LocalShortcutSettings>().ToList();
      }
    }
    
    public static void DeleteLocalPrototype(Guid prototypeId)
    {
      using (var db = Open())
      {
        db.Delete<LocalShortcutSettings>(prototypeId);
      }
    }

    private static string GetPath(string key, ShortcutSource source)
    {
      return Path.Combine(SETTINGS_DB_FILE, $"{key}.{source}.json");
    }
  }
}
