/*
 * Turns the flat list of quote fields in a response into a tree of categories.
 * ConstructRecordTreeValue indexes the fields by name, ignoring case, and reads the category
 * layout and English group captions from the Zephyr connector's init parameters. It then hands
 * both to BuildQ. BuildQ trims layout leaves that name no known field, gathers fields that the
 * layout never mentions into an extra category, and yields one record per top-level layout entry.
 * It recurses through GetFields and GetSubcategories to do so. CreateFieldFrom either copies a
 * known field's metadata or builds a placeholder from a bare name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Common.DLValues;
using CommonUtility;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Common;
using DORLABEX.ConnectionManager.Factory;
using DORLABEX.ConnectionManager.Factory.Zephyr;
using DORLABEX.Core;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.ELJProvider.Services
{
    static internal class QuoteFieldTreeCommonSvc  
    {
        public static IFlatObject ConstructRecordTreeValue(IResponse quoteFields)
        {
            TFlatListView<TField, TFieldView> records = new TFlatListView<TField, TFieldView>(quoteFields.Value.GetHandle(false));

            // With no fields there is nothing to sort into categories, so an empty tree is
            // returned before the connector or its parameters are touched.
            if (records.Count == 0)
            {
                return SMValueFactory.Instance.ConstructRecordSet<TQuoteFieldTree_BAK, TQuoteFieldTreeView_BAK>(Enumerable.Empty<TQuoteFieldTree_BAK>());
            }

            // If the connector or its parameters are missing, the null-conditional operators leave
            // qr and ql null.
            IZephyrConnector zephyr = DORLABEX.ConnectionManager.Factory.ConnectionManager.Instance.Get<IZephyrConnector>();
            var qr = zephyr?.InitParameters?.GetSubProperties("activefields", false);
            var ql = zephyr?.InitParameters?.GetSubProperties("lang.en.activefields", true);
            // In the tree, keys under activefields map to nested dictionaries (categories) or to
            // strings (field names), which is the shape that the walkers below test for.
            Dictionary<string, object> tree = qr.GetPropertyAsTree("");
            // The comparer ignores case, so a layout name finds its record whatever its casing.
            // When two records share a name, the last one wins.
            System.Collections.Generic.Dictionary<string, TFieldView> allFields = new Dictionary<string, TFieldView>(System.StringComparer.OrdinalIgnoreCase);
            foreach (TFieldView fieldView in records.AsEnumerable())
            {
                allFields[fieldView.Name.Value] = fieldView;
            }

            // names is the same dictionary as ql, so this caption is written into ql. The key must
            // equal the undefcat argument below, so that the leftover category gets
            // "Uncategorized" and not its raw key.
            var names = ql;
            names["activefields.groups.undef"] = "Uncategorized";
            
            return SMValueFactory.Instance.ConstructRecordSet<TQuoteFieldTree_BAK, TQuoteFieldTreeView_BAK>(BuildQ(tree, allFields, "activefields.groups.undef", names));
        }


        /// <summary>
        /// This is a lazy iterator: the trimming, and adding the leftover category to tree, happen
        /// only when the result is enumerated.
        /// </summary>
        private static IEnumerable<TQuoteFieldTree_BAK> BuildQ(Dictionary<string, object> tree, Dictionary<string, TFieldView> fields, String undefcat, Dictionary<string, string> groupNames)
        {
            Dictionary<string, TFieldView> definedFields = new Dictionary<string, TFieldView>();
            // The argument order matters here. Inside RemoveUndefinedFields, fields is the lookup
            // (definedFields there), and this method's definedFields collects the matches
            // (checkedFields there).
            RemoveUndefinedFields(tree, fields, definedFields);

            // The copy keeps fields' case-insensitive comparer, so a layout name that differs only
            // in case still removes its record from the leftovers.
            Dictionary<string, TFieldView> undefinedFields = new Dictionary<string, TFieldView>(fields, fields.Comparer);
            foreach (string field in definedFields.Keys)
            {
                undefinedFields.Remove(field);
            }

            // Leftovers form one flat category whose entries map each name to itself, the same
            // shape the layout leaves have. For example, records A, B and C with a layout naming
            // only A give a category holding B and C. If the layout already has a key equal to
            // undefcat, Add throws ArgumentException.
            if (undefinedFields.Count > 0)
            {
                var rest = new Dictionary<string, object>();
                foreach (string key in undefinedFields.Keys)
                    rest.Add(key, key);

                tree.Add(undefcat, rest);
            }

            // Each top-level entry becomes one record. A top-level string leaf becomes a category
            // captioned by its key, whose single field is that name.
            foreach (KeyValuePair<string, object> child in tree)
            {
                // The group caption is used when one exists; otherwise the raw layout key becomes
                // the caption.
                string categoryName = groupNames.ContainsKey(child.Key) ? groupNames[child.Key] : child.Key;

                TQuoteFieldTree_BAK treeItem = SMValueFactory.Instance.ConstructRecord<TQuoteFieldTree_BAK>();

                treeItem.Category.Set(categoryName);
                
                // Only the direct leaves become fields here, while nested dictionaries become
                // subcategories below.
                foreach (TField field in GetFields(child, fields))
                {
                    treeItem.Fields.Append(field);
                }

                foreach (TQuoteFieldTree_BAK subcat in GetSubcategories(child, groupNames, fields))
                {
                    treeItem.Subcategories.Append(subcat);
                }

                yield return treeItem;
            }
        }

        /// <summary>
        /// Walks the layout depth-first. Every leaf whose name exists in definedFields is recorded
        /// once in checkedFields, and the ContainsKey guard keeps Add from throwing when a name
        /// appears in several categories.
        /// </summary>
        private static void RemoveUndefinedFields(Dictionary<string, object> node, Dictionary<string, TFieldView> definedFields, Dictionary<string, TFieldView> checkedFields)
        {
            List<string> removeFields = new List<string>();
            foreach (var child in node.Values)
            {
                if (child is Dictionary<string, object>)
                {
                    RemoveUndefinedFields(child as Dictionary<string, object>, definedFields, checkedFields);
                }
                else if (child is string)
                {
                    if (definedFields.ContainsKey(child as string))
                    {
                        if (!checkedFields.ContainsKey(child as string))
                        {
                            checkedFields.Add(child as string, definedFields[child as string]);
                        }
                    }
                    else
                    {
                        removeFields.Add(child as string);
                    }
                }
            }
            // Removal waits until after the loop, because changing a Dictionary while enumerating
            // its Values throws InvalidOperationException. Each collected leaf value is passed to
            // node.Remove as a key.
            if (removeFields.Count > 0)
            {
                foreach (string field in removeFields)
                {
                    node.Remove(field);
                }  
            }                
        }

        /// <summary>
        /// Yields only a category's own field leaves. A null value gives nothing, and a scalar (a
        /// string or anything not enumerable) gives one field. A string-to-object map gives one
        /// field per non-null, non-collection child and skips nested categories. A string-to-string
        /// map gives one field per non-null value. The object map is tested first, so a
        /// Dictionary&lt;string, object&gt; never reaches the string-map branch.
        /// </summary>
        private static IEnumerable<TField> GetFields(KeyValuePair<string, object> node, Dictionary<string, TFieldView> fields)
        {
            object value = node.Value;
            if (value == null)
            {
                yield break;
            }

            if (value is string || !(value is System.Collections.IEnumerable))
            {
                // A non-string scalar becomes a field named by its ToString text.
                yield return CreateFieldFrom(value.ToString(), fields);
            }
            else if (value is IEnumerable<KeyValuePair<string, object>>)
            {
                foreach (KeyValuePair<string, object> item in (IEnumerable<KeyValuePair<string, object>>)value)
                {
                    object childValue = item.Value;
                    if (childValue == null)
                    {
                        continue;
                    }
                    if (childValue is string || !(childValue is System.Collections.IEnumerable))
                    {
                        yield return CreateFieldFrom(childValue.ToString(), fields);
                    }
                    
                }
            }
            else if (value is IEnumerable<KeyValuePair<string, string>>)
            {
                foreach (KeyValuePair<string, string> item in (IEnumerable<KeyValuePair<string, string>>)value)
                {
                    if (item.Value == null)
                    {
                        continue;
                    }
                    yield return CreateFieldFrom(item.Value.ToString(), fields);
                }
            }
        }

        /// <summary>
        /// Repeats BuildQ's per-entry step one level down. Each child holding a non-string
        /// collection becomes a record with its caption, direct fields and own subcategories, and
        /// the recursion has no depth limit. A collection that is not a key/value map gives a
        /// category with no fields or subcategories.
        /// </summary>
        private static IEnumerable<TQuoteFieldTree_BAK> GetSubcategories(KeyValuePair<string, object> node, Dictionary<string, string> groupNames, Dictionary<string, TFieldView> fields)
        {
            object value = node.Value;
            if (value == null)
            {
                yield break;
            }

            if (value is string)
            {
                yield break;
            }
            if (value is IEnumerable<KeyValuePair<string, object>>)
            {
                foreach (KeyValuePair<string, object> child in (IEnumerable<KeyValuePair<string, object>>)value)
                {
                    object childValue = child.Value;
                    if (childValue == null)
                    {
                        continue;
                    }
                    if (childValue is string)
                    {
                        continue;
                    }
                    if (childValue is System.Collections.IEnumerable)
                    {
                        string categoryName = groupNames.ContainsKey(child.Key) ? groupNames[child.Key] : child.Key;

                        TQuoteFieldTree_BAK treeItem = SMValueFactory.Instance.ConstructRecord<TQuoteFieldTree_BAK>();
                        
                        treeItem.Category.Set(categoryName);

                        foreach (TField field in GetFields(child, fields))
                        {
                            treeItem.Fields.Append(field);
                        }
                        foreach (TQuoteFieldTree_BAK subcat in GetSubcategories(child, groupNames, fields))
                        {
                            treeItem.Subcategories.Append(subcat);
                        }
                        yield return treeItem;
                    }
                }
            }
        }

        /// <summary>
        /// The lookup uses the comparer of fields, which ignores case for the dictionary built in
        /// ConstructRecordTreeValue. A name with no record gets a placeholder instead of being
        /// dropped.
        /// </summary>
        private static TField CreateFieldFrom(string name, Dictionary<string, TFieldView> fields)
        {
            if (fields.TryGetValue(name, out TFieldView tfield))
            {
                return CreateFieldFrom(tfield);
            }
            
            return CreateFieldFrom(name);
        }

        /// <summary>
        /// Copies each attribute of the response's view into a new TField, so the tree entry
        /// carries the same names, captions, type, flags, hash code and ID.
        /// </summary>
        private static TField CreateFieldFrom(TFieldView fieldView)
        {
            TField field = SMValueFactory.Instance.ConstructRecord<TField>();
            field.Name.Set(fieldView.Name.Value);
            field.AbbreviatedName.Set(fieldView.AbbreviatedName.Value);
            field.UpperName.Set(fieldView.UpperName.Value);
            field.Caption.Set(fieldView.Caption.Value);
            field.AbbreviatedCaption.Set(fieldView.AbbreviatedCaption.Value);
            field.RtdName.Set(fieldView.RtdName.Value);
            field.UpperRtdName.Set(fieldView.UpperRtdName.Value);
            field.Description.Set(fieldView.Description.Value);
            field.FieldType.Set(fieldView.FieldType.Value);
            field.IsPresentable.Set(fieldView.IsPresentable.Value);
            field.IsForexConvertible.Set(fieldView.IsForexConvertible.Value);
            field.IsUnitConvertible.Set(fieldView.IsUnitConvertible.Value);
            field.HashCode.Set(fieldView.HashCode.Value);
            field.ID.Set(fieldView.ID.Value);
            return field;
        }

        /// <summary>
        /// Placeholder for a name with no record: every name and caption attribute is the bare
        /// name, and the upper-case forms use ToUpperInvariant. FieldType, the flags, HashCode and
        /// ID keep the values ConstructRecord gives them.
        /// </summary>
        private static TField CreateFieldFrom(string name)
        {
            TField field = SMValueFactory.Instance.ConstructRecord<TField>();
            field.Name.Set(name);
            field.AbbreviatedName.Set(name);
            field.UpperName.Set(name?.ToUpperInvariant());
            field.Caption.Set(name);
            field.AbbreviatedCaption.Set(name);
            field.RtdName.Set(name);
            field.UpperRtdName.Set(name?.ToUpperInvariant());
            field.Description.Set(name);
            
            return field;
        }
    }
}
