/*
 * Describes one configurable data item, including its validation bounds and option lists, and
 * turns its value into a JSON array for saving, database storage or barcodes. ToJson picks the
 * name and value, maps the value through ConvertValues for every type except Save, and for
 * database output adds the group number as a name suffix. For barcodes it swaps names and list
 * values for their positions in two static dictionaries loaded from resources. ConvertFromDbData
 * runs the ConvertValues mapping backwards for values read from the database.
 */
namespace Lorvolin.RapidConfiguration.Profile
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Json;
    using System.Linq;
    using Lorvolin.RapidConfiguration.Common;
    using Lorvolin.RapidConfiguration.Properties;

    internal class SchemeItem
    {
        internal const char MultiKeySeparator = '|';

        internal const int CustomMaxLength = 1024;
        internal const int DefaultMinLength = 0;
        internal const int DefaultMaxLength = 64;

        internal const int DefaultMinValue = 0;
        internal const int DefaultMaxValue = 32767;
        internal const int CustomMaxValue = 2147483647;

        internal const string JsonItemFileType = "file";

        // Data item definition
        internal string Name { get; set; }

        internal string InterName { get; set; }

        internal string Title { get; set; }

        internal string Description { get; set; }

        internal bool Must { get; set; }

        internal string Default { get; set; }

        internal Category Category { get; set; }

        internal Collection<string> Options
        {
            get
            {
                return this.options;
            }
        }

        internal Collection<string> OptionsValues
        {
            get
            {
                return this.optionsValues;
            }
        }

        internal Hashtable ConvertValues
        {
            get
            {
                return this.convertValues;
            }
        }

        internal Hashtable Depends
        {
            get
            {
                return this.depends;
            }
        }

        internal int MinLength { get; set; }

        internal int MaxLength { get; set; }

        internal int MinValue { get; set; }

        internal int MaxValue { get; set; }

        internal bool MultiSelect { get; set; }

        internal bool MultiKey { get; set; }

        internal bool NoUnderSuffix { get; set; }

        internal bool NeedReboot { get; set; }

        // Building JSON object
        internal JsonArray ToJson(string name, string inputData, JsonType jsonType, int groupNumber)
        {
            // Only Save keeps the raw input and Name. The other types map the value through
            // ConvertValues and prefer InterName.
            if (jsonType != JsonType.Save)
            {
                // A ConvertValues entry whose value is null makes this null, and the whole item is
                // then dropped from the output.
                inputData = this.Convert2JsonData(inputData);

                if (inputData == null)
                {
                    return null;
                }

                // A name passed in always wins; otherwise InterName is used, falling back to Name.
                name = name ?? (this.InterName ?? this.Name);
            }
            else
            {
                name = name ?? this.Name;
            }

            if (jsonType == JsonType.Database)
            {
                // The group number goes into the name only for Database; Barcode appends it as a
                // separate element further down, and Save and other types ignore it.
                name = this.ExchangeItemNameWithGroupNumber(name, groupNumber);
            }

            // Added data item
            JsonArray jsonData = new JsonArray();

            // Barcode output replaces a known name with its position in NamesDictionary, for
            // example [3, 7, 2] instead of ["Port", "On", 2]; an unknown name yields -1 and stays
            // as text.
            int nameIndex = jsonType == JsonType.Barcode ? GetJsonNameIndex(name) : -1;
            if (nameIndex >= 0)
            {
                jsonData.Add(nameIndex);
            }
            else
            {
                // The EasyLADA or database.
                jsonData.Add(name);
            }

            // Only List items are looked up in ValuesDictionary, so other categories always keep
            // their text value.
            int valueIndex = (jsonType == JsonType.Barcode) ? this.GetJsonValueIndex(inputData) : -1;
            if (valueIndex >= 0)
            {
                jsonData.Add(valueIndex);
            }
            else
            {
                // The EasyLADA or can not find value index.
                jsonData.Add(inputData);
            }

            if (jsonType == JsonType.Barcode)
            {
                if (groupNumber >= 0)
                {
                    jsonData.Add(groupNumber);
                }

                // file type
                if (this.Category == Category.File)
                {
                    jsonData.Add(JsonItemFileType);
                }
            }

            if (jsonType == JsonType.Database && this.Category == Category.File)
            {
                jsonData.Add(JsonItemFileType);
            }

            return jsonData;
        }

        // Exchange Item name with grouping number
        internal string ExchangeItemNameWithGroupNumber(string name, int groupNumber)
        {
            // With groupNumber 2, "Port" becomes "Port_2", or "Port2" when NoUnderSuffix is set;
            // any negative group number leaves the name unchanged.
            return groupNumber >= 0 ? name + (this.NoUnderSuffix ? string.Empty : "_") + groupNumber : name;
        }

        // Exchange Item name with grouping number - public
        internal string ExchangeItemNameWithGroupNumber(int groupNumber)
        {
            // Builds the same name that ToJson produces for Database output when no explicit name
            // is given.
            return this.ExchangeItemNameWithGroupNumber(this.InterName ?? this.Name, groupNumber);
        }

        // Value name to value
        private int GetJsonValueIndex(string inputData)
        {
            if (this.Category == Category.List)
            {
                return ValuesDictionary.IndexOf(inputData);
            }

            return -1;
        }

        // Value name to value
        private string Convert2JsonData(string inputData)
        {
            // Values with no ConvertValues key pass through unchanged.
            if (this.convertValues.ContainsKey(inputData))
            {
                return (string)this.convertValues[inputData];
            }

            return inputData;
        }

        // Converting the data(String) got form database
        internal string ConvertFromDbData(string dbData)
        {
            // ContainsValue is checked first so that values with no mapping return at once without
            // a scan; the loop returns the first key whose value matches, and since Hashtable
            // order is not defined, duplicate values give no fixed key.
            if (this.convertValues.ContainsValue(dbData))
            {
                foreach (var key in this.convertValues.Keys)
                {
                    var value = this.convertValues[key] as string;
                    if (CryptoUtils.Equals(dbData, value))
                    {
                        return (string)key;
                    }
                }
            }

            return dbData;
        }

        // Index values
        private static readonly List<string> NamesDictionary = (from val in JsonValue.Parse(Resources.JsonInputItemNamesDict) as JsonArray
                                                                select (string)val).ToList();
        private static readonly List<string> ValuesDictionary = (from val in JsonValue.Parse(Resources.JsonInputItemValuesDict) as JsonArray
                                                                 select (string)val).ToList();


        private static int GetJsonNameIndex(string name)
        {
            return NamesDictionary.IndexOf(name);
        }

        /// <summary>
        /// Each instance gets its own collections, which the getter-only properties expose for
        /// callers to fill.
        /// </summary>
        private Collection<string> options = new Collection<string>();
        private Collection<string> optionsValues = new Collection<string>();
        private Hashtable convertValues = new Hashtable();
        private Hashtable depends = new Hashtable();
    }
}
