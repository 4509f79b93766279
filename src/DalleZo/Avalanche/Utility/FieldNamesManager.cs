using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace DalleZo.Avalanche.Utility
{
    /// <summary>
    /// Process-wide list of the field names that expressions may use: the standard record fields
    /// and the standard time-series fields, by name and by caption. InitInstance rebuilds it (the
    /// kit calls it on connect); Instance builds it on first use.
    /// </summary>
    public class FieldNamesManager
    {
        private static readonly object ourPadlock = new object();
        private static FieldNamesManager ourInstance;

        private readonly HashSet<string> myNamesLower = new HashSet<string>();
        private readonly Dictionary<string, string> myKeysByCaption = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public static FieldNamesManager Instance
        {
            get
            {
                lock (ourPadlock)
                {
                    if (ourInstance == null)
                        ourInstance = new FieldNamesManager();
                    return ourInstance;
                }
            }
        }

        public static void InitInstance()
        {
            lock (ourPadlock)
            {
                ourInstance = new FieldNamesManager();
            }
        }

        private FieldNamesManager()
        {
            foreach (RecordField field in StandardRecordFields.All)
                add(field.Name, field.Caption);
            foreach (FieldInfo info in typeof(StandardFields).GetFields(BindingFlags.Static | BindingFlags.Public))
            {
                if (info.GetValue(null) is TimeSeriesField field)
                    add(field.Name, field.DisplayName);
            }
        }

        private void add(string name, string caption)
        {
            if (string.IsNullOrEmpty(name))
                return;
            myNamesLower.Add(name.ToLower());
            if (!string.IsNullOrEmpty(caption))
            {
                myNamesLower.Add(caption.ToLower());
                // The first field with a caption keeps it.
                if (!myKeysByCaption.ContainsKey(caption))
                    myKeysByCaption[caption] = name;
            }
        }

        /// <summary>
        /// Makes sure the list is built before the caller's first lookup.
        /// </summary>
        public void Touch()
        {
        }

        public IEnumerable<string> AllSymbolFieldNamesLower => myNamesLower;

        /// <summary>
        /// The field name behind a caption (case-insensitive), or null when no field has it.
        /// </summary>
        public string GetFieldKeyByCaption(string caption)
        {
            if (caption != null && myKeysByCaption.TryGetValue(caption, out string key))
                return key;
            return null;
        }
    }
}
