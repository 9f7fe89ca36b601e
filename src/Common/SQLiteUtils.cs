using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Json;
using System.Threading;
using Lorvolin.RapidConfiguration.Profile;
using Lorvolin.RapidConfiguration.Properties;
using DataTable = System.Data.DataTable;

namespace Lorvolin.RapidConfiguration.Common
{
    /// <summary>
    /// Utility tool to save/load the profile as sqlite database file
    /// </summary>
    internal class SQLiteUtils : IDisposable
    {
        private const string SqlParamKey = "@key";
        private const string SqlParamVal = "@val";

        /// <summary>
        /// Db engine Manager
        /// </summary>
        private SQLiteConnection sqlConnection;

        /// <summary>
        /// Temporary database file name
        /// </summary>
        private string dbFileName;

        /// <summary />
        internal SQLiteUtils()
        {
        }

        /// <summary>
        /// Create connect for database
        /// </summary>
        private void CreateConnection()
        {
            // Journaling is off and sync is full, so a failed write can't be rolled back from a
            // journal; the caller relies on writing to a fresh temp file that is only moved into
            // place after success.
            var connectionStr = new SQLiteConnectionStringBuilder()
            {
                SyncMode = SynchronizationModes.Full,
                JournalMode = SQLiteJournalModeEnum.Off,
                DataSource = this.dbFileName
            };
            this.sqlConnection = new SQLiteConnection(connectionStr.ToString());
            this.sqlConnection.Open();
        }

        /// <summary>
        /// Close connection for database
        /// </summary>
        private void CloseConnection()
        {
            this.sqlConnection.Close();
        }

        /// <summary>
        /// Save the profile data to database file
        /// </summary>
        /// <param name="tables">profile data</param>
        /// <returns>true if succeeded in saving</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal bool SaveJson2TempDatabase(JsonObject tables)
        {
            try
            {
                // A save always goes to the shared temp file, and the caller encrypts or moves it
                // afterwards. An old file is deleted first so tables from a previous save don't
                // survive into this one.
                this.dbFileName = FileManager.TempDbFile;
                if (File.Exists(this.dbFileName))
                {
                    File.Delete(this.dbFileName);
                }

                this.CreateConnection();

                foreach (var category in tables.Keys)
                {
                    // Only JSON arrays of [key, value(, kind)] rows can become tables; any other
                    // value under a category is logged and left out rather than failing the whole
                    // save.
                    var metaData = tables[category] as JsonArray;
                    if (metaData == null)
                    {
                        LOG.WarnFormat("Skip invalid data for table: {0}", category);
                        continue;
                    }

                    this.SaveProfileTable(category, metaData);
                }

                // The connection is only closed on success. On an exception it stays open until
                // Dispose, which the callers get through a using block.
                this.CloseConnection();
            }
            catch (Exception ex)
            {
                LOG.Error("Failed to save database profile", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Load profile from database file
        /// </summary>
        /// <param name="dbFile">profile file</param>
        /// <returns>profile, or null if the file holds no table; a read error throws</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal JsonObject LoadDatabase2Json(string dbFile)
        {
            // The file may be the decrypted temp copy rather than the user's file, so log messages
            // show the temp path in that case.
            this.dbFileName = dbFile;
            if (!File.Exists(this.dbFileName))
            {
                LOG.ErrorFormat("The database file does not exist: {0}", this.dbFileName);
                return null;
            }

            try
            {
                this.CreateConnection();

                var metaData = new JsonObject();
                // Every table in the file is loaded, including tables the scheme doesn't know; an
                // empty table still yields an empty array and is added.
                foreach (var tableName in this.ReadTableList())
                {
                    LOG.InfoFormat("Load table: {0}", tableName);
                    var json = this.LoadTable2Json(tableName);
                    if (json != null)
                    {
                        LOG.InfoFormat("Loaded table {0} with {1} items", tableName, json.Count);
                        metaData.Add(tableName, json);
                    }
                }

                this.CloseConnection();

                // A file with no tables at all counts as a failure and returns null; an exception
                // goes on to the caller.
                if (metaData.Count > 0)
                {
                    return metaData;
                }

                LOG.ErrorFormat("No invalid data in the database profile: {0}", this.dbFileName);
                return null;
            }
            catch (Exception)
            {
                LOG.ErrorFormat("Failed to load the database profile {0}", this.dbFileName);
                throw;
            }
        }

        /// <summary>
        /// Read all data from the specified table, then convert them to Json object
        /// </summary>
        /// <param name="tableName">table name</param>
        /// <returns>view data as Json object or null</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:ReviewSqlQueriesForSecurityVulnerabilities")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private JsonArray LoadTable2Json(string tableName)
        {
            JsonArray view = new JsonArray();
            try
            {
                // A table the scheme has no entry for gets null here, and its values are read as
                // text. The lookup comes before the command, which only the using block disposes.
                var binaryList = SchemeManager.Scheme.BinaryTables[tableName] as List<string>;
                // The table name is formatted into the SQL text because identifiers can't be bound
                // as parameters. The names come from the file's own table list or the profile's
                // keys.
                var command = new SQLiteCommand(string.Format(CultureInfo.CurrentCulture,
                    Resources.SqlQueryAllRows, tableName), this.sqlConnection);
                using (command)
                {
                    using (var reader = command.ExecuteReader(CommandBehavior.Default))
                    {
                        if (!reader.HasRows)
                        {
                            return view;
                        }

                        while (reader.Read())
                        {
                            var pair = new JsonArray();
                            var key = reader.GetString(0);
                            pair.Add(key);
                            // Columns are read by position: 0 is the key and 1 is the value. A key
                            // matching a binary prefix has its blob returned as Base64, which
                            // reverses the "file" decoding done on save.
                            var data = TryGetBinaryItemValue(binaryList, key, reader);
                            pair.Add(data ?? reader.GetString(1));
                            view.Add(pair);
                            LOG.DebugFormat("Loaded item : {0}", key);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A table that can't be read whole fails the load, rather than leaving it short.
                LOG.ErrorFormat("Failed to load table: {0}", tableName);
                throw;
            }

            return view;
        }

        /// <summary>
        /// Extract binary fields
        /// </summary>
        /// <param name="namesList">key name list</param>
        /// <param name="key">input key</param>
        /// <param name="reader">sqlite reader</param>
        /// <returns>string value, or null</returns>
        private static string TryGetBinaryItemValue(List<string> namesList, string key, SQLiteDataReader reader)
        {
            if ((namesList == null) || (namesList.Count == 0))
            {
                return null;
            }

            for (int i = 0; i < namesList.Count; i++)
            {
                var name = namesList[i];
                // The match is by prefix, so one scheme name covers a whole family of keys, for
                // example every key starting with that name.
                if (!key.StartsWith(name, StringComparison.CurrentCulture))
                {
                    continue;
                }

                try
                {
                    // A value stored as text, not a blob, throws InvalidCastException here; the
                    // loop then moves on, and the caller finally reads the column as a string.
                    using (var stream = reader.GetStream(1))
                    {
                        byte[] data = new byte[stream.Length];
                        // This is a single Read with no loop; it assumes the blob stream returns
                        // its whole length in one call.
                        stream.Read(data, 0, data.Length);
                        return Convert.ToBase64String(data);
                    }
                }
                catch (InvalidCastException)
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Read all tables from database
        /// </summary>
        /// <returns>table names</returns>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:ReviewSqlQueriesForSecurityVulnerabilities")]
        private string[] ReadTableList()
        {
            var command = new SQLiteCommand(Resources.SqlQueryAllTables, this.sqlConnection);
            using (command)
            {
                using (var table = new DataTable())
                {
                    // The locale is set only to satisfy the DataTable; the names are copied as
                    // they are, and any non-string entry becomes null.
                    table.Locale = Thread.CurrentThread.CurrentUICulture;
                    using (SQLiteDataAdapter adapter = new SQLiteDataAdapter(command))
                    {
                        adapter.Fill(table);
                        string[] names = new string[table.Rows.Count];
                        for (int i = 0; i < table.Rows.Count; i++)
                        {
                            names[i] = table.Rows[i][0] as string;
                        }

                        return names;
                    }
                }
            }
        }

        /// <summary>
        /// Save the Json array object as table data to database
        /// </summary>
        /// <param name="tableName">table name</param>
        /// <param name="table">table data</param>
        private void SaveProfileTable(string tableName, JsonArray table)
        {
            // One transaction per table, so a table's rows are committed together. If an insert
            // throws, the transaction is disposed without a commit and that table's rows are
            // dropped.
            using (var transaction = this.sqlConnection.BeginTransaction())
            {
                using (var command = this.sqlConnection.CreateCommand())
                {
                    LOG.InfoFormat("Save table data: {0}", tableName);
                    // The same command object is reused for the create statement and every insert,
                    // so its parameters carry over from row to row.
                    CreateTable(command, tableName);

                    var count = 0;
                    for (var i = 0; i < table.Count; i++)
                    {
                        var item = table[i];
                        var row = item as JsonArray;
                        // Rows need at least a key and a value; a third element, if present, marks
                        // the value's kind. Shorter or non-array rows are skipped and not counted.
                        if ((row == null) || (row.Count < 2))
                        {
                            LOG.WarnFormat("Failed to save database profile for invalid data: {0}", item);
                            continue;
                        }

                        SaveRecord2Table(command, tableName, row);
                        count++;
                    }

                    LOG.InfoFormat("Saved {0} items", count);
                }

                transaction.Commit();
            }
        }

        /// <summary>
        /// Create new table
        /// </summary>
        /// <param name="cmd">command</param>
        /// <param name="tableName">table name</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:ReviewSqlQueriesForSecurityVulnerabilities")]
        private static void CreateTable(SQLiteCommand cmd, string tableName)
        {
            cmd.CommandText = string.Format(CultureInfo.CurrentCulture, Resources.SqlCreateTable, tableName);
            cmd.ExecuteNonQuery();
        }

        /// <summary>
        /// Save one record to table
        /// </summary>
        /// <param name="cmd">command</param>
        /// <param name="tableName">table name</param>
        /// <param name="recordData">record data</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security", "CA2100:ReviewSqlQueriesForSecurityVulnerabilities")]
        private static void SaveRecord2Table(SQLiteCommand cmd, string tableName, JsonArray recordData)
        {
            cmd.CommandText = string.Format(CultureInfo.CurrentCulture, Resources.SqlInsertRecord, tableName);
            // Parameters are added on every call to a command that is shared across rows, so the
            // list grows by two each row. The key cast throws if the element isn't a string.
            var paramKey = new SQLiteParameter(SqlParamKey, (string)recordData[0]);
            cmd.Parameters.Add(paramKey);
            var data = (string)recordData[1];
            // A "file" marker means the value is Base64 to be stored as a blob. Invalid Base64
            // throws FormatException, which aborts the table and the whole save.
            if ((recordData.Count == 3) &&
                CryptoUtils.EqualsIgnoreCase(SchemeItem.JsonItemFileType, (string)recordData[2]))
            {
                var paramVal = new SQLiteParameter(SqlParamVal, Convert.FromBase64String(data));
                cmd.Parameters.Add(paramVal);
            }
            else
            {
                var paramVal = new SQLiteParameter(SqlParamVal, data);
                cmd.Parameters.Add(paramVal);
            }

            cmd.ExecuteNonQuery();
            LOG.DebugFormat("Saved item: {0}", (string)recordData[0]);
        }

        /// <summary>
        /// dispose sub objects
        /// </summary>
        public void Dispose()
        {
            if (this.sqlConnection != null)
            {
                this.sqlConnection.Dispose();
                this.sqlConnection = null;
            }
        }

        private static readonly log4net.ILog LOG =
            log4net.LogManager.GetLogger(typeof(SQLiteUtils).Name);
    }
}
