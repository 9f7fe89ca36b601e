/*
 * Holds the value entered for one scheme item and converts it to and from JSON name/value rows
 * through its SchemeItem. A multi-key item keeps several values in one string joined by
 * SchemeItem.MultiKeySeparator, one per part of its scheme name. Database export splits such a
 * value into one row per part, and database import can set one part at a time.
 */
using Lorvolin.RapidConfiguration.Common;
using System;
using System.Collections.ObjectModel;
using System.Json;

namespace Lorvolin.RapidConfiguration.Profile {
    class DataItem {
        internal SchemeItem SchemeData { get; private set; }
        internal String InputData { get; set; }

        /// <summary>
        /// 1 when any text has been entered, otherwise 0.
        /// </summary>
        internal Int32 DataCount {
            get {
                return (String.IsNullOrEmpty(this.InputData) || this.InputData.Length <= 0) ? 0 : 1;
            }
        }

        internal DataItem(SchemeItem item) {
            this.SchemeData = item;
            this.InputData = null;
        }

        internal Collection<JsonArray> ToJson(JsonType jsonType, int groupNumber) {
            // A null value exports nothing, while an empty string still produces output.
            if (this.InputData == null) return null;

            Collection<JsonArray> json_item = new Collection<JsonArray>();

            if (jsonType == JsonType.Database && this.SchemeData.MultiKey) {
                Collection<String> item_names = new Collection<String>(SchemeData.Name.Split(SchemeItem.MultiKeySeparator));
                Collection<String> item_values = new Collection<String>(InputData.Split(SchemeItem.MultiKeySeparator));

                for (int i = 0; i < item_names.Count; i++) {
                    String k_item_name = item_names[i];
                    // Name parts without a matching value part get an empty string; for example,
                    // three name parts and a two-part value give the third row an empty value.
                    // Rows for which SchemeData.ToJson returns null are left out.
                    String k_item_value = (i < item_values.Count) ? item_values[i] : "";

                    JsonArray item = SchemeData.ToJson(k_item_name, k_item_value, jsonType, groupNumber);
                    if (item != null) {
                        json_item.Add(item);
                    }
                }
            } else {
                // Otherwise the whole value is exported under the scheme's own name, signalled by
                // passing null.
                JsonArray item = SchemeData.ToJson(null, InputData, jsonType, groupNumber);
                if (item != null) {
                    json_item.Add(item);
                }
            }

            return json_item;
        }

        internal Boolean FillFromJson(JsonArray item) {
            // item[0] holds the name and item[1] the value, which is stored unchanged.
            if (CryptoUtils.Equals(SchemeData.Name, (String)item[0])) {
                InputData = (String)item[1];
                return true;
            }

            return false;
        }

        internal Boolean FillFromDbJson(JsonArray item, int groupNumber) {
            // First tries the full name with the group number applied, compared ignoring case, and
            // converts the value through ConvertFromDbData.
            if (CryptoUtils.EqualsIgnoreCase(SchemeData.ExchangeItemNameWithGroupNumber(groupNumber), (String)item[0])) {
                InputData = SchemeData.ConvertFromDbData((String)item[1]);
                return true;
            }

            // If that fails, a multi-key item may still match one of its parts.
            if (SchemeData.MultiKey) {
                return FillFromDbJsonForMultiKey(item, groupNumber);
            }
            return false;
        }

        /// <summary>
        /// Sets one part of a multi-key value. Part names are compared with CryptoUtils.Equals
        /// rather than the ignore-case match above, and the raw database value is stored without
        /// ConvertFromDbData.
        /// </summary>
        private Boolean FillFromDbJsonForMultiKey(JsonArray item, int groupNumber) {
            var item_names = new Collection<String>(SchemeData.Name.Split(SchemeItem.MultiKeySeparator));

            for (var i = 0; i < item_names.Count; i++) {
                if (CryptoUtils.Equals(SchemeData.ExchangeItemNameWithGroupNumber(item_names[i], groupNumber), (String)item[0])) {
                    var item_values = new System.Collections.Generic.List<String>();
                    if (InputData != null && InputData.Length > 0) {
                        item_values.AddRange(InputData.Split(SchemeItem.MultiKeySeparator));
                    }
                    // Pads to the number of name parts so index i exists. For example, with three
                    // parts, a null value and a match on part 1 with "x", the parts become "",
                    // "x", "" and are rejoined with the separator.
                    while (item_values.Count < item_names.Count) {
                        item_values.Add("");
                    }

                    item_values[i] = (String)item[1];

                    String composed_input_data = item_values[0];
                    for (int j = 1; j < item_values.Count; j++) {
                        composed_input_data += SchemeItem.MultiKeySeparator + item_values[j];
                    }
                    InputData = composed_input_data;

                    return true;
                }
            }

            return false;
        }
    }
}
