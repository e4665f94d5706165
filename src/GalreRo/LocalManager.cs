/*
 * Tracks prototype archives that are being downloaded or unpacked, and maps each prototype id to
 * three places on disk: the archive under LocalData.LocalZipPath, and the extracted folder and
 * sitemap info file under LocalData.LocalHtmlPath. Callers put a DownloadInfo into
 * CURRENT_DOWNLOADS or CURRENT_UNZIPPING, update its progress, and remove it when done. These two
 * dictionaries are concurrent, so several tasks can read and change them at once. Unzip extracts
 * the archive, deletes it, writes the sitemap file and saves the settings, in that order. Cleanup
 * and DeletePrototype remove leftover files for an id.
 */
using System.Collections.Concurrent;
using GalreRo.Model;
using GalreRo.Service;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.IO;
using System.Threading.Tasks;
using GalreRo.Utils;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;

namespace GalreRo
{
    public abstract class DownloadInfo
    {
        public LocalShortcutSettings Settings { get; set; }

        /// <summary>
        /// GetDownloadProgress truncates this to an int, so callers polling progress only see whole
        /// steps.
        /// </summary>
        public float PercentComplete { get; set; }
    }

    public static class LocalManager
    {
        /// <summary>
        /// IsPrototypeDownloading reports whether an id is a key here. Cleanup treats a listed id
        /// as unfinished and removes its archive and extracted folder.
        /// </summary>
        public static readonly ConcurrentDictionary<Guid, DownloadInfo> CURRENT_DOWNLOADS = new ConcurrentDictionary<Guid, DownloadInfo>();
        public static readonly ConcurrentDictionary<Guid, DownloadInfo> CURRENT_UNZIPPING = new ConcurrentDictionary<Guid, DownloadInfo>();

        public static string GetHtmlDir(Guid targetPrototypeId)
        {
            // The "N" format writes the GUID as 32 hex digits with no hyphens. Cleanup parses
            // names in this form back into ids.
            return $"{LocalData.LocalHtmlPath}/{targetPrototypeId:N}";
        }

        public static string GetZipFilePath(Guid targetPrototypeId)
        {
            return $"{LocalData.LocalZipPath}/{targetPrototypeId:N}.tgz";
        }

        public static string GetInfoFilePath(Guid prototypeId)
        {
            // This is a file beside the extracted folders, not a folder, so Cleanup's
            // GetDirectories pass never removes it.
            return $"{LocalData.LocalHtmlPath}/{prototypeId:N}.local.json";
        }

        public static bool IsPrototypeDownloading(Guid prototypeId)
        {
            return CURRENT_DOWNLOADS.ContainsKey(prototypeId);
        }

        public static bool IsPrototypeUnzipping(Guid prototypeId)
        {
            return CURRENT_UNZIPPING.ContainsKey(prototypeId);
        }

        public static int GetDownloadCount()
        {
            return CURRENT_DOWNLOADS.Count;
        }

        public static int GetUnzipCount()
        {
            return CURRENT_UNZIPPING.Count;
        }

        public static int GetDownloadProgress(Guid prototypeId)
        {
            // Returns -1 when the id is not downloading. The cast truncates, so 42.9 becomes 42.
            return CURRENT_DOWNLOADS.TryGetValue(prototypeId, out DownloadInfo info) ? (int)info.PercentComplete : -1;
        }

        public static DownloadInfo GetDownloadInfo(Guid prototypeId)
        {
            return CURRENT_DOWNLOADS.TryGetValue(prototypeId, out DownloadInfo info) ? info : null;
        }

        public static DownloadInfo GetUnzipInfo(Guid prototypeId)
        {
            return CURRENT_UNZIPPING.TryGetValue(prototypeId, out DownloadInfo info) ? info : null;
        }

        public static void AddToCurrentDownload(Guid prototypeId, DownloadInfo info)
        {
            // Assigning through the indexer replaces any entry already stored for the same id
            // instead of failing.
            CURRENT_DOWNLOADS[prototypeId] = info;
        }

        public static void AddToCurrentUnzip(Guid prototypeId, DownloadInfo info)
        {
            CURRENT_UNZIPPING[prototypeId] = info;
        }

        public static bool TryRemoveDownload(Guid id)
        {
            return CURRENT_DOWNLOADS.TryRemove(id, out _);
        }

        public static bool TryRemoveUnzip(Guid id)
        {
            return CURRENT_UNZIPPING.TryRemove(id, out _);
        }

        public static void Cleanup()
        {
            // ToDictionary throws if two saved settings share the same TargetPrototypeId.
            var allSettings = LocalData.GetAllLocalSettings().ToDictionary(x => x.TargetPrototypeId);
            foreach(var fsi in new DirectoryInfo(LocalData.LocalZipPath).GetFileSystemInfos())
            {
                // Removing ".tgz" leaves the bare GUID, and files whose name is not a GUID are
                // skipped. An archive is deleted when its id has saved settings or is listed as
                // downloading. In the first case, the saved settings are deleted as well.
                if(Guid.TryParse(fsi.Name.Replace(".tgz", ""), out Guid id) && (allSettings.ContainsKey(id) || CURRENT_DOWNLOADS.ContainsKey(id)))
                {
                    fsi.Delete();
                    if (allSettings.ContainsKey(id))
                    {
                        LocalData.DeleteLocalPrototype(id);
                    }
                }
            }

            foreach(var dir in new DirectoryInfo(LocalData.LocalHtmlPath).GetDirectories())
            {
                // An extracted folder is deleted when no saved settings refer to its id or when a
                // download for that id is still listed.
                if(Guid.TryParse(dir.Name, out Guid id) && (!allSettings.ContainsKey(id) || CURRENT_DOWNLOADS.ContainsKey(id)))
                {
                    dir.Delete(true);
                }
            }
        }

        public static void DeletePrototype(Guid prototypeId)
        {
            // Each piece is checked before it is deleted, so a prototype with only some of its
            // files on disk is still removed. The LocalData entry is removed last.
            var infoPath = GetInfoFilePath(prototypeId);
            if(File.Exists(infoPath)) File.Delete(infoPath);

            var zipPath = GetZipFilePath(prototypeId);
            if(File.Exists(zipPath)) File.Delete(zipPath);

            var htmlDir = GetHtmlDir(prototypeId);
            if(Directory.Exists(htmlDir)) Directory.Delete(htmlDir, true);

            LocalData.DeleteLocalPrototype(prototypeId);
        }

        public static async Task Unzip(LocalShortcutSettings settings)
        {
            // The lookup starts before extraction and is awaited only after the archive is
            // deleted, so it runs while the disk work goes on.
            var infoTask = ValdeRo.GetShortcutInfo(settings.Shortcut, "", false);
            var zipPath = GetZipFilePath(settings.TargetPrototypeId);
            var htmlPath = GetHtmlDir(settings.TargetPrototypeId);
            // This flag chooses between reading a gzip-compressed tar and reading a zip. Both
            // branches pass every entry name through GetEntryPath.
            if (ValdeRo.UseTarToDecompress)
            {
                Directory.CreateDirectory(htmlPath);
                using (var fs = File.OpenRead(zipPath))
                using (var gzipInputStream = new GZipInputStream(fs))
                using (var tarStream = new TarInputStream(gzipInputStream))
                {
                    TarEntry entry;
                    while ((entry = tarStream.GetNextEntry()) != null)
                    {
                        var entryPath = GetEntryPath(htmlPath, entry.Name);
                        if (entry.IsDirectory)
                        {
                            Directory.CreateDirectory(entryPath);
                            continue;
                        }

                        // The parent directory is created here because a file entry may come
                        // before its directory entry, or the archive may have no directory entry
                        // at all.
                        Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                        using (var output = File.Create(entryPath))
                        {
                            tarStream.CopyEntryContents(output);
                        }
                    }
                }
            }
            else
            { 
                Directory.CreateDirectory(htmlPath);
                using (var zipFile = new ICSharpCode.SharpZipLib.Zip.ZipFile(zipPath))
                {
                    foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zipFile)
                    {
                        // Zip entries that are neither directories nor files are skipped.
                        var entryPath = GetEntryPath(htmlPath, entry.Name);
                        if (entry.IsDirectory)
                        {
                            Directory.CreateDirectory(entryPath);
                        }
                        else if (entry.IsFile)
                        {
                            Directory.CreateDirectory(Path.GetDirectoryName(entryPath));
                            using (var input = zipFile.GetInputStream(entry))
                            using (var output = File.Create(entryPath))
                            {
                                input.CopyTo(output);
                            }
                        }
                    }
                }
            }

            // The archive is deleted only after every entry has been extracted without an
            // exception.
            File.Delete(zipPath);

            // File.CreateText overwrites an info file that is already there.
            var sitemap = (await infoTask).Sitemap;
            var json = JsonConvert.SerializeObject(sitemap);
            using (var writer = File.CreateText(GetInfoFilePath(settings.TargetPrototypeId)))
            {
                writer.Write(json);
            }

            // The id leaves CURRENT_UNZIPPING only after its settings are saved, so it is never in
            // neither state.
            LocalData.Save(settings);
            TryRemoveUnzip(settings.TargetPrototypeId);
        }

        private static string GetEntryPath(string rootDir, string entryName)
        {
            // Trimming the trailing separator makes root plus exactly one separator the prefix
            // that every accepted path must start with.
            var root = Path.GetFullPath(rootDir).TrimEnd(Path.DirectorySeparatorChar);
            // A leading '/' is trimmed so that absolute entry names stay under root. Path.Combine
            // returns a rooted second argument unchanged.
            var fullPath = Path.GetFullPath(Path.Combine(root, entryName.TrimStart('/')));
            // For example, root /data/html/abc and entry "../abc2/x" resolve to /data/html/abc2/x.
            // That path shares the text /data/html/abc but not /data/html/abc/, so it is rejected.
            // The comparison is ordinal.
            if (fullPath != root && !fullPath.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                throw new InvalidDataException($"Archive entry '{entryName}' is outside the target directory.");
            }

            return fullPath;
        }
    }
}
