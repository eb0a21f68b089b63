using System;
using System.Collections;
using System.Collections.Generic;

namespace RALNOZA.GlobalVariableManager
{
    /// <summary>
    /// One global variable: its name, its text value and, when it was set as an object, that
    /// object. Entries of other kinds added straight into QTMGlobalVariable.GVariables read
    /// through their ToString().
    /// </summary>
    [Serializable]
    public class GlobalVariableData
    {
        public string Name;
        public string Value;
        public object ObjectValue;
    }

    /// <summary>
    /// The process-wide global-variable store. Names are case-insensitive. Variables set without
    /// a scheduler id live in the common table (GVariables); a scheduler id gives that scheduler
    /// its own table, so several schedulers (one per DUT) keep their own run flags. Reading with
    /// a scheduler id looks in that scheduler's table first and then in the common table;
    /// reading without one looks in the common table first and then in the schedulers' tables
    /// in the order they were created. Setting without an id updates the variable where such a
    /// read finds it, else creates it in the common table.
    /// </summary>
    public static class QTMGlobalVariable
    {
        private static readonly object sync = new object();
        private static Hashtable gVariables = NewTable();
        private static readonly Dictionary<string, Hashtable> schedulerTables = new Dictionary<string, Hashtable>();
        private static readonly List<string> schedulerOrder = new List<string>();

        /// <summary>
        /// The common table: name to GlobalVariableData.
        /// </summary>
        public static Hashtable GVariables
        {
            get { return gVariables; }
        }

        /// <summary>
        /// Every variable name known to any table, sorted, each once.
        /// </summary>
        public static string[] SortedGVNames
        {
            get
            {
                lock (sync)
                {
                    SortedDictionary<string, string> names = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    AddNames(names, gVariables);
                    foreach (string id in schedulerOrder)
                    {
                        AddNames(names, schedulerTables[id]);
                    }
                    string[] result = new string[names.Count];
                    names.Values.CopyTo(result, 0);
                    return result;
                }
            }
        }

        public static bool GetGlobalVariable(string name, out string value)
        {
            return GetGlobalVariable(name, out value, null);
        }

        public static bool GetGlobalVariable(string name, out string value, string schedulerId)
        {
            object entry;
            bool found = TryFind(name, schedulerId, out entry);
            value = found ? TextOf(entry) : "";
            return found;
        }

        public static bool GetGlobalVariableObject(string name, out object value)
        {
            return GetGlobalVariableObject(name, out value, null);
        }

        public static bool GetGlobalVariableObject(string name, out object value, string schedulerId)
        {
            object entry;
            bool found = TryFind(name, schedulerId, out entry);
            GlobalVariableData data = entry as GlobalVariableData;
            if (data != null)
                value = data.ObjectValue ?? data.Value;
            else
                value = entry;
            return found;
        }

        public static void SetGlobalVariable(string name, string value)
        {
            SetEntry(name, value, value, null);
        }

        public static void SetGlobalVariable(string name, string value, string schedulerId)
        {
            SetEntry(name, value, value, schedulerId);
        }

        public static void SetGlobalVariableObject(string name, object value)
        {
            SetEntry(name, value == null ? null : value.ToString(), value, null);
        }

        public static void SetGlobalVariableObject(string name, object value, string schedulerId)
        {
            SetEntry(name, value == null ? null : value.ToString(), value, schedulerId);
        }

        public static bool Contains(string name)
        {
            return Contains(name, null);
        }

        public static bool Contains(string name, string schedulerId)
        {
            object entry;
            return TryFind(name, schedulerId, out entry);
        }

        /// <summary>
        /// A copy of the variables a scheduler sees: the common table overlaid with its own.
        /// </summary>
        public static Hashtable GetGVariablesById(string schedulerId)
        {
            lock (sync)
            {
                Hashtable result = new Hashtable(gVariables, StringComparer.OrdinalIgnoreCase);
                Hashtable own;
                if (!string.IsNullOrEmpty(schedulerId) && schedulerTables.TryGetValue(schedulerId, out own))
                {
                    foreach (DictionaryEntry e in own)
                    {
                        result[e.Key] = e.Value;
                    }
                }
                return result;
            }
        }

        private static Hashtable NewTable()
        {
            return new Hashtable(StringComparer.OrdinalIgnoreCase);
        }

        private static void AddNames(SortedDictionary<string, string> names, Hashtable table)
        {
            foreach (DictionaryEntry e in table)
            {
                string key = e.Key.ToString();
                if (!names.ContainsKey(key))
                    names.Add(key, key);
            }
        }

        private static string TextOf(object entry)
        {
            GlobalVariableData data = entry as GlobalVariableData;
            if (data != null)
                return data.Value;
            return entry == null ? null : entry.ToString();
        }

        private static bool TryFind(string name, string schedulerId, out object entry)
        {
            entry = null;
            if (name == null)
                return false;
            lock (sync)
            {
                Hashtable table = FindTable(name, schedulerId);
                if (table == null)
                    return false;
                entry = table[name];
                return true;
            }
        }

        /// <summary>
        /// The table holding the variable, in read order; null when none holds it.
        /// </summary>
        private static Hashtable FindTable(string name, string schedulerId)
        {
            Hashtable own;
            if (!string.IsNullOrEmpty(schedulerId))
            {
                if (schedulerTables.TryGetValue(schedulerId, out own) && own.ContainsKey(name))
                    return own;
                return gVariables.ContainsKey(name) ? gVariables : null;
            }
            if (gVariables.ContainsKey(name))
                return gVariables;
            foreach (string id in schedulerOrder)
            {
                if (schedulerTables[id].ContainsKey(name))
                    return schedulerTables[id];
            }
            return null;
        }

        private static void SetEntry(string name, string text, object obj, string schedulerId)
        {
            if (name == null)
                throw new ArgumentNullException("name");
            lock (sync)
            {
                Hashtable table;
                if (!string.IsNullOrEmpty(schedulerId))
                {
                    if (!schedulerTables.TryGetValue(schedulerId, out table))
                    {
                        table = NewTable();
                        schedulerTables.Add(schedulerId, table);
                        schedulerOrder.Add(schedulerId);
                    }
                }
                else
                {
                    table = FindTable(name, null) ?? gVariables;
                }

                GlobalVariableData data = table[name] as GlobalVariableData;
                if (data == null)
                {
                    data = new GlobalVariableData();
                    data.Name = name;
                    table[name] = data;
                }
                data.Value = text;
                data.ObjectValue = obj;
            }
        }
    }
}
