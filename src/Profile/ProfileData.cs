/*
 * Builds the whole profile as one DataTable per scheme table in SchemeManager.Scheme, and turns it
 * into a JsonObject keyed by table name. ToJson clears NeedReboot, asks each table for its JSON
 * while passing this profile along, and then appends a filtered staging order. In barcode mode it
 * may also add a reboot option table. FillFromJson hands each incoming array to the table whose
 * name matches its key.
 */
using System.Collections.ObjectModel;
using System.Text;
using System.Json;
using Lorvolin.RapidConfiguration.Common;
using log4net;

namespace Lorvolin.RapidConfiguration.Profile
{
	internal class ProfileData
	{
        private static readonly ILog LOG = LogManager.GetLogger(typeof(ProfileData).Name);

        private const string InterOptionTable = "_PARC_OPTION_";
        private const string InterItemReboot = "KITTING_REBOOT";
        private const string StagingSettingsTable = "StagingSettings";
        private const string StagingOrderItem = "STAGING_ORDER";

        internal Collection<DataTable> DataTables { get; }
        internal bool NeedReboot { get; set; }

        private ProfileData()
        {
            DataTables = new Collection<DataTable>();
        }

        internal static ProfileData FromScheme()
        {
            ProfileData ret = new ProfileData();
            for (int i = 0; i < SchemeManager.Scheme.SchemeTables.Count; i++)
            {
                ret.DataTables.Add(DataTable.FromScheme(SchemeManager.Scheme.SchemeTables[i]));
            }
            return ret;
        }

        internal JsonObject ToJson(JsonType jsonType)
        {
            NeedReboot = false;
            JsonObject ret = new JsonObject();
            JsonArray stagingTable = null;
            for (int i = 0; i < DataTables.Count; i++)
            {
                DataTable table = DataTables[i];
                LOG.InfoFormat("Retrieve table: {0}", table.SchemeData.Name);
                JsonArray jsonTable = table.ToJson(this, jsonType);
                if (jsonTable == null)
                {
                    continue;
                }
                // The STAGING_ORDER entry is later added to this same array object, which has
                // already been put into ret.
                if (CryptoUtils.Equals(table.SchemeData.Name, StagingSettingsTable))
                {
                    stagingTable = jsonTable;
                }
                ret.Add(table.SchemeData.Name, jsonTable);
                if (jsonType != JsonType.Save)
                {
                    LOG.InfoFormat("Retrieved table {0} used {1} items", table.SchemeData.Name, jsonTable.Count);
                }
            }
            // The configured order keeps only the tables present in the output.
            string order = GetPurgedStagingOrder(ret);
            if (!CryptoUtils.IsEmpty(order))
            {
                if (stagingTable == null)
                {
                    stagingTable = new JsonArray();
                }
                JsonArray staging = new JsonArray();
                staging.Add(StagingOrderItem);
                staging.Add(order);
                stagingTable.Add(staging);
                // When no staging table was output, a new array holding just the order entry is
                // added under StagingSettings.
                if (!ret.ContainsKey(StagingSettingsTable))
                {
                    ret.Add(StagingSettingsTable, stagingTable);
                }
                LOG.InfoFormat("Use STAGING_ORDER : {0}", order);
            }
            // Outside save mode a profile with no tables returns null, so no reboot option is
            // added either.
            if (jsonType != JsonType.Save && ret.Count == 0)
            {
                ret = null;
            }
            if (jsonType == JsonType.Barcode && ret != null)
            {
                // The reboot option is added when the setting is Always, or when it is Auto and
                // NeedReboot is set. It produces "_PARC_OPTION_": {"KITTING_REBOOT": true}.
                if ((NeedReboot && SettingManager.Me.DeviceReboot == SettingManager.DeviceRebootType.Auto) ||
                    SettingManager.Me.DeviceReboot == SettingManager.DeviceRebootType.Always)
                {
                    JsonObject option = new JsonObject();
                    option.Add(InterItemReboot, true);
                    ret.Add(InterOptionTable, option);
                    LOG.Info("Use reboot flag");
                }
            }
            return ret;
        }

        private static string GetPurgedStagingOrder(JsonObject jsonRoot)
        {
            string order = SettingManager.Me.StagingOrder;
            if (CryptoUtils.IsEmpty(order))
            {
                return null;
            }
            StringBuilder builder = new StringBuilder();
            // Entries are kept in their configured order. With "A,StagingSettings,B" and only B
            // output, the result is "StagingSettings,B". StagingSettings is always kept because
            // ToJson creates that table to hold the order.
            string[] items = order.Split(',');
            foreach (string table in items)
            {
                if (CryptoUtils.Equals(table, StagingSettingsTable) || jsonRoot.ContainsKey(table))
                {
                    if (builder.Length > 0)
                    {
                        builder.Append(',');
                    }
                    builder.Append(table);
                }
            }
            return builder.ToString();
        }

        internal void FillFromJson(JsonObject src, JsonType jsonType)
        {
            // Keys whose value is not an array, and keys that match no table, are logged and
            // skipped. Tables without a key keep their current data. Each key goes only to the
            // first table matched by CryptoUtils.EqualsIgnoreCase.
            foreach (string key in src.Keys)
            {
                JsonArray table = src[key] as JsonArray;
                if (table == null)
                {
                    LOG.WarnFormat("Invalid data table: {0}", key);
                    continue;
                }
                bool match = false;
                for (int j = 0; j < DataTables.Count; j++)
                {
                    DataTable data = DataTables[j];
                    if (CryptoUtils.EqualsIgnoreCase(data.SchemeData.Name, key))
                    {
                        LOG.InfoFormat("Import table {0} with {1} items", key, table.Count);
                        match = true;
                        data.FillFromJson(table, jsonType);
                        break;
                    }
                }
                if (!match)
                {
                    LOG.WarnFormat("Not found data table: {0}", key);
                }
            }
        }
	}
}
