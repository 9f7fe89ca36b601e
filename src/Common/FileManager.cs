/*
 * Loads and saves profiles as JSON text, plain SQLite files or encrypted SQLite files, picking the
 * format from the file name's suffix. A load builds an empty profile from the scheme and fills it
 * from JSON, which comes either straight from the file or from SQLiteUtils reading the database;
 * an encrypted file is first decrypted into the shared TempDbFile. A save goes the other way: the
 * profile becomes JSON, SQLiteUtils writes it to TempDbFile, which is optionally encrypted and
 * then moved over the target. Every read or saved profile is added to the recent list, and the
 * static paths depend on each other in declaration order.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Json;
using System.Reflection;
using Lorvolin.RapidConfiguration.Profile;
using Lorvolin.RapidConfiguration.Properties;
using Lorvolin.RapidConfiguration.Recent;
using JsonType = Lorvolin.RapidConfiguration.Profile.JsonType;

namespace Lorvolin.RapidConfiguration.Common
{
    /// <summary>
    /// File read/write manager
    /// </summary>
    internal class FileManager
    {
        /// <summary>
        /// 0x100000 is 1,048,576 bytes; CommonReadFile rejects a JSON file only when it is larger,
        /// so a file of exactly that size still loads.
        /// </summary>
        internal const int JsonFileMaxSize = 0x100000;

        /// <summary>
        /// Myself
        /// </summary>
        internal static FileManager Me { get { return myInstance; } }

        /// <summary>
        /// private default constructor
        /// </summary>
        private FileManager()
        {
        }

        /// <summary>
        /// Load from file
        /// </summary>
        /// <param name="profileFullName">profile absolute path name</param>
        /// <param name="password">input password</param>
        /// <returns>profile or null if no valid data</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static ProfileData LoadProfile(string profileFullName, string password)
        {
            // Stays null until loading finishes, so a throw from any step below returns null
            // rather than a half-filled profile.
            ProfileData profile = null;
            try
            {
                // Every load starts from the scheme's defaults, so a file that parses but holds no
                // usable data still yields a profile made only of those defaults.
                var inputData = ProfileData.FromScheme();
                ProfileType fileType = GetProfileNameFilterIndex(profileFullName);
                switch (fileType)
                {
                    case ProfileType.EncSQLite:
                        // A missing password becomes an empty string, because LoadDatabaseFile
                        // decides whether to decrypt by whether the password is null.
                        LoadDatabaseFile(inputData, profileFullName, password == null ? string.Empty : password);
                        break;
                    case ProfileType.SQLite:
                        // Null means the file is read directly, without decryption.
                        LoadDatabaseFile(inputData, profileFullName, null);
                        break;
                    case ProfileType.Json:
                        LoadJsonFile(inputData, profileFullName);
                        break;
                    default:
                        // Unknown suffixes end here without touching the file.
                        LOG.ErrorFormat("Can not load the profile in unknown type: {0}", fileType);
                        return null;
                }

                // Reached only when the type-specific loader returned without throwing.
                profile = inputData;
            }
            catch (Exception ex)
            {
                // Exceptions from parsing, decryption or the database are all caught here and turn
                // into a null result.
                LOG.Error("Failed to load the profile: " + profileFullName, ex);
            }

            return profile;
        }

        /// <summary>
        /// Load from Json profile
        /// </summary>
        /// <param name="profile">actual data to return</param>
        /// <param name="profileFullName">input file name</param>
        private static void LoadJsonFile(ProfileData profile, string profileFullName)
        {
            // CommonReadFile gives null for a missing, oversized or unreadable file, which then
            // counts as empty below.
            var jsonText = CommonReadFile(profileFullName, JsonFileMaxSize, true) as string;
            if ((jsonText != null) && (jsonText.Length > 0))
            {
                // The file joins the recent list as soon as it has text, before parsing, so one
                // that then fails to parse is still listed.
                RecentManager.Me.AddRecentProfile(profileFullName);
                // Parse throws on malformed text, which LoadProfile catches; well-formed JSON that
                // is not an object, such as an array, gives null here instead.
                var meta = JsonValue.Parse(jsonText) as JsonObject;
                if (meta != null)
                {
                    profile.FillFromJson(meta, JsonType.Save);
                }
                else
                {
                    LOG.Warn("No invalid data in the json profile");
                }
            }
            else
            {
                LOG.Warn("No data in the json profile");
                // Throwing makes LoadProfile return null for an empty or unreadable file, while a
                // non-object JSON above only logs a warning.
                throw new FileLoadException("Failed to load json file");
            }
        }

        /// <summary>
        /// Load from Database
        /// </summary>
        /// <param name="profile">actual data to return</param>
        /// <param name="profileFullName">input file name</param>
        /// <param name="password">password or null if not need decrypt</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static void LoadDatabaseFile(ProfileData profile, string profileFullName, string password)
        {
            var dbFileName = profileFullName;
            // A non-null password, including an empty one, means the file is encrypted.
            if (password != null)
            {
                // An old decrypted copy is removed first; if the delete fails the error is ignored
                // and decryption still goes ahead.
                if (File.Exists(TempDbFile))
                {
                    try
                    {
                        File.Delete(TempDbFile);
                    }
                    catch (Exception)
                    {
                        // do nothing
                    }
                }

                var cryptoUtils = new CryptoUtils(password, true);
                cryptoUtils.Decrypt(dbFileName, TempDbFile);
                // Reading then uses the decrypted copy, while the recent list below still gets the
                // original path.
                dbFileName = TempDbFile;
            }

            using (var util = new SQLiteUtils())
            {
                // Returns null when the file is missing or has no tables, and throws on a read
                // error, which reaches LoadProfile.
                var meta = util.LoadDatabase2Json(dbFileName);
                // Added only when reading did not throw, even if no data came back.
                RecentManager.Me.AddRecentProfile(profileFullName);
                if (meta != null)
                {
                    profile.FillFromJson(meta, JsonType.Database);
                    LOG.Info("Loaded the database profile");
                }
                else
                {
                    LOG.Warn("No invalid data in the database profile");
                }
            }
        }

        /// <summary>
        /// Init sub directory of application
        /// </summary>
        /// <param name="dir">directory name</param>
        /// <returns>absolute path name</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static string InitSubDir(string dir)
        {
            try
            {
                // The sub directory is always under the application's own directory, not the
                // working directory.
                var subDir = Path.Combine(AppDir, dir);
                if (!Directory.Exists(subDir))
                {
                    Directory.CreateDirectory(subDir);
                }

                return subDir;
            }
            catch (Exception ex)
            {
                LOG.Error("Failed to create sub directory: " + dir, ex);
            }

            // On failure the path field set from this call becomes null.
            return null;
        }

        /// <summary>
        /// Save profile as Json or Database to file
        /// </summary>
        /// <param name="inputData">actual data to save</param>
        /// <param name="profileFullName">input file name</param>
        /// <param name="password">password, or null if plain text</param>
        /// <returns>save result</returns>
        internal static SaveProfileResult SaveInputData(ProfileData inputData, string profileFullName, string password)
        {
            LOG.DebugFormat("Save profile: {0}", profileFullName);
            ProfileType fileType = GetProfileNameFilterIndex(profileFullName);
            switch (fileType)
            {
                case ProfileType.Json:
                    // Json saves use the Save layout and database saves use the Database layout,
                    // matching what the loaders ask FillFromJson for.
                    var meta1 = inputData.ToJson(JsonType.Save);
                    if (meta1 != null)
                    {
                        string jsonText = meta1.ToString();
                        var bRet = CommonWriteFile(profileFullName, jsonText);
                        // The path enters the recent list even when the write failed.
                        RecentManager.Me.AddRecentProfile(profileFullName);
                        if (!bRet)
                        {
                            return SaveProfileResult.Failed;
                        }

                        return SaveProfileResult.Succeeded;
                    }

                    LOG.Error("Not found data to save as json");
                    return SaveProfileResult.NoData;
                case ProfileType.SQLite:
                case ProfileType.EncSQLite:
                    var meta2 = inputData.ToJson(JsonType.Database);
                    if (meta2 != null)
                    {
                        string jsonText = meta2.ToString();
                        // Encrypted files with no password are encrypted with an empty string;
                        // plain SQLite passes null, which skips encryption.
                        var encPwd = (fileType == ProfileType.EncSQLite)
                            ? (password == null ? string.Empty : password)
                            : null;
                        var bRet = SaveProfile2SQLiteFile(profileFullName, jsonText, encPwd);
                        RecentManager.Me.AddRecentProfile(profileFullName);
                        if (!bRet)
                        {
                            return SaveProfileResult.Failed;
                        }

                        return SaveProfileResult.Succeeded;
                    }

                    LOG.Error("Not found data to save as database");
                    return SaveProfileResult.NoData;
                default:
                    // Invalid suffixes are reported as a failure, not as missing data.
                    LOG.Error("Unknown file type to save");
                    return SaveProfileResult.Failed;
            }
        }

        /// <summary>
        /// Save FormParam profile to sqlite file
        /// </summary>
        /// <param name="profileFullName">input file name</param>
        /// <param name="jsonData">actual json data</param>
        /// <param name="password">password, or null if plain text</param>
        /// <returns>save result</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool SaveProfile2SQLiteFile(string profileFullName, string jsonData, string password)
        {
            // Shares the temp file that SaveJson2TempDatabase writes to and LoadDatabaseFile
            // decrypts into.
            var tempFile = TempDbFile;
            try
            {
                var bRet = true;
                // The JSON text is parsed back into an object, since the database writer takes a
                // JsonObject.
                var metaData = JsonValue.Parse(jsonData) as JsonObject;
                // The using block disposes the connection before the temp file is encrypted or
                // moved.
                using (var util = new SQLiteUtils())
                {
                    bRet = util.SaveJson2TempDatabase(metaData);
                }

                if (bRet)
                {
                    // When no temp file was made, nothing is moved and the result depends on the
                    // check below.
                    if (File.Exists(tempFile))
                    {
                        if (password != null)
                        {
                            CryptoUtils cryptoUtils = new CryptoUtils(password, true);
                            // Encryption writes to a second file named by appending the encrypted
                            // suffix to the temp name, and that file is the one moved.
                            var encFile = tempFile + Resources.EncSQLiteFileExt;
                            cryptoUtils.Encrypt(tempFile, encFile);
                            tempFile = encFile;
                        }

                        // File.Move throws if the target exists, so an old profile is deleted
                        // first.
                        if (File.Exists(profileFullName))
                        {
                            File.Delete(profileFullName);
                        }

                        File.Move(tempFile, profileFullName);
                    }

                    // Success is judged by whether a file exists at the target path after the
                    // move.
                    bRet = File.Exists(profileFullName);
                }

                return bRet;
            }
            catch (Exception ex)
            {
                // Any exception, from parsing through the move, gives false.
                LOG.Error("Failed to save profile to database", ex);
            }

            return false;
        }

        /// <summary>
        /// Read file as binary data or raw text
        /// </summary>
        /// <param name="filePathName">input name</param>
        /// <param name="maxSize">max size of valid file to read</param>
        /// <param name="txtMode">true if read as text</param>
        /// <returns>read result</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static object CommonReadFile(string filePathName, int maxSize, bool txtMode)
        {
            try
            {
                // A missing file returns null with a warning rather than throwing.
                if (!File.Exists(filePathName))
                {
                    LOG.WarnFormat("Not found file: {0}", filePathName);
                    return null;
                }

                FileInfo info = new FileInfo(filePathName);
                // Strictly greater: with maxSize 1,048,576, a file of that many bytes is read and
                // one of 1,048,577 is not.
                if (info.Length > maxSize)
                {
                    LOG.ErrorFormat("The file size is larger than {0}: {1}", maxSize, filePathName);
                    return null;
                }

                // The result is a string in text mode and a byte array otherwise, so callers must
                // cast it.
                return txtMode ? File.ReadAllText(filePathName) : (object)File.ReadAllBytes(filePathName);
            }
            catch (Exception ex)
            {
                LOG.Error("Failed to read file: " + filePathName, ex);
            }

            return null;
        }

        /// <summary>
        /// Write file as raw text
        /// </summary>
        /// <param name="filePathName">input name</param>
        /// <param name="data">data writer back</param>
        /// <returns>write result</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static bool CommonWriteFile(string filePathName, string data)
        {
            try
            {
                // WriteAllText creates the file or replaces its content; a failure is logged and
                // returned as false.
                File.WriteAllText(filePathName, data);
                return true;
            }
            catch (Exception ex)
            {
                LOG.Error("Failed to write file: " + filePathName, ex);
            }

            return false;
        }

        /// <summary>
        /// Write file as binary data
        /// </summary>
        /// <param name="filePathName">input name</param>
        /// <param name="data">data writer back</param>
        /// <returns>write result</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static bool CommonWriteFile(string filePathName, byte[] data)
        {
            try
            {
                // WriteAllBytes creates the file or replaces its content; a failure is logged and
                // returned as false.
                File.WriteAllBytes(filePathName, data);
                return true;
            }
            catch (Exception ex)
            {
                LOG.Error("Failed to write binary file: " + filePathName, ex);
            }

            return false;
        }

        /// <summary>
        /// Get profile name without directory, extensions
        /// </summary>
        /// <param name="fullFilename">input name</param>
        /// <returns>profile name</returns>
        internal static string GetProfileNameWithoutExtension(string fullFilename)
        {
            // Drops the directory first, so the checks below see only the file name.
            var basename = Path.GetFileName(fullFilename);
            var filename = Path.GetFileNameWithoutExtension(basename);
            // A name ending in the encrypted suffix loses one more dot-separated segment after the
            // first is removed.
            if (basename.EndsWith(Resources.EncSQLiteFileExt, StringComparison.CurrentCultureIgnoreCase))
            {
                filename = Path.GetFileNameWithoutExtension(filename);
            }

            return filename;
        }

        /// <summary>
        /// Get file type from file name
        /// </summary>
        /// <param name="fullFilename">input name</param>
        /// <returns>profile type</returns>
        internal static ProfileType GetProfileNameFilterIndex(string fullFilename)
        {
            // The checks are case-insensitive and the first match wins, so their order decides the
            // type whenever one suffix is also the tail of another.
            var basename = Path.GetFileName(fullFilename);
            if (basename.EndsWith(Resources.SQLiteFileExt, StringComparison.CurrentCultureIgnoreCase))
            {
                return ProfileType.SQLite;
            }
            else if (basename.EndsWith(Resources.EncSQLiteFileExt, StringComparison.CurrentCultureIgnoreCase))
            {
                return ProfileType.EncSQLite;
            }
            else if (basename.EndsWith(Resources.JsonFileExt, StringComparison.CurrentCultureIgnoreCase))
            {
                return ProfileType.Json;
            }
            else
            {
                // Invalid makes LoadProfile return null and SaveInputData return Failed.
                return ProfileType.Invalid;
            }
        }

        /// <summary>
        /// Get permission to read the file
        /// </summary>
        /// <param name="file">file name</param>
        /// <returns>true if have permission</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static bool CanReadFile(string file)
        {
            try
            {
                // A missing file counts as not readable.
                if (File.Exists(file))
                {
                    FileInfo info = new FileInfo(file);
                    using (FileStream fs = info.OpenRead())
                    {
                        // An empty file reports false even when it can be opened.
                        return (fs.Length > 0) && (fs.CanRead);
                    }
                }
            }
            catch (Exception)
            {
            }

            // Any error opening the file, such as a lock or no permission, also gives false.
            return false;
        }

        /// <summary>
        /// Get permission to write the file
        /// </summary>
        /// <param name="file">file name</param>
        /// <returns>true if have permission</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal static bool CanWriteFile(string file)
        {
            try
            {
                // OpenWrite opens the existing file without truncating it, so the test leaves its
                // content alone.
                if (File.Exists(file))
                {
                    FileInfo info = new FileInfo(file);
                    using (FileStream fs = info.OpenWrite())
                    {
                        return fs.CanWrite;
                    }
                }
                else
                {
                    try
                    {
                        // For a new path, a probe file is created; CreateNew throws if a file
                        // appears at that path first, and that also gives false.
                        using (FileStream fs = new FileStream(file, FileMode.CreateNew, FileAccess.Write))
                        {
                            return fs.CanWrite;
                        }
                    }
                    finally
                    {
                        // Runs after the using block has closed the stream, so the probe file can
                        // be deleted and no file is left behind.
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Static fields are set in the order they are declared; this logger comes before the path
        /// fields so InitSubDir can log a failure, and AppDir must come before the sub directory
        /// fields that combine it.
        /// </summary>
        private static readonly log4net.ILog LOG =
            log4net.LogManager.GetLogger(typeof(FileManager).Name);

        /// <summary>
        /// Absolute path of application
        /// </summary>
        private static readonly string AppPath = Assembly.GetExecutingAssembly().Location;

        /// <summary>
        /// Version of application
        /// </summary>
        internal static readonly string AppVersion = FileVersionInfo.GetVersionInfo(AppPath).FileVersion;

        /// <summary>
        /// Absolute path of base directory of application
        /// </summary>
        internal static readonly string AppDir = new DirectoryInfo(AppPath).Parent.FullName;

        /// <summary>
        /// Absolute path of profile directory of application
        /// </summary>
        internal static readonly string ProfileDir = InitSubDir(Resources.DirProfile);

        /// <summary>
        /// Absolute path of scheme directory of application
        /// </summary>
        internal static readonly string SchemeDir = InitSubDir(Resources.DirAsset);

        /// <summary>
        /// Absolute path of temp directory of application
        /// </summary>
        internal static readonly string TempDir = InitSubDir(Resources.DirTemp);

        /// <summary>
        /// Absolute path of Data file of application
        /// </summary>
        internal static readonly string AppDataFile = Path.Combine(TempDir, Resources.InfoData);

        /// <summary>
        /// Absolute path of Temp db file of application
        /// </summary>
        internal static readonly string TempDbFile = Path.Combine(TempDir, Resources.TempDb);

        /// <summary>
        /// Absolute path of Auth data file of application
        /// </summary>
        internal static readonly string AuthDataFile = Path.Combine(AppDir, Resources.AuthData);

        /// <summary>
        /// Last in declaration order; every member shown is static, and this instance only backs
        /// the Me property.
        /// </summary>
        private static readonly FileManager myInstance = new FileManager();
    }
}
