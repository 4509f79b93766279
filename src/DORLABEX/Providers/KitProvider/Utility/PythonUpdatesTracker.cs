namespace DORLABEX.Providers.KitProvider.Utility
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DalleZo.Avalanche.RecordSuite;

    public class PythonUpdatesTracker
    {
        #region Instance.
        /// <summary>
        /// Gets singleton instance.
        /// </summary>
        public static PythonUpdatesTracker Instance
        {
            get
            {
                if (ourInstance == null)
                {
                    ourInstance = new PythonUpdatesTracker();
                }
                return ourInstance;
            }
        }
        /// <summary>
        /// Singleton instance holder.
        /// </summary>
        private static PythonUpdatesTracker ourInstance;
        #endregion


        #region Public methods.
        /// <summary>
        /// Adds a symbol for tracking.
        /// </summary>
        /// <param name="symbol">Symbol to track.</param>
        /// <param name="processID">Process ID to which symbol belongs.</param>
        /// <param name="record">Tracked record.</param>
        public void AddSymbol(string symbol, int processID, Record record)
        {
            // Tracking is kept per client process, so one process's reset does not clear another's
            // changes.
            Dictionary<string, ChangedSymbolFields> symbols;
            if (mySymbolsByPID.ContainsKey(processID))
            {
                symbols = mySymbolsByPID[processID];
            }
            else
            {
                // Symbols compare case-insensitively, so "ES" and "es" map to one entry for a
                // process.
                symbols = new Dictionary<string, ChangedSymbolFields>(StringComparer.OrdinalIgnoreCase);
                mySymbolsByPID[processID] = symbols;
            }
            // A repeated add for the same process and symbol does not subscribe again, so events
            // are counted once.
            if (!symbols.ContainsKey(symbol))
            {
                ChangedSymbolFields changedFields = new ChangedSymbolFields(symbol);
                symbols[symbol] = changedFields;
                record.FieldsChangedEvent += changedFields.OnRecordFieldsChanged;
            }
        }
        
        /// <summary>
        /// Removes a symbol from tracking.
        /// </summary>
        /// <param name="symbol">Symbol to remove.</param>
        /// <param name="processID">Process ID to which symbol belongs.</param>
        /// <param name="record">Tracked record to remove.</param>
        public void RemoveSymbol(string symbol, int processID, Record record)
        {
            if (!mySymbolsByPID.ContainsKey(processID))
            {
                return;
            }
            // The handler is detached only if the symbol is tracked; the record passed must be the
            // one subscribed at add time.
            if (mySymbolsByPID[processID].ContainsKey(symbol))
            {
                ChangedSymbolFields fields = mySymbolsByPID[processID][symbol];
                record.FieldsChangedEvent -= fields.OnRecordFieldsChanged;
            }

            // The empty symbol map of a process is kept even after its last symbol goes.
            mySymbolsByPID[processID].Remove(symbol);
        }

        /// <summary>
        /// Resets changed fields for all symbols belonging to specified PID.
        /// </summary>
        /// <param name="processID">Process ID to reset changed fields for.</param>
        public void ResetFieldsForPID(int processID)
        {
            if (!mySymbolsByPID.ContainsKey(processID))
            {
                return;
            }

            foreach (ChangedSymbolFields changedSymbolFields in mySymbolsByPID[processID].Values)
            {
                changedSymbolFields.ResetChangedFields();
            }
        }
        
        /// <summary>
        /// Gets list of symbols that have changed in specified fields.
        /// Optionally resets changed fields after returning changes.
        /// </summary>
        /// <param name="fields">Collection of field names.</param>
        /// <param name="reset">True if fields should be reset after determining changed symbols.</param>
        /// <param name="processID">Process ID to get updates for.</param>
        /// <returns>List of symbols that changed for given fields.</returns>
        public string[] GetDeltas(IEnumerable<string> fields, bool reset, int processID)
        {
            if (mySymbolsByPID.ContainsKey(processID))
            {
                // The result is built before any reset, so changes gathered up to now are returned
                // and then cleared.
                string[] result = mySymbolsByPID[processID].Values.Where(x => x.HasChangedFields(fields))
                                                                  .Select(x => x.Symbol)
                                                                  .ToArray();

                if (reset)
                {
                    // Reset clears every symbol of the process, not just those matching the given
                    // fields.
                    ResetFieldsForPID(processID);
                }

                return result;
            }

            // An unknown process yields an empty array, never null.
            return new string[] { };
        }
        #endregion
        
        #region Private methods and data.

        private Dictionary<int, Dictionary<string, ChangedSymbolFields>> mySymbolsByPID = new Dictionary<int, Dictionary<string, ChangedSymbolFields>>();

        class ChangedSymbolFields
        {
            public ChangedSymbolFields(string symbol)
            {
                mySymbol = symbol;
            }

            public string Symbol
            {
                get
                {
                    return mySymbol;
                }
            }

            public void OnFieldsChanged(RecordField[] fields)
            {
                // Changes accumulate until reset; field names compare case-insensitively.
                myChangedFields.UnionWith(fields.Select(x => x.Name));
            }
            
            public void OnRecordFieldsChanged(Record record, RecordField[] changedFields)
            {
                myChangedFields.UnionWith(changedFields.Select(x => x.Name));
            }

            public void ResetChangedFields()
            {
                myChangedFields.Clear();
            }

            public bool HasChangedFields(IEnumerable<string> fields)
            {
                // Returns true on the first field found; an empty field list always gives false.
                foreach (string field in fields)
                {
                    if (myChangedFields.Contains(field))
                        return true;
                }

                return false;
            }

            private string mySymbol;
            private HashSet<string> myChangedFields = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        }

        #endregion
    }
}
