/*
 * Holds the entered values for one scheme group as a tree. A repeating top-level group owns a
 * fixed set of subgroups built from the same scheme, and each group also owns one DataItem per
 * scheme item. ToJson walks this tree and emits either nested arrays or, for database output, a
 * flat list of rows. FillFromJson and FillFromDbJson route incoming rows down to the matching
 * subgroup and item. CanInput decides whether a group is exported at all, and imports that land in
 * a group switch it on.
 */
using log4net;
using Lorvolin.RapidConfiguration.Common;
using System;
using System.Collections.ObjectModel;
using System.Json;

namespace Lorvolin.RapidConfiguration.Profile {
    class DataGroup {
        private static readonly ILog LOG = LogManager.GetLogger(typeof(DataGroup).Name);

        internal SchemeGroup SchemeData { get; private set; }
        internal Collection<DataItem> DataItems { get; private set; }
        internal Collection<DataGroup> SubGroups { get; private set; }
        internal Int32 DataCount { get; set; }
        internal Boolean CanInput { get; set; }
        /// <summary>
        /// Slot this subgroup takes in exported output; -1 means it keeps its position in
        /// SubGroups.
        /// </summary>
        internal Int32 ViewIndex { get; set; }

        private DataGroup() {
            this.DataItems = new Collection<DataItem>();
            this.SubGroups = new Collection<DataGroup>();
            this.DataCount = 0;
            this.CanInput = true;
            this.ViewIndex = -1;
        }

        /// <summary>
        /// Appends a new non-repeating group built from this group's scheme. Adding the first
        /// subgroup clears any items held directly on this group. Inside FromScheme that list is
        /// still empty at that point, and the group's own items are added after the subgroups.
        /// </summary>
        internal DataGroup CreateSubGroup() {
            if (this.SubGroups.Count == 0) {
                this.DataItems.Clear();
            }
            DataGroup sub = FromScheme(this.SchemeData, false);
            this.SubGroups.Add(sub);
            return sub;
        }

        internal static DataGroup FromScheme(SchemeGroup group, Boolean top) {
            DataGroup data_group = new DataGroup();
            data_group.SchemeData = group;
            
            // Only a top-level repeating group expands; subgroups are built with top false, so
            // nesting stops at one level.
            if (top && group.Repeat) {
                while (data_group.SubGroups.Count < group.MaxCount) {
                    DataGroup sub = data_group.CreateSubGroup();
                    // Count already includes the new subgroup, so only the first MinCount
                    // subgroups start enabled. For example, MinCount 2 and MaxCount 4 give true,
                    // true, false, false.
                    sub.CanInput = data_group.SubGroups.Count <= group.MinCount;
                }
            }

            for (var i = 0; i < group.SchemeItems.Count; i++) {
                data_group.DataItems.Add(new DataItem(group.SchemeItems[i]));
            }

            return data_group;
        }

        /// <summary>
        /// Returns null for a disabled group so the parent skips it. groupNumber is handed to each
        /// item's ToJson.
        /// </summary>
        internal JsonArray ToJson(ProfileData profile, JsonType jsonType, int groupNumber) {
            if (!this.CanInput) return null;

            JsonArray[] sub_group_jsons = new JsonArray[SubGroups.Count];
            for (int i = 0; i < SubGroups.Count; i++) {
                // Each subgroup goes into the slot given by its ViewIndex if set, otherwise its
                // list position, and is numbered slot plus StartIndex. For example, ViewIndex 2
                // with StartIndex 1 fills slot 2 with group number 3.
                int target = (SubGroups[i].ViewIndex >= 0) ? SubGroups[i].ViewIndex : i;
                JsonArray sub_group_json = SubGroups[i].ToJson(profile, jsonType, target + this.SchemeData.StartIndex);

                if (sub_group_json != null) {
                    sub_group_jsons[target] = sub_group_json;
                }
            }

            JsonArray group_json = new JsonArray();
            for (int j = 0; j < sub_group_jsons.Length; j++) {
                if (sub_group_jsons[j] != null) {
                    // Database output splices each subgroup's rows into one flat list; other
                    // output keeps one nested array per subgroup. Empty slots are skipped in both
                    // cases.
                    if (jsonType == JsonType.Database) {
                        for (int k = 0; k < sub_group_jsons[j].Count; k++) {
                            group_json.Add(sub_group_jsons[j][k]);
                        }
                    } else {
                        group_json.Add(sub_group_jsons[j]);
                    }
                }
            }

            for (int i = 0; i < DataItems.Count; i++) {
                DataItem data_item = DataItems[i];
                Collection<JsonArray> items = data_item.ToJson(jsonType, groupNumber);

                if (items != null) {
                    LOG.DebugFormat("Retrieved item: {0}", data_item.SchemeData.Name);

                    // Any exported item flagged NeedReboot marks the whole profile; this method
                    // only ever sets the flag, never clears it.
                    if (data_item.SchemeData.NeedReboot) {
                        LOG.Info("It is a need rebooting item");
                        profile.NeedReboot = true;
                    }

                    for (int j = 0; j < items.Count; j++) {
                        group_json.Add(items[j]);
                    }
                }
            }

            // An empty database result becomes null so the parent drops it the same way it drops a
            // disabled subgroup.
            if (jsonType == JsonType.Database && group_json.Count == 0) {
                group_json = null;
            }

            return group_json;
        }

        /// <summary>
        /// Returns whether any element was imported and, if so, enables this group; elements that
        /// are not arrays are ignored. isSubGroup stops a subgroup of a repeating scheme from
        /// treating its own rows as further subgroups.
        /// </summary>
        internal Boolean FillFromJson(JsonArray group, Boolean isSubGroup) {
            Boolean b_able = false;

            for (int i = 0; i < group.Count; i++) {
                Boolean b_has = false;

                if (group[i] is JsonArray) {
                    if (SchemeData.Repeat && !isSubGroup) {
                        // Element i of a repeating top group goes to subgroup i; elements at or
                        // beyond MaxCount are dropped.
                        if (i < SchemeData.MaxCount) {
                            b_has = SubGroups[i].FillFromJson((JsonArray)group[i], true);
                        }
                    } else {
                        JsonArray item = (JsonArray)group[i];

                        // Other arrays are read as name/value pairs. The first item whose name
                        // matches takes the value and the search stops.
                        if (item.Count == 2) {
                            for (int j = 0; j < DataItems.Count; j++) {
                                DataItem data_item = DataItems[j];

                                if (data_item.FillFromJson(item)) {
                                    LOG.DebugFormat("Imported item from json: {0}", data_item.SchemeData.Name);
                                    b_has = true;
                                    break;
                                }
                            }
                        }
                    }

                    b_able |= b_has;
                }
            }

            this.CanInput |= b_able;

            return b_able;
        }

        /// <summary>
        /// Applies one database row. A repeating top group offers the row to each subgroup in turn,
        /// numbering subgroup i as i plus StartIndex, and enables the first subgroup that accepts
        /// it.
        /// </summary>
        internal Boolean FillFromDbJson(JsonArray item, Boolean isSubGroup, int groupNumber) {
            if (SchemeData.Repeat && !isSubGroup) {
                for (int i = 0; i < SubGroups.Count; i++) {
                    DataGroup sub = SubGroups[i];
                    if (sub.FillFromDbJson(item, true, i + sub.SchemeData.StartIndex)) {
                        sub.CanInput = true;
                        return true;
                    }
                }
                return false;
            }
            return TryFillFromDbJson(item, groupNumber);
        }

        /// <summary>
        /// The first item that accepts the row takes it; later items are not tried.
        /// </summary>
        private Boolean TryFillFromDbJson(JsonArray item, int groupNumber) {
            for (int i = 0; i < DataItems.Count; i++) {
                DataItem data_item = DataItems[i];
                if (data_item.FillFromDbJson(item, groupNumber)) {
                    LOG.DebugFormat("Imported item from database: {0}", data_item.SchemeData.Name);
                    return true;
                }
            }
            return false;
        }
    }
}
