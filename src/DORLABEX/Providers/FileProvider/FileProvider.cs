/*
 * Serves read, create, update, delete and exists requests against JSON files that hold a flat map
 * from string keys to values of type T. Each request method parses the request into a view and
 * resolves the file name through GetPath. It then passes the content through the overridable Read,
 * Create, Update, Save or Delete hooks, which derived providers replace to change merge or
 * creation rules. Save writes at most MAX_CAPACITY distinct entries, so every write path is capped
 * there. The non-generic FileProvider binds T to object and re-exposes all five requests.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

using static CU.Core.Branding;
using CU.ShMem;

using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.Attributes;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common;
using DORLABEX.Providers.Common.Comparers;
using DORLABEX.Providers.FileProvider.Services;

using Newtonsoft.Json;

namespace DORLABEX.Providers.FileProvider
{
    public class FileProvider<T> :
        Provider
    {
        #region _

        /// <summary>
        /// Upper bound on entries written by Save; derived providers also apply it in their Create
        /// and Update hooks.
        /// </summary>
        public const int MAX_CAPACITY = 1000;

        public FileProvider()
            : base(admin:true)
        {
            Initialize();
        }
                
        /// <summary>
        /// A relative name becomes "&lt;name&gt;.json" under Folder.Data, so "favs" maps to
        /// Folder.Data/favs.json. A rooted path is used as given, with no extension added.
        /// </summary>
        protected static string GetPath(string name)
        {
            if (!Path.IsPathRooted(name))
            {
                return Path.Combine(Folder.Data, $"{name}.json");
            }

            return name;
        }

        /// <summary>
        /// Returns an empty sequence both when the file is missing and when reading or parsing
        /// throws, and errors are only traced. Callers therefore see both cases the same way.
        /// </summary>
        protected virtual IEnumerable<KeyValuePair<string, T>> Read(string path, string startsWith)
        {
            if (File.Exists(path))
            {
                try
                {
                    var content = (File.ReadAllText(path) ?? string.Empty).Trim();

                    // An opening brace is added so content stored without its outer braces still
                    // parses as an object.
                    if (!content.StartsWith("{"))
                    {
                        content = $"{{{content}";
                    }

                    // A closing brace is appended when the text lacks one, or when it has exactly
                    // one more '{' than '}'. For example, "a": 1 becomes {"a": 1 in the step above
                    // and {"a": 1} here. Braces inside string values are counted too.
                    if (!content.EndsWith("}") || content.Count(it => it == '{') - content.Count(it => it == '}') == 1)
                    {
                        content = $"{content}}}";
                    }

                    var file = JsonConvert.DeserializeObject<Dictionary<string, T>>(content);

                    // The prefix match ignores case; a null or empty prefix returns every entry.
                    return string.IsNullOrEmpty(startsWith)
                                 ? file
                                 : file.Where(it => it.Key.StartsWith(startsWith, StringComparison.OrdinalIgnoreCase));
                }
                catch (Exception ex)
                {
                    Trace.TraceError($"[Error]: Unable to read file: {path}. Reason: {ex?.Message}.");
                }
            }

            return Enumerable.Empty<KeyValuePair<string, T>>();
        }

        /// <summary>
        /// Default merge: update entries come first, followed by the stored entries the comparer
        /// does not match to any update. Except also yields each stored entry at most once.
        /// </summary>
        protected virtual IEnumerable<KeyValuePair<string, T>> Update(IEnumerable<KeyValuePair<string, T>> file, IEnumerable<KeyValuePair<string, T>> updates)
        {
            return updates.Concat(file.Except(updates, StringKeyValuePairEqualityComparer<T>.Instance));
        }

        /// <summary>
        /// Default creation keeps items as given; DefaultsProvider overrides this to fill in
        /// values.
        /// </summary>
        protected virtual IEnumerable<KeyValuePair<string, T>> Create(IEnumerable<KeyValuePair<string, T>> items)
        {
            return items;
        }

        /// <summary>
        /// Returns false instead of throwing, tracing the reason. The parent folder is created
        /// first so that a fresh data folder works. File.CreateText replaces any existing file, so
        /// the saved content is the whole new file.
        /// </summary>
        protected virtual bool Save(string path, IEnumerable<KeyValuePair<string, T>> content)
        {
            try
            {
                var folder = Directory.GetParent(path);

                if (!folder.Exists)
                {
                    folder.Create();
                }

                using (var file = File.CreateText(path))
                {
                    // Lazy hook results are enumerated here, inside the try. Distinct keeps the
                    // first of any entries the comparer matches, so in the default merge an update
                    // entry precedes its stored counterpart. Take then caps the result before the
                    // dictionary is built.
                    new JsonSerializer() {Formatting = Formatting.Indented}.Serialize(file, content.Distinct(StringKeyValuePairEqualityComparer<T>.Instance).Take(MAX_CAPACITY).ToDictionary(it => it.Key, it => it.Value));
                }
                
                return true;
            }
            catch (Exception ex)
            {
                Trace.TraceError($"[Error]: Unable to save file: {path}. Reason: {ex?.Message}.");
                return false;
            }
        }
        
        /// <summary>
        /// Returns false both when the file is absent and when deletion fails.
        /// </summary>
        protected virtual bool Delete(string path)
        {
            if (File.Exists(path))
            {
                try
                {
                    File.Delete(path);
                    return true;
                }
                catch (Exception ex)
                {
                    Trace.TraceError($"[Error]: Unable to delete file: {path}. Reason: {ex?.Message}.");
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Stored entries come first, followed by the default entries the comparer does not match
        /// to any stored one. A negative count returns everything, while a count of 0 returns
        /// nothing.
        /// </summary>
        protected virtual IEnumerable<KeyValuePair<string, T>> Read(string path, string startsWith, IEnumerable<KeyValuePair<string, T>> defaults, int count)
        {
            var file = Read(path, startsWith);

            var merged = defaults != null ? file.Concat(defaults.Except(file, StringKeyValuePairEqualityComparer<T>.Instance)) : file;

            return count >= 0 ? merged.Take(count) : merged;
        }

        #endregion

        #region PS: c-tor

        #endregion

        #region ServiceRequests

        [ServiceMethod(AdmServiceId.ProviderFileReadFile)]
        public virtual ISMService ReadFile(NodeSvcLink svc)
        {
            var rq = new XLReadFileView(svc.RqData);

            // Defaults are built only when the request carries named defaults. A null value
            // becomes default(T), and every other value must already be boxed as T because it is
            // unboxed directly. The Select is lazy, so the values are read when the merged
            // sequence is enumerated.
            var defaults = rq.Default.Count > 0 && rq.Default.Names.GetStringArray() is string[] getDefaultNames ? getDefaultNames.Select(name =>
                                                                                                                                               {
                                                                                                                                                   var value = rq.Default.GetValue(name).GetObjValue();

                                                                                                                                                   return new KeyValuePair<string, T>(name, (T) (value ?? default(T)));
                                                                                                                                               }) : null;

            // Snapshot and plain reads get the same read delegate and path; only the service type
            // differs.
            if (rq.IsSnapshot.Value)
            {
                return new SnapshotReadFileSvc<T>(svc, path => Read(path, rq.StartsWith.Value, defaults, rq.Count.Value), GetPath(rq.Name.Value));
            }

            return new ReadFileSvc<T>(svc, path => Read(path, rq.StartsWith.Value, defaults, rq.Count.Value), GetPath(rq.Name.Value));
        }

        [ServiceMethod(AdmServiceId.ProviderFileCreateFile)]
        public virtual ISMService CreateFile(NodeSvcLink svc)
        {
            var rq = new XLCreateFileView(svc.RqData);

            var path = GetPath(rq.Name.Value);

            // When the content has no names, the file is written as an empty JSON object.
            var content = ((rq.Content.Names.GetStringArray() is string[] getContentNames) ? getContentNames.Select(name =>
                                                                                                                         {
                                                                                                                             var value = rq.Content.GetValue(name).GetObjValue();

                                                                                                                             return new KeyValuePair<string, T>(name, (T) (value ?? default(T)));
                                                                                                                         }) : Enumerable.Empty<KeyValuePair<string, T>>());

            var items = Create(content);

            return new CreateFileSvc(svc, Save(path, items));
        }

        [ServiceMethod(AdmServiceId.ProviderFileUpdateFile)]
        public virtual ISMService UpdateFile(NodeSvcLink svc)
        {
            var rq = new XLUpdateFileView(svc.RqData);

            var updates = ((rq.Content.Names.GetStringArray() is string[] getContentNames) ? getContentNames.Select(name =>
                                                                                                                         {
                                                                                                                             var value = rq.Content.GetValue(name).GetObjValue();

                                                                                                                             return new KeyValuePair<string, T>(name, (T) (value ?? default(T)));
                                                                                                                         }) : Enumerable.Empty<KeyValuePair<string, T>>());

            var path = GetPath(rq.Name.Value);

            // Read is not an iterator, so the whole stored file is loaded here, before Save
            // truncates it by opening it for writing.
            var file = Read(path, null);

            var items = Update(file, updates);

            return new UpdateFileSvc(svc, Save(path, items));
        }

        [ServiceMethod(AdmServiceId.ProviderFileDeleteFile)]
        public virtual ISMService DeleteFile(NodeSvcLink svc)
        {
            var rq = new XLDeleteFileView(svc.RqData);
            
            var path = GetPath(rq.Name.Value);

            // DeleteAll removes the file itself; otherwise only the named keys are dropped and the
            // remaining entries are rewritten.
            if (rq.DeleteAll.Value)
            {
                return new DeleteFileSvc(svc, Delete(path));
            }

            var file = Read(path, null);

            // This is a left outer join on lower-cased keys. A stored entry with no matching name
            // pairs with null and is kept, so deleting "FOO" also removes "foo". Null names are
            // filtered out first because ToLowerInvariant cannot be called on them.
            var content = from fileItem in file
                          join deleteItem in (rq.Delete.GetStringArray() ?? Enumerable.Empty<string>()).Where(it => it != null) on fileItem.Key.ToLowerInvariant() equals deleteItem.ToLowerInvariant() into allItems
                          from item in allItems.DefaultIfEmpty()
                          where item == null
                          select fileItem;

            return new UpdateFileSvc(svc, Save(path, content));
        }

        [ServiceMethod(AdmServiceId.ProviderFileExistsFile)]
        public virtual ISMService ExistsFile(NodeSvcLink svc)
        {
            var rq = new XLExistsFileView(svc.RqData);
            
            var path = GetPath(rq.Name.Value);
            
            // Only the resolved path's existence is checked; the content is not parsed.
            return new ExistsFileSvc(svc, File.Exists(path));
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Suppressing finalization on dispose stops the finalizer below from calling Dispose a
        /// second time.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            GC.SuppressFinalize(this);
        }

        ~FileProvider()
        {
            Dispose(false);
        }

        #endregion
    }

    /// <summary>
    /// Binds T to object, so values keep whatever types the JSON deserializer produces. Every
    /// request passes straight through to the generic base.
    /// </summary>
    public class FileProvider
        : FileProvider<object>
    {
        #region _



        #endregion

        #region PS: c-tor



        #endregion

        #region ServiceRequests

        [ServiceMethod(AdmServiceId.ProviderFileCreateFile)]
        public override ISMService CreateFile(NodeSvcLink svc)
        {
            return base.CreateFile(svc);
        }

        [ServiceMethod(AdmServiceId.ProviderFileReadFile)]
        public override ISMService ReadFile(NodeSvcLink svc)
        {
            return base.ReadFile(svc);
        }

        [ServiceMethod(AdmServiceId.ProviderFileUpdateFile)]
        public override ISMService UpdateFile(NodeSvcLink svc)
        {
            return base.UpdateFile(svc);
        }

        [ServiceMethod(AdmServiceId.ProviderFileDeleteFile)]
        public override ISMService DeleteFile(NodeSvcLink svc)
        {
            return base.DeleteFile(svc);
        }

        [ServiceMethod(AdmServiceId.ProviderFileExistsFile)]
        public override ISMService ExistsFile(NodeSvcLink svc)
        {
            return base.ExistsFile(svc);
        }

        #endregion
    }
}
