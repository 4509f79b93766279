/*
 * Keeps a process-wide registry of taxonomies keyed by root path and loads a node's children over
 * HTTP. Initialize reads the URL template and extra request headers from properties and creates a
 * pool that runs at most ten requests at once. Initialize must run before loads, otherwise each
 * load fails immediately through OnError. LoadTaxonomyItem queues a request whose worker thread
 * fetches and parses JSON, retries transport errors and then posts the outcome through
 * MessageQueuePoster. Tree changes and callbacks therefore run from the message queue, not on the
 * worker thread.
 */
using CommonUtility;
using RenviRio;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace DalleZo.Avalanche.SymbolSearch
{
    public class TaxonomyManager
    {
        private static RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(TaxonomyManager));
        
        private static TaxonomyManager ourInstance;
        /// <summary>
        /// The single instance is created lazily on first access.
        /// </summary>
        public static TaxonomyManager Instance
        {
            get
            {
                if (ourInstance == null)
                {
                    ourInstance = new TaxonomyManager();
                }
                return ourInstance;
            }
        }

        private String myTaxonomyUrl = null;
        private TaxonomyThreadPool myRequestPool = null;

        private Dictionary<String, String> myTaxonomyRequestHeaders = new Dictionary<String, String>();
        private Dictionary<String, Taxonomy> myTaxonomies = new Dictionary<String, Taxonomy>();

        private bool myIsInitialized = false;
        public bool IsInitialized{get{return myIsInitialized;}}

        private TaxonomyManager()
        {
        }

        public void Initialize(Dictionary<String, String> initProps)
        {
            // The "{path}" placeholder in this template is replaced by the item ID on each
            // request; without a URL no pool exists and every load reports an error.
            myTaxonomyUrl = initProps.SafeGetString("taxonomy.url", null);
            if (!String.IsNullOrEmpty(myTaxonomyUrl))
            {
                myRequestPool = new TaxonomyThreadPool(10, myTaxonomyUrl);
            }
            
            // Headers are read as numbered key/value pairs from item0 to count-1; blank keys are
            // skipped, a missing value becomes an empty string, and a repeated key overwrites the
            // earlier value.
            int count = initProps.SafeGetInt("taxonomy.requestheaders.count", 0);
            for (int i = 0; i < count; i++)
            {
                String key = initProps.SafeGetString("taxonomy.requestheaders.item" + i + ".key", null);
                String val = initProps.SafeGetString("taxonomy.requestheaders.item" + i + ".value", "");

                if (!String.IsNullOrEmpty(key))
                {
                    myTaxonomyRequestHeaders[key] = val;
                }
            }
            myIsInitialized = true;
        }

        /// <summary>
        /// Returns the taxonomy registered for the longest '/'-separated prefix of the path: with
        /// "/x" registered, "/x/y/z" tries "/x/y/z", then "/x/y", then "/x"; a path without '/'
        /// matches only exactly.
        /// </summary>
        public Taxonomy GetTaxonomy(String path)
        {
            String loopPath = path;
            if (myTaxonomies.ContainsKey(loopPath))
            {
                return myTaxonomies[loopPath];
            }

            while (loopPath.LastIndexOf('/') > 0)
            {
                loopPath = loopPath.Substring(0, loopPath.LastIndexOf('/'));
                if (myTaxonomies.ContainsKey(loopPath))
                {
                    return myTaxonomies[loopPath];
                }
            }

            if (myTaxonomies.ContainsKey(loopPath))
            {
                return myTaxonomies[loopPath];
            }

            return null;
        }

        public Taxonomy CreateTaxonomy(String path, String name)
        {
            Taxonomy taxonomy = new Taxonomy(path, name);
            // Dictionary.Add throws on a duplicate path, so each root path can be created once.
            myTaxonomies.Add(path, taxonomy);
            return taxonomy;
        }

        public void LoadTaxonomyItem(Taxonomy taxonomy, TaxonomyItem taxonomyItem, TaxonomyDownloadCallback callback)
        {
            // The item ID is both the URL path and the key used later to find the node again in
            // the tree and in the pool's queue.
            String path = taxonomyItem.ID;
            if (myRequestPool != null)
            {
                logger.info("Sending  taxonomy request for path \"" + path + "\"...");

                // Build the request headers
                List<String> requestHeaders = new List<String>();
                // Headers are formatted as "Name:Value" for WebHeaderCollection.Add and built here
                // on the calling thread, so the worker uses this snapshot.
                foreach(KeyValuePair<String, String> pair in myTaxonomyRequestHeaders)
                {
                    requestHeaders.Add(pair.Key + ":" + pair.Value);
                }

                // The path is the work item ID, so RemoveQueuedItemsByID with the same path can
                // drop a request still waiting.
                myRequestPool.QueueUserWorkItem(path, (object o) =>
                {
                    int attempt = 0;
                    while (true)
                    {
                        String data = null;

                        try
                        {
                            HttpWebRequest webReq = WebRequest.Create(myTaxonomyUrl.Replace("{path}", path)) as HttpWebRequest;
                            foreach (String header in requestHeaders)
                            {
                                webReq.Headers.Add(header);
                            }

                            HttpWebResponse webRes = webReq.GetResponse() as HttpWebResponse;

                            Stream respStream = webRes.GetResponseStream();
                            Encoding respEncoding = Encoding.GetEncoding("utf-8");
                            data = new StreamReader(respStream, respEncoding).ReadToEnd();
                            respStream.Close();

                            Dictionary<string, object> result = null;
                            try
                            {
                                // A reply that is not valid JSON is reported with code -1001 and
                                // not retried.
                                result = fastJSON.JSON.Instance.Parse(data) as Dictionary<string, object>;
                            }
                            catch
                            {
                                // Errors and OnData are both posted through the message queue.
                                MessageQueuePoster.Post(() =>
                                {
                                    callback.OnError(taxonomy, path, -1001, "Error parsing json response");
                                });
                                break;
                            }

                            // An error object from the server is forwarded with its own code and
                            // message and not retried.
                            if (result.ContainsKey("error"))
                            {
                                Dictionary<string, object> error = result["error"] as Dictionary<string, object>;
                                int errcode = int.Parse(error["code"].ToString());
                                String errmsg = error["message"].ToString();
                                MessageQueuePoster.Post(() =>
                                {
                                    callback.OnError(taxonomy, path, errcode, errmsg);
                                });
                                break;
                            }

                            List<TaxonomyItem> newChildren = new List<TaxonomyItem>();
                            System.Collections.ArrayList children = result.ContainsKey("children") ? result["children"] as System.Collections.ArrayList : null;
                            if (children != null)
                            {
                                for (int i = 0; i < children.Count; i++)
                                {
                                    Dictionary<string, object> childJson = children[i] as Dictionary<string, object>;
                                    if (childJson != null)
                                    {
                                        // Children lacking an id or name are skipped, but
                                        // hasChildren is required as a boolean: if it is missing
                                        // or of another type, the exception fails the whole load
                                        // through the catch below.
                                        String id = childJson["id"] as String;
                                        String name = childJson["name"] as String;
                                        bool hasChildren = (bool)childJson["hasChildren"];
                                        if (!String.IsNullOrEmpty(id) && !String.IsNullOrEmpty(name))
                                        {
                                            newChildren.Add(new TaxonomyItem(id, name, hasChildren));
                                        }
                                    }
                                }
                            }
                            // The node is looked up again by path inside the posted action, and
                            // the new children are appended to any existing ones; if the node is
                            // not found, no callback is made.
                            MessageQueuePoster.Post(() =>
                            {
                                TaxonomyItem parent = taxonomy.GetItem(path);
                                if (parent != null)
                                {
                                    foreach (TaxonomyItem child in newChildren)
                                    {
                                        parent.AddChild(child);
                                    }
                                    parent.SetChildrenDownloaded();
                                    callback.OnData(taxonomy, path, parent);
                                }
                            });
                        }
                        catch (Exception e)
                        {
                            // Only WebException and TimeoutException are retried, immediately and
                            // for at most three attempts; other exceptions, and the third failure,
                            // are reported with code -1000.
                            if (e is WebException || e is TimeoutException)
                            {
                                if (++attempt < 3)
                                {
                                    logger.trace("Exception while processing request, retrying [" + e.Message + "]");
                                    continue;
                                }
                            }

                            MessageQueuePoster.Post(() =>
                            {
                                callback.OnError(taxonomy, path, -1000, e.Message);
                            });
                        }
                        // Ends the loop after success or a reported error; only the continue above
                        // repeats an attempt.
                        break;
                    }
                });
            }
            else
            {
                // Without a pool the error is raised synchronously on the caller's thread, not
                // posted through the message queue.
                callback.OnError(taxonomy, path, -1001, "Taxonomy URL is not defined!");
            }
        }
    }
}
