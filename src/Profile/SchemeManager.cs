/*
 * Builds an in-memory model of configuration tables, groups and items from XML scheme definitions.
 * The embedded resource is parsed first, then external files from the scheme directory,
 * language-neutral files before those for the current UI language. A table whose name matches an
 * earlier one, ignoring case, replaces it in place, so later sources override earlier ones. After
 * loading, the load order is recorded, tables are reordered by the staging order setting, and a
 * file watcher clears SchemeLoaded on any change so that the next Scheme access reloads
 * everything.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

using log4net;

using Lorvolin.RapidConfiguration.Common;

namespace Lorvolin.RapidConfiguration.Profile {
    /// <summary>
    /// Single shared instance with a private constructor; callers reach it only through Scheme.
    /// </summary>
    internal class SchemeManager : IDisposable {

        #region FIELD
        private static readonly ILog LOG = LogManager.GetLogger(typeof(SchemeManager).Name);

        /// <summary>
        /// Created eagerly but left empty; the first Scheme access fills it.
        /// </summary>
        private static readonly SchemeManager scheme = new SchemeManager();

        private const String TYPE_STRING = "string";
        private const String TYPE_LIST = "list";
        private const String TYPE_FILE = "file";
        private const String TYPE_INT = "int";
        private const String TYPE_IP = "ip";
        private const String VALUE_TRUE = "true";
        private const String VALUE_EMPTY = "";
        /// <summary>
        /// DEPEND_SPLIT separates dependency terms, VALUE_SPLIT separates a key from its value, and
        /// LIST_SPLIT separates list entries and table names.
        /// </summary>
        private const Char DEPEND_SPLIT = ':';
        private const Char VALUE_SPLIT = '=';
        internal const Char LIST_SPLIT = ',';

        /// <summary>
        /// Created on the first load and reused on every reload; Dispose releases it.
        /// </summary>
        private FileSystemWatcher schemeFilesWatcher;

        /// <summary>
        /// Comma-joined table names in load order, captured before sorting; SortSchemeTables uses
        /// it when the staging order setting is empty.
        /// </summary>
        private String xmlSchemeDefOrder;
        #endregion

        #region VARIABLE
        /// <summary>
        /// Ordered list of parsed tables; the getter returns the live collection, so
        /// SortSchemeTables and any caller reorder the same instance.
        /// </summary>
        private Collection<SchemeTable> schemeTables = new Collection<SchemeTable>();
        internal Collection<SchemeTable> SchemeTables {
            get {
                return schemeTables;
            }
        }

        /// <summary>
        /// Becomes true only when the embedded resource parses without error; watcher events and
        /// the start of LoadInternalSchemeFile set it back to false.
        /// </summary>
        internal Boolean SchemeLoaded { get; private set; }

        /// <summary>
        /// Maps a table name to a List&lt;String&gt; of its file-category item names; only tables
        /// with at least one such item get an entry.
        /// </summary>
        private Hashtable binaryTables = new Hashtable();
        internal Hashtable BinaryTables {
            get {
                return binaryTables;
            }
        }

        /// <summary>
        /// Runs a full reload whenever SchemeLoaded is false: on first use, after the watcher saw a
        /// change, or after the embedded resource failed to parse.
        /// </summary>
        internal static SchemeManager Scheme {
            get {
                if (!scheme.SchemeLoaded) {
                    scheme.LoadSchemeFiles();
                }
                return scheme;
            }
        }
        #endregion

        /// <summary>
        /// Construct scheme manager object.
        /// </summary>
        private SchemeManager() {
        }

        /// <summary>
        /// Monitor all scheme files.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void MonitorSchemeFiles() {
            try {
                if (schemeFilesWatcher == null) {
                    // Watches only top-level files matching the scheme file pattern, the same set
                    // that LoadExternalSchemeFiles reads.
                    schemeFilesWatcher = new FileSystemWatcher(FileManager.SchemeDir, Properties.Resources.AllSchemeFilePattern);
                    schemeFilesWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.Size | NotifyFilters.LastWrite | NotifyFilters.CreationTime;
                    schemeFilesWatcher.IncludeSubdirectories = false;
                    // Renamed needs its own delegate because its event args type differs; like the
                    // other handlers it only marks the data stale, so the reload waits until the
                    // next Scheme access.
                    schemeFilesWatcher.Renamed += delegate(Object sender, RenamedEventArgs eventArgs) {
                        SchemeLoaded = false;
                    };
                    FileSystemEventHandler schemeFilesEventHandler = delegate(Object sender, FileSystemEventArgs eventArgs) {
                        SchemeLoaded = false;
                    };
                    schemeFilesWatcher.Changed += schemeFilesEventHandler;
                    schemeFilesWatcher.Deleted += schemeFilesEventHandler;
                    schemeFilesWatcher.Created += schemeFilesEventHandler;
                }
                // Re-enabled on every load, although the watcher is built only once.
                schemeFilesWatcher.EnableRaisingEvents = true;
            } catch (Exception e) {
                // On failure the loaded data stays usable, but file changes will not trigger a
                // reload.
                LOG.Error("Failed to watch scheme files", e);
            }
        }

        /// <summary>
        /// Load all scheme files.
        /// </summary>
        private void LoadSchemeFiles() {
            // The order matters: the internal load clears both collections and sets the base
            // tables, external files then override them, and the default order is captured before
            // sorting so it reflects load order.
            LoadInternalSchemeFile();
            LoadExternalSchemeFiles();
            SaveDefaultStagingOrder();
            SortSchemeTables();
            MonitorSchemeFiles();
        }

        /// <summary>
        /// Load the internal scheme resource.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void LoadInternalSchemeFile() {
            try {
                // Cleared before parsing, so a failure leaves it false and the next Scheme access
                // retries.
                SchemeLoaded = false;
                schemeTables.Clear();
                binaryTables.Clear();

                XmlDocument doc = new XmlDocument();
                String resource = Properties.Resources.DataScheme;
                doc.LoadXml(resource);

                ParseSchemes(doc);

                // The parsed values have already been copied into SchemeTable objects, so the DOM
                // can be emptied.
                doc.RemoveAll();
                // Only the embedded resource controls this flag; failures in external files never
                // reset it.
                SchemeLoaded = true;
            } catch (Exception e) {
                LOG.Error("Failed to load internal scheme file", e);
            }
        }

        /// <summary>
        /// Load all scheme XMLs in the scheme directory.
        /// 
        /// According to languages,
        /// Language nonspecific files first,
        /// then files for the current language.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private void LoadExternalSchemeFiles() {
            try {
                ComponentResourceManager resource = new ComponentResourceManager(typeof(ProfilePanel));
                // The current-language pattern comes from the localized resources of ProfilePanel
                // and is matched against full file paths.
                Regex langFilter = new Regex(resource.GetString("SchemeFilePattern"));
                String[] files = Directory.GetFiles(FileManager.SchemeDir, Properties.Resources.AllSchemeFilePattern, SearchOption.TopDirectoryOnly);
                // Sorting by path fixes the load order and with it which file wins when table
                // names collide.
                String[] currentLanguageFiles = files.Where(f => langFilter.IsMatch(f)).OrderBy(f => f).ToArray();

                // A file matching this general language pattern but not the current-language one
                // ends up in neither list and is never loaded.
                langFilter = new Regex(Properties.Resources.LangSchemeFilePattern);
                String[] genericFiles = files.Where(f => !langFilter.IsMatch(f)).OrderBy(f => f).ToArray();

                // Generic files load first so that language-specific tables with the same name
                // replace them.
                for (Int32 i = 0; i < genericFiles.Length; i++) {
                    LoadSchemeFile(genericFiles[i]);
                }
                for (Int32 i = 0; i < currentLanguageFiles.Length; i++) {
                    LoadSchemeFile(currentLanguageFiles[i]);
                }
            } catch (Exception e) {
                // An error here, such as a bad pattern or unreadable directory, skips all external
                // files; a single bad file is handled inside LoadSchemeFile and does not stop the
                // loop.
                LOG.Warn("Failed to load external scheme files", e);
            }
        }

        /// <summary>
        /// Joins table names in their current order, e.g. tables A, B, C give "A,B,C".
        /// </summary>
        private void SaveDefaultStagingOrder() {
            StringBuilder defOrder = new StringBuilder();
            for (Int32 i = 0; i < SchemeTables.Count; i++) {
                SchemeTable table = SchemeTables[i];
                if (defOrder.Length > 0) {
                    defOrder.Append(LIST_SPLIT);
                }
                defOrder.Append(table.Name);
            }
            xmlSchemeDefOrder = defOrder.ToString();
        }

        /// <summary>
        /// Moves each named table to the front in the order listed; unnamed tables keep their
        /// relative order after them. Example: tables [A,B,C,D] with order "C,A,X" give C to 0,
        /// making [C,A,B,D], then A to 1, with X matching nothing, so the result is [C,A,B,D]. A
        /// repeated name moves that table again: "A,B,A" on [A,B,C] ends as [B,C,A].
        /// </summary>
        internal void SortSchemeTables() {
            String order = SettingManager.Me.StagingOrder;
            LOG.DebugFormat("staging order setting {0}", order);
            // An empty setting falls back to the XML load order saved by SaveDefaultStagingOrder.
            if (CryptoUtils.IsEmpty(order)) {
                order = xmlSchemeDefOrder;
            }
            String[] names = order.Split(LIST_SPLIT);
            Int32 inserted = 0;
            for (Int32 i = 0; i < names.Length; i++) {
                for (Int32 j = 0; j < SchemeTables.Count; j++) {
                    SchemeTable table = SchemeTables[j];
                    if (CryptoUtils.Equals(names[i], table.Name)) {
                        SchemeTables.RemoveAt(j);
                        // Once inserted reaches the end of the list, the table is appended
                        // instead.
                        if (inserted < SchemeTables.Count) {
                            SchemeTables.Insert(inserted, table);
                        } else {
                            SchemeTables.Add(table);
                        }
                        inserted += 1;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Load a scheme XML file
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private Boolean LoadSchemeFile(String file) {
            // Returns false on any load or parse error; tables parsed from the file before the
            // error stay in schemeTables.
            Boolean success = false;
            try {
                XmlDocument doc = new XmlDocument();
                doc.Load(file);

                ParseSchemes(doc);

                doc.RemoveAll();
                success = true;
            } catch (Exception e) {
                LOG.Error("Failed to load scheme file: " + file, e);
            }
            return success;
        }

        private void ParseSchemes(XmlDocument doc) {
            // Documents whose root element is not the expected root name are skipped without a
            // warning.
            if (!CryptoUtils.Equals(Properties.Resources.NodeRoot, doc.DocumentElement.Name)) {
                return;
            }

            // GetElementsByTagName matches table elements at any depth below the root, not only
            // direct children.
            XmlNodeList tables = doc.DocumentElement.GetElementsByTagName(Properties.Resources.NodeTable);
            for (Int32 i = 0; i < tables.Count; i++) {
                XmlNode table = tables[i];
                SchemeTable tableData = GetSchemeTableData(binaryTables, table);
                if (tableData != null) {
                    Boolean exists = false;
                    for (Int32 j = 0; !exists && j < schemeTables.Count; j++) {
                        // Replacement keeps the position of the first definition, so the override
                        // changes the contents but not the load order.
                        if (CryptoUtils.EqualsIgnoreCase(schemeTables[j].Name, tableData.Name)) {
                            exists = true;
                            schemeTables[j] = tableData;
                        }
                    }
                    if (!exists) {
                        schemeTables.Add(tableData);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the name is missing or blank or ignore is true; otherwise it also
        /// records the table's file items in binaryTables.
        /// </summary>
        private static SchemeTable GetSchemeTableData(Hashtable binaryTables, XmlNode table) {
            String name = RetrieveAttr(table, Properties.Resources.AttrName);
            Boolean ignore = RetrieveBoolAttr(table, Properties.Resources.AttrIgnore);
            if (name == null | ignore) {
                return null;
            }

            SchemeTable tableData = new SchemeTable();
            tableData.Name = name;
            // UseForBarcode is true unless the attribute reads "true".
            tableData.UseForBarcode = !RetrieveBoolAttr(table, Properties.Resources.AttrNotForBarcode);
            tableData.Title = RetrieveAttr(table, Properties.Resources.AttrTitle);
            tableData.Description = RetrieveAttr(table, Properties.Resources.AttrDescription);
            tableData.Headline = RetrieveAttr(table, Properties.Resources.AttrHeadline);
            List<String> binaryItems = new List<String>();
            // ChildNodes also holds text and comment nodes; GetSchemeGroupData drops anything that
            // is not a group element.
            for (Int32 i = 0; i < table.ChildNodes.Count; i++) {
                XmlNode group = table.ChildNodes[i];
                SchemeGroup groupData = GetSchemeGroupData(binaryItems, group);
                if (groupData != null) {
                    // ItemCount totals the items of the kept groups only.
                    tableData.ItemCount += groupData.SchemeItems.Count;
                    tableData.SchemeGroups.Add(groupData);
                }
            }

            // An earlier entry is replaced only when this definition has file items; a later
            // definition with none leaves the older entry in place.
            if (binaryItems.Count > 0) {
                if (binaryTables.ContainsKey(name)) {
                    binaryTables.Remove(name);
                }
                binaryTables.Add(name, binaryItems);
            }
            return tableData;
        }

        /// <summary>
        /// Returns null for ignored or non-group nodes; file-category item names are appended to
        /// the caller's binaryItems list.
        /// </summary>
        private static SchemeGroup GetSchemeGroupData(List<String> binaryItems, XmlNode group) {
            if (RetrieveBoolAttr(group, Properties.Resources.AttrIgnore)
                || !CryptoUtils.Equals(Properties.Resources.NodeGroup, group.Name)) {
                return null;
            }

            SchemeGroup groupData = new SchemeGroup();
            groupData.Title = RetrieveAttr(group, Properties.Resources.AttrTitle);
            groupData.Repeat = RetrieveBoolAttr(group, Properties.Resources.AttrRepeat);
            groupData.MinCount = RetrieveIntAttr(group, Properties.Resources.AttrMinCount, 0);
            groupData.StartIndex = RetrieveIntAttr(group, Properties.Resources.AttrStartIndex, SchemeGroup.DefaultStartIndex);
            // MinCount is clamped to 0..CustomSubGroupMaxCount before MaxCount is read.
            if (groupData.MinCount < 0) {
                groupData.MinCount = 0;
            } else if (groupData.MinCount > SchemeGroup.CustomSubGroupMaxCount) {
                groupData.MinCount = SchemeGroup.CustomSubGroupMaxCount;
            }
            groupData.MaxCount = RetrieveIntAttr(group, Properties.Resources.AttrMaxCount, SchemeGroup.DefaultSubGroupMaxCount);
            // Inverted bounds are swapped: min 5 and max 2 become min 2 and max 5; min 3 and max
            // -1 become min -1 and max 3.
            if (groupData.MaxCount < groupData.MinCount) {
                Int32 temp = groupData.MinCount;
                groupData.MinCount = groupData.MaxCount;
                groupData.MaxCount = temp;
            }
            if (groupData.MaxCount > SchemeGroup.CustomSubGroupMaxCount) {
                groupData.MaxCount = SchemeGroup.CustomSubGroupMaxCount;
            }

            for (Int32 i = 0; i < group.ChildNodes.Count; i++) {
                SchemeItem itemData = GetSchemeItemData(group.ChildNodes[i]);
                if (itemData != null) {
                    if (itemData.Category == Category.File) {
                        binaryItems.Add(itemData.Name);
                    }
                    groupData.SchemeItems.Add(itemData);
                }
            }
            return groupData;
        }

        /// <summary>
        /// Returns null for ignored items, items without a title or name, non-item nodes, and list
        /// items with no options.
        /// </summary>
        private static SchemeItem GetSchemeItemData(XmlNode item) {
            Boolean ignore = RetrieveBoolAttr(item, Properties.Resources.AttrIgnore);
            String title = RetrieveAttr(item, Properties.Resources.AttrTitle);
            if (ignore || title == null || !CryptoUtils.Equals(Properties.Resources.NodeItem, item.Name)) {
                return null;
            }

            String name = RetrieveAttr(item, Properties.Resources.AttrName);
            if (name == null) {
                return null;
            }

            SchemeItem itemData = new SchemeItem();
            itemData.Name = name;
            itemData.InterName = RetrieveAttr(item, Properties.Resources.AttrInterName);
            itemData.Title = title;
            itemData.Description = RetrieveAttr(item, Properties.Resources.AttrDescription);
            itemData.Must = RetrieveBoolAttr(item, Properties.Resources.AttrMust);
            itemData.Default = RetrieveAttr(item, Properties.Resources.AttrValue);
            itemData.Category = RetrieveTypeAttr(item);
            itemData.MultiKey = RetrieveBoolAttr(item, Properties.Resources.AttrMultiKey);
            itemData.NoUnderSuffix = RetrieveBoolAttr(item, Properties.Resources.AttrNoUnderSuffix);
            itemData.NeedReboot = RetrieveBoolAttr(item, Properties.Resources.AttrReboot);
            // Lengths follow the same clamp, swap and cap steps as group counts.
            itemData.MinLength = RetrieveIntAttr(item, Properties.Resources.AttrMinLength, SchemeItem.DefaultMinLength);
            if (itemData.MinLength < 0) {
                itemData.MinLength = 0;
            } else if (itemData.MinLength > SchemeItem.CustomMaxLength) {
                itemData.MinLength = SchemeItem.CustomMaxLength;
            }
            itemData.MaxLength = RetrieveIntAttr(item, Properties.Resources.AttrMaxLength, SchemeItem.DefaultMaxLength);
            if (itemData.MaxLength < itemData.MinLength) {
                Int32 temp = itemData.MinLength;
                itemData.MinLength = itemData.MaxLength;
                itemData.MaxLength = temp;
            }
            if (itemData.MaxLength > SchemeItem.CustomMaxLength) {
                itemData.MaxLength = SchemeItem.CustomMaxLength;
            }
            itemData.MinValue = RetrieveIntAttr(item, Properties.Resources.AttrMinValue, SchemeItem.DefaultMinValue);
            if (itemData.MinValue > Int32.MaxValue) {
                itemData.MinValue = Int32.MaxValue;
            }
            itemData.MaxValue = RetrieveIntAttr(item, Properties.Resources.AttrMaxValue, SchemeItem.DefaultMaxValue);
            // Inverted value bounds are swapped, e.g. min 10 and max 1 become min 1 and max 10.
            if (itemData.MaxValue < itemData.MinValue) {
                Int32 temp = itemData.MinValue;
                itemData.MinValue = itemData.MaxValue;
                itemData.MaxValue = temp;
            }
            if (itemData.MaxValue > Int32.MaxValue) {
                itemData.MaxValue = Int32.MaxValue;
            }
            // Dependencies and conversions are read for every category; options only for lists.
            RetrieveDependsAttr(item, itemData);
            RetrieveConvertAttr(item, itemData);

            if (itemData.Category == Category.List) {
                RetrieveOptionsAttr(item, itemData);
                // A list with nothing to choose is dropped; if the option attribute is missing, no
                // empty entry is added either, so the item is dropped.
                if (itemData.Options.Count == 0) {
                    LOG.WarnFormat("No option list: {0}", item.ToString());
                    return null;
                }
                itemData.MultiSelect = RetrieveBoolAttr(item, Properties.Resources.AttrMultiSelect);
            }
            return itemData;
        }

        /// <summary>
        /// Returns the trimmed attribute value, or null when the node has no attributes, the
        /// attribute is absent, or the value is blank.
        /// </summary>
        private static String RetrieveAttr(XmlNode node, String attrName) {
            String val = (node.Attributes != null && node.Attributes[attrName] != null)
                ? node.Attributes[attrName].Value : null;
            val = (val != null) ? val.Trim() : null;
            val = (val != null && val.Length > 0) ? val : null;
            return val;
        }

        private static Boolean RetrieveBoolAttr(XmlNode node, String attrName) {
            String val = RetrieveAttr(node, attrName);
            // Only "true" in any case counts as true; "yes", "1" or a missing attribute give
            // false.
            return val != null && CryptoUtils.EqualsIgnoreCase(VALUE_TRUE, val);
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static Int32 RetrieveIntAttr(XmlNode node, String attrName, Int32 defaultVal) {
            String val = RetrieveAttr(node, attrName);
            Int32 actVal = defaultVal;
            if (val != null) {
                try {
                    // Int32.Parse with a null provider uses the current culture; non-numeric or
                    // overflowing text such as "99999999999" is logged and the default is kept.
                    actVal = Int32.Parse(val, null);
                } catch (Exception e) {
                    LOG.Warn("Invalid node attribute: " + val, e);
                }
            }
            return actVal;
        }

        private static Category RetrieveTypeAttr(XmlNode node) {
            // String switches are case-sensitive and a null value goes to default, so a missing
            // type or "List" both become String.
            switch (RetrieveAttr(node, Properties.Resources.AttrType)) {
                case TYPE_LIST:
                    return Category.List;
                case TYPE_FILE:
                    return Category.File;
                case TYPE_INT:
                    return Category.Integer;
                case TYPE_IP:
                    return Category.IP;
                case TYPE_STRING:
                default:
                    return Category.String;
            }
        }

        /// <summary>
        /// Format is "key=v1,v2:key2=v3"; e.g. "mode=a,b:level=1" gives mode to [a,b] and level to
        /// [1]. Terms without exactly one '=' or with an empty key are skipped, and "mode=" maps
        /// mode to a single empty value.
        /// </summary>
        private static void RetrieveDependsAttr(XmlNode node, SchemeItem schemeItem) {
            String depend = RetrieveAttr(node, Properties.Resources.AttrDepend);
            if (depend == null) {
                return;
            }
            String[] terms = depend.Split(DEPEND_SPLIT);
            for (Int32 i = 0; i < terms.Length; i++) {
                String[] vals = terms[i].Trim().Split(VALUE_SPLIT);
                if (vals.Length == 2) {
                    String key = vals[0].Trim();
                    if (key.Length > 0) {
                        Collection<String> list = SplitText2List(vals[1].Trim(), true);
                        if (list != null) {
                            schemeItem.Depends.Add(key, list);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Format is "key=value,key=value"; e.g. "a=1,b=" gives a to "1" and b to an empty string,
        /// and malformed terms are skipped.
        /// </summary>
        private static void RetrieveConvertAttr(XmlNode node, SchemeItem schemeItem) {
            String convert = RetrieveAttr(node, Properties.Resources.AttrConvertValues);
            if (convert == null) {
                return;
            }
            String[] terms = convert.Split(LIST_SPLIT);
            for (Int32 i = 0; i < terms.Length; i++) {
                String[] subterms = terms[i].Trim().Split(VALUE_SPLIT);
                if (subterms.Length == 2) {
                    String key = subterms[0].Trim();
                    if (key.Length > 0) {
                        String val = subterms[1].Trim();
                        schemeItem.ConvertValues.Add(key, val);
                    }
                }
            }
        }

        /// <summary>
        /// Blank option entries are dropped while blank value entries are kept. For items that are
        /// not Must, an empty first entry is added to both lists; e.g. "x, ,y" gives options ["",
        /// "x", "y"].
        /// </summary>
        private static void RetrieveOptionsAttr(XmlNode node, SchemeItem schemeItem) {
            Collection<String> list = SplitText2List(RetrieveAttr(node, Properties.Resources.AttrOption), false);
            if (list != null) {
                if (!schemeItem.Must) {
                    list.Insert(0, VALUE_EMPTY);
                }
                for (Int32 i = 0; i < list.Count; i++) {
                    schemeItem.Options.Add(list[i]);
                }
            }
            String vals = RetrieveAttr(node, Properties.Resources.AttrOptionValues);
            if (vals != null) {
                list = SplitText2List(vals, true);
                if (list != null) {
                    if (!schemeItem.Must) {
                        list.Insert(0, VALUE_EMPTY);
                    }
                    for (Int32 i = 0; i < list.Count; i++) {
                        schemeItem.OptionsValues.Add(list[i]);
                    }
                }
            }
        }

        /// <summary>
        /// With useEmpty, blank text gives [""] and empty entries are kept ("a,,b" gives [a, "",
        /// b]), so the result is never null. Without it, blank text or all-empty entries give null
        /// and empty entries are dropped.
        /// </summary>
        private static Collection<String> SplitText2List(String text, Boolean useEmpty) {
            Collection<String> list = new Collection<String>();
            text = (text != null) ? text.Trim() : null;
            if (CryptoUtils.IsEmpty(text)) {
                if (useEmpty) {
                    list.Add(VALUE_EMPTY);
                    return list;
                } else {
                    return null;
                }
            }

            String[] terms = text.Split(LIST_SPLIT);
            for (Int32 i = 0; i < terms.Length; i++) {
                String item = terms[i].Trim();
                if (useEmpty || item.Length > 0) {
                    list.Add(item);
                }
            }
            if (list.Count <= 0) {
                return null;
            }
            return list;
        }

        #region DISPOSABLE
        /// <summary>
        /// Releases only the watcher; the loaded tables stay in memory.
        /// </summary>
        public void Dispose() {
            if (schemeFilesWatcher != null) {
                schemeFilesWatcher.Dispose();
            }
        }
        #endregion
    }
}
