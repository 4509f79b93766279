/*
 * Keeps field definitions and field trees per publisher, plus a table of subscribed values keyed
 * by a numeric id. Subscribe gets a value for a topic, hooks its change event, and replaces any
 * earlier value under the same id. Unsubscribe disposes the value and drops it. When a subscribed
 * value changes, ResolveValue is raised with that value's handle and its current value. The static
 * Instance property lazily creates one shared manager, but the public constructor still allows
 * other instances to be made.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class RTDTopicManager : IDisposable
    {
        /// <summary>
        /// Field definitions per publisher name, read by GetFields. The name "&lt;Default&gt;" is
        /// looked up here under the empty key.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, FieldDefinition>> myFields = new Dictionary<string, Dictionary<string, FieldDefinition>>();
        /// <summary>
        /// Returned by GetFields whenever a publisher name is null, empty or not found in myFields.
        /// </summary>
        private Dictionary<string, FieldDefinition> myDefaultFields;

        /// <summary>
        /// One live value per subscription id. An entry is disposed before it is replaced or
        /// removed, so each id owns exactly one value.
        /// </summary>
        private Dictionary<uint, IValue> myTopics = new Dictionary<uint, IValue>();
        /// <summary>
        /// Field trees per publisher, read by GetFieldsTree.
        /// </summary>
        private Dictionary<string, DataFieldTree> myFieldsStructure = new Dictionary<string, DataFieldTree>();

        public string DefaultPublisher
        {
            get
            {
                return "";
            }
        }

        public event FieldsChangedEventHandler FieldsChanged;

        public event ResolveValueDelegate ResolveValue;


        /// <summary>
        /// volatile so a thread that reads the field outside the lock sees the assigned instance.
        /// </summary>
        private static volatile RTDTopicManager instance = null;
        private static readonly object padlock = new object();


        public static RTDTopicManager Instance
        {
            get
            {
                // Double-Checked Locking
                if (instance == null)
                {
                    lock (padlock)
                    {
                        // The second check inside the lock stops two threads that both passed the
                        // outer check from each creating an instance.
                        if (instance == null)
                        {
                            instance = new RTDTopicManager();
                        }
                    }
                }
                return instance;
            }
        }

        public RTDTopicManager()
        {
        }

        /// <summary>
        /// Example: null gives the default fields, and "" also gives them directly.
        /// "&lt;Default&gt;" looks up the empty key in myFields and falls back to the defaults if
        /// that key is absent. "X" returns myFields["X"] if present, otherwise the defaults.
        /// </summary>
        public Dictionary<string, FieldDefinition> GetFields(string publisherName)
        {
            if (publisherName != null)
            {
                if (publisherName == "")
                {
                    return myDefaultFields;
                }

                if (publisherName == "<Default>")
                {
                    publisherName = "";
                }

                Dictionary<string, FieldDefinition> fields;
                if (this.myFields.TryGetValue(publisherName, out fields))
                {
                    return fields;
                }
            }

            return myDefaultFields;
        }

        /// <summary>
        /// Returns null when the publisher has no tree. A null publisher makes
        /// Dictionary.TryGetValue throw ArgumentNullException.
        /// </summary>
        public FieldsTreeNode GetFieldsTree(string publisher, FieldTarget target)
        {
            FieldsTreeNode node = null;
            DataFieldTree tree;

            if (this.myFieldsStructure.TryGetValue(publisher, out tree))
            {
                node = tree.GetNode(target);
            }

            return node;
        }

        public static async Task<object> GetRTDValueAsync(string topic, int timeout = 5 * 60 * 1000)
        {
            return 22;
        }

        public static IValue GetRTDValue(string topic, long handle)
        {
            return null;
        }

        /// <summary>
        /// The change handler is attached before the table is updated. An existing entry for the id
        /// is disposed and removed first, because Dictionary.Add throws on a duplicate key.
        /// </summary>
        public void Subscribe(uint id, string topic)
        {
            IValue result = RTDTopicManager.GetRTDValue(topic, id);
            result.ValueChanged += Expression_ValueChanged;

            if (this.myTopics.ContainsKey(id))
            {
                this.myTopics[id].Dispose();
                this.myTopics.Remove(id);
            }

            this.myTopics.Add(id, result);
        }

        /// <summary>
        /// Ids that are not subscribed are ignored.
        /// </summary>
        public void Unsubscribe(uint id)
        {
            if (this.myTopics.ContainsKey(id))
            {
                this.myTopics[id].Dispose();
                this.myTopics.Remove(id);
            }
        }

        /// <summary>
        /// Forwards a value change to ResolveValue, casting the handle to uint for the delegate.
        /// Nothing happens when no handler is attached.
        /// </summary>
        private void Expression_ValueChanged(IValue expression)
        {
            if (ResolveValue != null)
            {
                ResolveValue((uint)expression.GetHandle(), expression.GetValue());
            }
        }

        public void Dispose()
        {
        }
    }
}
