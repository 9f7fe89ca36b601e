/*
 * Keeps a capped, time-ordered list of recently used profile files, each keyed by a hash of its
 * lowercased path. Profiles in the managed profile directory are found by scanning it at start-up.
 * Profiles elsewhere are remembered in a JSON object, which is saved Base64-encoded to the app
 * data file. The shared instance is built before anyone subscribes, so loading raises no events.
 * After that, adds and trims either raise RecentEventHandler later on the UI thread or set
 * ProfilesListChanged, telling the caller to re-read the whole list through
 * MakeManagedProfilesList.
 */
using Json = System.Json;

using log4net;

using Lorvolin.RapidConfiguration.Common;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Lorvolin.RapidConfiguration.Recent
{
    internal class RecentManager : IComparer<FileInfo>
    {
        private static readonly ILog LOG = LogManager.GetLogger(typeof(RecentManager).Name);
        /// <summary>
        /// Maximum number of entries in the sorted list; FixRecentsForLimitCount drops the oldest
        /// entries beyond it.
        /// </summary>
        private const int RecentFileMaxCount = 60;
        private static readonly RecentManager myInstance = new RecentManager();
        /// <summary>
        /// Maps key to full path for profiles outside the managed directory; this object is what
        /// gets saved.
        /// </summary>
        private Json.JsonObject otherProfiles = new Json.JsonObject();
        /// <summary>
        /// Maps key to FileInfo for every listed profile, so a key can find its sorted-list entry,
        /// which is indexed by FileInfo.
        /// </summary>
        private Hashtable recentProfilesTable = new Hashtable();
        /// <summary>
        /// Sorted ascending by CompareFile, so index 0 holds the oldest profile and the last entry
        /// the most recent.
        /// </summary>
        private SortedList<FileInfo, string> sortedRecentProfiles;

        internal static RecentManager Me
        {
            get
            {
                return myInstance;
            }
        }

        /// <summary>
        /// Set when the list changed in a way single events do not describe. While it is true, new
        /// and open notifications are suppressed until MakeManagedProfilesList clears it.
        /// </summary>
        internal bool ProfilesListChanged
        {
            get;
            set;
        }

        private bool otherProfilesListChanged
        {
            get;
            set;
        }

        /// <summary>
        /// Outside profiles are loaded before the managed directory is scanned, both with no
        /// subscriber attached. The flag is then forced true so the first read takes the full list.
        /// </summary>
        internal RecentManager()
        {
            sortedRecentProfiles = new SortedList<FileInfo, string>(this);
            LoadOtherProfileList();
            LoadManagedProfileList();
            ProfilesListChanged = true;
        }

        /// <summary>
        /// A null file sorts before any real file.
        /// </summary>
        public int Compare(FileInfo file1, FileInfo file2)
        {
            if (file1 == null && file2 == null)
            {
                return 0;
            }
            else if (file1 == null)
            {
                return -1;
            }
            else if (file2 == null)
            {
                return 1;
            }
            else
            {
                return CompareFile(file1, file2);
            }
        }

        /// <summary>
        /// Orders by last write time, then last access time, then full path ignoring case, so files
        /// with equal times are still ordered by path.
        /// </summary>
        private static int CompareFile(FileInfo f1, FileInfo f2)
        {
            int ret;

            ret = f1.LastWriteTime.CompareTo(f2.LastWriteTime);
            if (ret != 0)
            {
                return ret;
            }

            ret = f1.LastAccessTime.CompareTo(f2.LastAccessTime);
            if (ret != 0)
            {
                return ret;
            }

            return string.Compare(f1.FullName, f2.FullName, StringComparison.CurrentCultureIgnoreCase);
        }

        internal void AddRecentProfile(string fileFullPath)
        {
            if (!File.Exists(fileFullPath))
            {
                return;
            }

            // Setting the times to now makes this file the newest entry. An empty file also gets
            // its times set here before it is ignored below.
            UpdateFileTimeToNow(fileFullPath);

            FileInfo fileInfo = new FileInfo(fileFullPath);
            string dirFullPath = Directory.GetParent(fileFullPath).FullName;
            /* Ignore zero length (empty) file*/
            if (fileInfo.Length == 0)
            {
                return;
            }

            /* Other profiles should not be contained this directory.
             * Client should remove the file if user deleted it.
             * But leave as a safeguard.
             */
            bool managed = FileManager.ProfileDir.EqualsIgnoreCase(dirFullPath);
            string key = CryptoUtils.ComputeHash256(fileFullPath.ToLower(CultureInfo.CurrentCulture));
            if (!managed)
            {
                if (!otherProfiles.ContainsKey(key))
                {
                    otherProfiles.Add(key, fileFullPath);
                    otherProfilesListChanged = true;
                }
            }

            PutProfileIntoRecentList(key, fileInfo);

            // The save here also writes removals that the trim inside PutProfileIntoRecentList
            // flagged.
            if (otherProfilesListChanged)
            {
                otherProfilesListChanged = false;
                SaveOtherProfileList();
            }
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes"
        )]
        private static void UpdateFileTimeToNow(string file)
        {
            try
            {
                DateTime now = DateTime.Now;
                File.SetLastWriteTime(file, now);
                File.SetLastAccessTime(file, now);
            }
            catch (Exception x)
            {
                // A failure is only logged, and the file is still listed with the times it already
                // had.
                LOG.Warn("Can not update profile time: " + file, x);
            }
        }

        /// <summary>
        /// Removes the profile from the outside list and the recent list, and deletes the file from
        /// disk if it exists, wherever it lives. No event is raised and ProfilesListChanged is left
        /// unchanged.
        /// </summary>
        internal void DelRecentProfile(string profileId)
        {
            if (otherProfiles.ContainsKey(profileId))
            {
                otherProfiles.Remove(profileId);
                SaveOtherProfileList();
            }

            FileInfo fileInfo = (FileInfo)recentProfilesTable[profileId];
            if (fileInfo != null)
            {
                if (File.Exists(fileInfo.FullName))
                {
                    File.Delete(fileInfo.FullName);
                }
                recentProfilesTable.Remove(profileId);
                // The FileInfo taken from the table is the same object used as the sorted-list
                // key, so removal finds it through the comparer.
                sortedRecentProfiles.Remove(fileInfo);
            }
        }

        private void PutProfileIntoRecentList(string key, FileInfo file)
        {
            // The managed-directory scan passes no key, so it is derived here from the lowercased
            // full path.
            if (key.IsEmpty())
            {
                key = CryptoUtils.ComputeHash256(file.FullName.ToLower(CultureInfo.CurrentCulture));
            }

            // This applies only while loading without a subscriber. Once the list is full, a file
            // no newer than the oldest entry is skipped instead of being added and trimmed at
            // once. For example, with 60 entries whose oldest was written yesterday, a file
            // written last week is skipped.
            if (RecentEventHandler == null &&
                sortedRecentProfiles.Count >= RecentFileMaxCount)
            {
                KeyValuePair<FileInfo, string> first = sortedRecentProfiles.First();
                if (Compare(file, first.Key) <= 0)
                {
                    return;
                }
            }

            int oldIndex = -1;
            if (recentProfilesTable.ContainsKey(key))
            {
                FileInfo oldFileInfo = (FileInfo)recentProfilesTable[key];
                // Equal times and path mean the entry did not move, so no change or event is
                // produced.
                if (CompareFile(file, oldFileInfo) == 0)
                {
                    /* same profile is specified.*/
                    return;
                }

                /* fi is not same as what is stored */
                recentProfilesTable.Remove(key);
                // The old position is read before removal so subscribers can tell where the entry
                // was; -1 marks a new entry.
                oldIndex = sortedRecentProfiles.IndexOfValue(key);
                sortedRecentProfiles.Remove(oldFileInfo);
            }

            recentProfilesTable.Add(key, file);
            sortedRecentProfiles.Add(file, key);

            // When the trim drops anything it sets ProfilesListChanged, which suppresses the
            // per-entry notification below.
            FixRecentsForLimitCount();

            if (!ProfilesListChanged)
            {
                var info = new KeyValuePair<FileInfo, string>(file, key);
                NotifyChangedEvent(info, oldIndex);
            }
        }

        private void FixRecentsForLimitCount()
        {
            // Loops Count minus the cap times. With 62 entries it removes index 0 twice, dropping
            // the two oldest.
            for (int i = sortedRecentProfiles.Count - RecentFileMaxCount; i > 0; i--)
            {
                KeyValuePair<FileInfo, string> last = sortedRecentProfiles.ElementAt(0);

                recentProfilesTable.Remove(last.Value);
                sortedRecentProfiles.Remove(last.Key);

                // A dropped outside profile is forgotten as well, and the flag lets
                // AddRecentProfile save that change.
                if (otherProfiles.ContainsKey(last.Value))
                {
                    otherProfiles.Remove(last.Value);
                    otherProfilesListChanged = true;
                }

                if (RecentEventHandler != null)
                {
                    // Deletions carry no old index, so -1 is sent.
                    AsyncNotifyProfileEvent(last, RecentEventType.Delete, -1);
                }

                ProfilesListChanged = true;
            }
        }

        private void NotifyChangedEvent(KeyValuePair<FileInfo, string> info, int oldIndex)
        {
            if (RecentEventHandler != null)
            {
                AsyncNotifyProfileEvent(info, oldIndex < 0 ? RecentEventType.New : RecentEventType.Open, oldIndex);
            }
            else
            {
                /* called from initial load.*/
                int index = sortedRecentProfiles.IndexOfValue(info.Value);
                // While loading, no event is sent. Instead the flag turns true whenever the
                // entry's index differs from its old one, which a new entry always does because -1
                // never matches a real index.
                ProfilesListChanged |= (oldIndex == index) ? false : true;
            }
        }

        internal event EventHandler<ProfileEventArgs> RecentEventHandler;

        private void AsyncNotifyProfileEvent(KeyValuePair<FileInfo, string> info, RecentEventType eventType, int oldIndex)
        {
            ProfileEventArgs notice = new ProfileEventArgs(eventType);
            notice.FileDetail = info;
            notice.RecentIndex = oldIndex;

            // A one-shot Windows Forms timer delivers the event on the UI thread about a second
            // later. The timer disposes itself in its first tick, so it fires only once.
            Timer recentTimer = new Timer();
            recentTimer.Interval = 1000;
            recentTimer.Tick +=
                (object obj, EventArgs events) =>
                {
                    RecentEventHandler(null, notice);
                    recentTimer.Dispose();
                };
            recentTimer.Start();
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes"
        )]
        private void SaveOtherProfileList()
        {
            try
            {
                var json = otherProfiles.ToString();
                // Stored as Base64 of the UTF-8 JSON text; LoadOtherProfileList reverses these
                // steps.
                var b64 = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
                FileManager.CommonWriteFile(Common.FileManager.AppDataFile, b64);
            }
            catch (Exception x)
            {
                LOG.Error("Failed to save recent profile list", x);
            }
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes"
        )]
        private void LoadOtherProfileList()
        {
            try
            {
                string b64 = null;
                if (File.Exists(FileManager.AppDataFile))
                {
                    // A result that is not a string is treated like an empty file, and nothing is
                    // loaded.
                    b64 = FileManager.CommonReadFile(Common.FileManager.AppDataFile, 1048576, true) as string;
                    if (b64 != null && b64.Length > 0)
                    {
                        var by = Convert.FromBase64String(b64);
                        var obj = Json.JsonValue.Parse(Encoding.UTF8.GetString(by)) as Json.JsonObject;
                        if (obj != null)
                        {
                            // Entries are merged first and checked afterwards, so missing or empty
                            // files are pruned and the pruned list is saved.
                            otherProfiles.AddRange(obj);
                            ImportOtherProfilesList(true);
                        }
                    }
                }
            }
            catch (Exception x)
            {
                LOG.Error("Failed to load recent profile list", x);
            }
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes"
        )]
        private void ImportOtherProfilesList(bool saveListForce)
        {
            // Stale keys are collected here and removed after the walk.
            List<string> waste = new List<string>();
            try
            {
                // A copy is walked, because trimming to RecentFileMaxCount can drop an outside
                // entry from otherProfiles during the walk.
                foreach (var obj in otherProfiles.ToList())
                {
                    string file = (string)obj.Value;
                    if (file.IsEmpty() || !File.Exists(file))
                    {
                        waste.Add(obj.Key);
                        continue;
                    }

                    try
                    {
                        var fi = new FileInfo(file);
                        /* Do not remove 0 length file. */
                        if (fi.Length == 0)
                        {
                            waste.Add(obj.Key);
                            continue;
                        }

                        // Each surviving entry goes through the same capped insert as the managed
                        // scan, which has not run yet, so outside profiles fill the list first.
                        PutProfileIntoRecentList(obj.Key, fi);
                    }
                    catch (Exception x)
                    {
                        LOG.Error("Failed to access recent profile list", x);
                    }
                }
            }
            catch (Exception x)
            {
                LOG.Error("Invalid recent profile list", x);
            }

            for (int i = 0; i < waste.Count; i++)
            {
                otherProfiles.Remove(waste[i]);
            }

            // Only pruned keys trigger a save here. Entries dropped by the cap set
            // otherProfilesListChanged instead and are written on the next AddRecentProfile.
            if (saveListForce && waste.Count > 0)
            {
                SaveOtherProfileList();
            }
        }

        [SuppressMessage(
            "Microsoft.Design",
            "CA1031:DoNotCatchGeneralExceptionTypes"
        )]
        private void LoadManagedProfileList()
        {
            try
            {
                DirectoryInfo di = new DirectoryInfo(FileManager.ProfileDir);
                if (!di.Exists)
                {
                    // A missing directory is created and left empty, so there is nothing to scan.
                    di.Create();
                    return;
                }

                // The three resource patterns are scanned in turn, top level only. A file matching
                // two patterns gets the same key, so the repeat with unchanged times is ignored.
                SearchProfiles(di, Properties.Resources.SQLiteFileSearch);
                SearchProfiles(di, Properties.Resources.EncSQLiteFileSearch);
                SearchProfiles(di, Properties.Resources.JsonFileSearch);
            }
            catch (Exception x)
            {
                LOG.Error("Failed to list profiles", x);
            }
        }

        private void SearchProfiles(DirectoryInfo dir, string searchPattern)
        {
            FileInfo[] files = dir.GetFiles(searchPattern, SearchOption.TopDirectoryOnly);
            foreach (FileInfo fi in files)
            {
                // Empty files are skipped, following the same rule as AddRecentProfile.
                if (fi.Length > 0)
                {
                    PutProfileIntoRecentList(null, fi);
                }
            }
        }

        /// <summary>
        /// Make array copy of profile detail list.
        /// </summary>
        internal KeyValuePair<FileInfo, string>[] MakeManagedProfilesList()
        {
            // Returned oldest first. Clearing the flag turns per-entry notifications back on for
            // later adds.
            var array = sortedRecentProfiles.ToArray();
            ProfilesListChanged = false;
            return array;
        }
    }
}
