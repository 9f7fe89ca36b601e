/*
 * Holds one table's data built from a SchemeTable, with one DataGroup per scheme group and an
 * enabled flag. ToJson writes either the save layout, which is the enabled flag followed by one
 * nested array per group, or a flat layout in which the group entries are concatenated.
 * FillFromJson reads database input as a list of two-element items and any other input as the save
 * layout.
 */
using System.Collections.ObjectModel;
using System.Json;
using Lorvolin.RapidConfiguration.Common;
using log4net;

namespace Lorvolin.RapidConfiguration.Profile
{
	internal class DataTable
	{
        private static readonly ILog LOG = LogManager.GetLogger(typeof(DataTable).Name);

        internal SchemeTable SchemeData { get; private set; }
        internal Collection<DataGroup> DataGroups { get; private set; }
        internal bool Enabled { get; set; }
        internal bool ShowEnabled { get; set; }

        private DataTable()
        {
            DataGroups = new Collection<DataGroup>();
            Enabled = true;
            ShowEnabled = false;
        }

        internal static DataTable FromScheme(SchemeTable table)
        {
            DataTable ret = new DataTable();
            ret.SchemeData = table;
            for (int i = 0; i < table.SchemeGroups.Count; i++)
            {
                ret.DataGroups.Add(DataGroup.FromScheme(table.SchemeGroups[i], true));
            }
            ret.Enabled = table.UseForBarcode;
            // ShowEnabled starts true only for a scheme table with no groups.
            ret.ShowEnabled = (table.SchemeGroups.Count == 0);
            return ret;
        }

        internal JsonArray ToJson(ProfileData profile, JsonType jsonType)
        {
            // Outside save mode a disabled table yields null, so the caller leaves the table out.
            if (jsonType != JsonType.Save && !Enabled)
            {
                return null;
            }
            JsonArray ret = new JsonArray();
            if (jsonType == JsonType.Save)
            {
                ret.Add(new JsonPrimitive(Enabled));
            }
            for (int i = 0; i < DataGroups.Count; i++)
            {
                JsonArray json = DataGroups[i].ToJson(profile, jsonType, -1);
                if (json == null)
                {
                    continue;
                }
                // Non-save output flattens the groups: groups returning [a,b] and [c] give
                // [a,b,c], while save mode gives [flag,[a,b],[c]].
                if (jsonType != JsonType.Save)
                {
                    for (int j = 0; j < json.Count; j++)
                    {
                        ret.Add(json[j]);
                    }
                }
                else
                {
                    ret.Add(json);
                }
            }
            // An empty non-save result becomes null only when the scheme has items. A table whose
            // ItemCount is 0 still returns an empty array.
            if (jsonType != JsonType.Save && ret.Count == 0 && SchemeData.ItemCount > 0)
            {
                ret = null;
            }
            return ret;
        }

        internal void FillFromJson(JsonArray table, JsonType jsonType)
        {
            if (jsonType == JsonType.Database)
            {
                FillFromDbJson(table);
            }
            else
            {
                FillFromFileJson(table);
            }
        }

        private void FillFromFileJson(JsonArray table)
        {
            if (table.Count == 0)
            {
                return;
            }
            // If the first element is not a JsonPrimitive, Enabled is set to true.
            JsonPrimitive enabled = table[0] as JsonPrimitive;
            Enabled = (enabled == null || (bool)enabled);
            for (int i = 1; i < table.Count; i++)
            {
                // Array element i belongs to group i-1 because index 0 holds the flag. With 3
                // groups, indexes 1 to 3 are used and index 4 is warned about and skipped.
                if (i > DataGroups.Count)
                {
                    LOG.WarnFormat("Invalid group found at index {0}", i);
                    continue;
                }
                JsonArray group = table[i] as JsonArray;
                if (group == null || group.Count == 0)
                {
                    continue;
                }
                bool pass = DataGroups[i - 1].FillFromJson(group, false);
                // If the positional group rejects the data, every group is tried in order,
                // including the one that just failed, and the first to accept wins.
                for (int j = 0; !pass && j < DataGroups.Count; j++)
                {
                    pass = DataGroups[j].FillFromJson(group, false);
                }
                if (!pass)
                {
                    LOG.WarnFormat("Can not import group data: {0}", group.ToString());
                }
            }
        }

        private void FillFromDbJson(JsonArray table)
        {
            // Database input carries no flag, so the table is always enabled.
            Enabled = true;
            for (int i = 0; i < table.Count; i++)
            {
                JsonArray item = table[i] as JsonArray;
                if (item == null)
                {
                    continue;
                }
                if (item.Count != 2)
                {
                    LOG.WarnFormat("Invalid item data {0}", item.ToString());
                    continue;
                }
                // Each item is offered to the groups in order and stops at the first that accepts
                // it. An item that no group accepts is dropped without a warning.
                for (int j = 0; j < DataGroups.Count; j++)
                {
                    if (DataGroups[j].FillFromDbJson(item, false, -1))
                    {
                        break;
                    }
                }
            }
        }
    }
}
