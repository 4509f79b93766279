/*
 * Client for a JSON-over-HTTPS data service. It keeps one default-argument list per call (query,
 * datasets, set_default). Each call copies its list into a dictionary, overlays the caller's
 * values and fixed protocol flags, and `_doit` POSTs the result with a client certificate.
 * Depending on those flags, `_doit` returns a deferred generator, one stats result, or parsed
 * JSON. User and token live only as entries in these shared lists, written by `set_default` from
 * `SetAuth` or the `auth` setter, so every change affects all later calls. `ping` and
 * `CheckVersion` are separate connectivity checks that report failure as text instead of throwing.
 */
#region Using Directives

using Apache.Arrow;
using Apache.Arrow.Flatbuf;
using Apache.Arrow.Ipc;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
#endregion

namespace GarnoZoOldish
{

/******************************************************************************
* Consumer API using REST service and JSON Protocol 
******************************************************************************/
    public class Liberator
    {
        /// <summary>
        /// Base64 of PKCS12 certificate data. `_doit` uses it first whenever it is non-empty; only
        /// when it is null or empty does `pfxFile` get consulted.
        /// </summary>
        public string pfx;
        /// <summary>
        /// Relative path, so it resolves against the working directory. It is loaded with an empty
        /// password, and only when `pfx` is empty.
        /// </summary>
        public string pfxFile = "liberator.pfx";        // (string) file containing TLS cert
        public string url = "https://api.cloudquant.ai"; // (string) web service URI
        /// <summary>
        /// The field initializer does not run the `auth` setter, so this file is read only when
        /// `auth` is assigned.
        /// </summary>
        private string _auth = "liberator.json";        // (string) file containing user / token
        /// <summary>
        /// Requests take user and token from the default lists, not from these two fields.
        /// </summary>
        private string username;
        private string token;

        /// <summary>
        /// Describes one argument: its name, the default copied by `_dictify`, and description
        /// text. `set_default` can overwrite the default in place.
        /// </summary>
        private class ArgInfo {
            public string name;
            public object _default;
            public string desc1;
            public List<string> descN;
            public ArgInfo(string _nameIn, object _default, string _desc1, List<string> _descN) {
                this.name = _nameIn;
                this._default = _default;
                this.desc1 = _desc1;
                this.descN = _descN;
            }    
        }
        /// <summary>
        /// Baseline arguments for `query`. Every key here ends up in the posted JSON except
        /// `warning_stream` and `abort`, which `_doit` strips, and `debug_stream`, which it
        /// replaces with a bool.
        /// </summary>
        private List<ArgInfo> _query_defaults = new List<ArgInfo>{
            new ArgInfo("name", null, "Dataset name", new List<string>()),
            new ArgInfo("symbols", null, "Limit data to given symbols or list of symbols", new List<string>()), 
            new ArgInfo("as_of", null, "End of time range", new List<string>{"YYYY-MM-DD [HH:MM:SS]", "or microseconds UTC since epoch", "or None means now"}), 
            new ArgInfo("back_to", null, "Beginning of time range", new List<string>{"None means last row only per symbol"}), 
            new ArgInfo("fields", null, "an optional filter of field names", new List<string>{"(note: cannot remove mandatory fields)"}), 
            new ArgInfo("stats", null, "set to 'total' to get count per symbol", new List<string>()),
            new ArgInfo("crux_key", null, "if querying for a Crux data set", new List<string>()),
            new ArgInfo("user", null, "an authorized user", new List<string>()),
            new ArgInfo("token", null, "Must match user", new List<string>()),
            new ArgInfo("debug_stream", null, "send log info to this stream", new List<string>()),
            new ArgInfo("warning_stream", System.Console.Error, "send warning info to this stream", new List<string>()),
            new ArgInfo("compress", true, "compress data during transfer", new List<string>()), 
            new ArgInfo("record_limit", null, "Limit number of records", new List<string>()),
            new ArgInfo("abort", null, "Delegate function for aborting query", new List<string>())
        };
        
        /// <summary>
        /// Baseline arguments for `datasets`. Unlike `query`, nothing checks that user and token
        /// are present before sending.
        /// </summary>
        private List<ArgInfo> _datasets_defaults = new List<ArgInfo>{
            new ArgInfo("details", false, "Include details about each dataset", new List<string>()),
            new ArgInfo("schema", false, "Include schema of each dataset", new List<string>()),
            new ArgInfo("user", null, "an authorized user", new List<string>()),
            new ArgInfo("token", null, "Must match user", new List<string>()),
            new ArgInfo("entitled", false, "Only show entitled datasets", new List<string>())
        };

        /// <summary>
        /// The `descN` default is a single list instance shared by every call that doesn't override
        /// it.
        /// </summary>
        private List<ArgInfo> _set_default_defaults = new List<ArgInfo>{
            new ArgInfo("function", null, "Name of the function", new List<string>()),
            new ArgInfo("arg", null, "Name of the argument", new List<string>()),
            new ArgInfo("value", null, "New default value of the argument", new List<string>()),
            new ArgInfo("desc1", "", "Description of field, if new", new List<string>()),
            new ArgInfo("descN", new List<string>(), "an optional filter of field names", new List<string>())
        };
        
        /// <summary>
        /// An empty or null `url` keeps the field's initial value. `SetAuth` runs immediately, so a
        /// null username or token here makes `query` throw until credentials are supplied another
        /// way.
        /// </summary>
        public Liberator(string url, string pfx, string username, string token) {
            if (!string.IsNullOrEmpty(url)) this.url = url;
            this.pfx = pfx;
            SetAuth(username, token);
        }

        /// <summary>
        /// Free the object completely
        /// </summary>
        public void Dispose() {}
    
/******************************************************************************
* API help
******************************************************************************/
        /// <summary>
        /// Print usage help for the API
        /// </summary>
        public void Help()
        {
            System.Console.WriteLine("liberator\n");
            // Fixed text: it is not built from the default lists, so values changed through
            // `set_default` are not reflected here.
            System.Console.WriteLine("public dynamic query(Dictionary<string, dynamic> dict)\n     Stream data as generator of pyarrow RecordBatch\n\n     name --Dataset name(default None)\n     symbols-- Limit data to given symbols or list of symbols(default None)\n     as_of-- End of time range(default None)\n         YYYY - MM - DD[HH: MM:SS]\n         or microseconds UTC since epoch\n         or None means now\n     back_to --Beginning of time range(default None)\n         None means last row only per symbol\n     fields --an optional filter of field names(default None)\n         (note: cannot remove mandatory fields)\n     stats-- set to 'total' to get count per symbol(default None)\n     crux_key-- if querying for a Crux data set(default None)\n     user-- an authorized user(default None)\n     token-- an authorized user(default None)\n     debug_stream-- send log info to this ostream ptr(default None)\n         e.g.std::cerr\n     warning_stream-- send warning info to this ostream ptr(default std::cerr)\n         e.g.std::cerr\n     record_limit-- Limit number of records(default None)\n     compress-- compress data during transfer(default true)... -- as instructed by your support representative\n\n" );
            System.Console.WriteLine("public dynamic datasets(Dictionary<string, dynamic> dict = null)\n     Get list of datasets\n\n     details-- Include details about each dataset(default false)\n     schema-- Include schema of each dataset(default false)\n     ... -- as instructed by your support representative\n\n");
            System.Console.WriteLine("public void set_default(Dictionary<string, dynamic> dict)\n     Override a function default\n\n     function-- Name of the function(default None)\n     arg-- Name of the argument(default None)\n     value-- New default value of the argument(default None)\n     desc1-- Description of field, iff new(default)\n     descN-- list other desc lines, if any(default[])\n     ... -- as instructed by your support representative\n\n");
            System.Console.WriteLine($"DATA\n     public string url  --configured service URL\n     public string pfx  --client TLS cert file\n     public string auth --get / set user / token JSON file\n\n");
        }

/******************************************************************************
* Fetch data from the liberator service using a particular dataset 
* 
* // url is a string that must assign to API protocol url entry point
* // pfx is the pathname, as a string, of a file containing PKCS12 (pfx) 
* // data, which must be used as the client TLS certificate.
* 
******************************************************************************/
        public dynamic query(Dictionary<string, dynamic> dict)
        {
            // Overrides replace whole entries, and keys absent from the defaults are added and
            // forwarded to the server as-is. A null `dict` throws inside `_update`.
            var args = _dictify(this._query_defaults);
            _update(ref args, dict);
            // Checked after the merge, so either a stored default or a caller-supplied value
            // satisfies it.
            if (args["user"] == null) throw new Exception("User not provided.  Please set your working directory to the location of liberator.json, or set liberator.auth=\"\\path\\to\\liberator.json\". You can also supply the user arg to liberaor.query");
            if (args["token"] == null) throw new Exception("Token not provided.  Please set your working directory to the location of liberator.json, or set liberator.auth=\"\\path\\to\\liberator.json\". You can also supply the token arg to liberaor.query");

            // Applied last so callers cannot override these. `json_xfer` is true only when `stats`
            // is a string: `stats="total"` gives true, the default null gives false.
            _update(ref args,
                new Dictionary<string, dynamic>() {
                {"system", "API"},
                {"json_xfer", args["stats"] is string}
                });
            // Uses the instance `url` field; the `url` parameters of `ping` and `CheckVersion` are
            // unrelated.
            return _doit((url + "/liberator/query"), args);
        }

/******************************************************************************
* Fetch the list of datasets from the liberator service existing at the given url
* 
* // url is a string that must assign to API protocol url entry point
* // pfx is the pathname, as a string, of a file containing PKCS12 (pfx) 
* // data, which must be used as the client TLS certificate.
* 
******************************************************************************/
        /// <summary>
        /// Query the list of datasets
        /// </summary>
        public dynamic datasets(Dictionary<string, dynamic> dict = null) {

            // apply the default values and updates to the default list in a dictionary
            if (dict == null) {dict = new Dictionary<string, dynamic>();}
            // A null `dict` was replaced above, so `_update` always gets a dictionary here.
            var args = _dictify(this._datasets_defaults);
            _update(ref args, dict);

            // No `json_xfer` or `stats` key is added, so `_doit` skips both generator branches and
            // parses the whole body as JSON.
            _update(ref args,
                new Dictionary<string, dynamic>() {
                {"system", "API"},
                });
            return _doit((url + "/liberator/datasets"), args);
        }

/******************************************************************************
* Update a default parameter value for a API function
******************************************************************************/
        /// <summary>
        /// Update a named function's default argument
        /// </summary>
        public void set_default(Dictionary<string, dynamic> dict)
        {
            // `desc1` and `descN` are merged but not read below; an appended entry always gets an
            // empty `desc1` and a null `descN`.
            var args = _dictify(_set_default_defaults);
            _update(ref args, dict);

            // extract key variables
            dynamic function = args["function"];
            dynamic arg = args["arg"];
            dynamic new_default = args["value"];

            // select a function by name
            List<ArgInfo> found = null;     
            // Any other function name leaves `found` null, and the call then changes nothing,
            // without an error.
            if (function == "datasets") {
                found = _datasets_defaults;
            } else if (function == "query") {
                found = _query_defaults;
            } else if (function == "set_default") {
                found = _set_default_defaults;
            }
        
            // replace default value
            if (found != null) {
                var any = false;
                // Every entry with a matching name is replaced, not only the first; `_dictify`
                // would keep the last of any duplicates.
                for (var ii = 0; ii < found.Count; ii++) {
                    if (found[ii].name == arg) {
                        found[ii]._default = new_default;
                        any = true;
                    }
                }
                // An unknown argument name is appended, so from then on `_dictify` includes it and
                // every request of that function sends it.
                if (!any) found.Add(new ArgInfo(arg, new_default, "", null));
            }
        }

/******************************************************************************
* ping URL. Returns network status
******************************************************************************/
        public string ping(string url, int Timeout = 1)
        {
            string Status = null;
            Socket socket = null;
            var hostname = "";
            var port = -1;

            try
            {
                // The check is only an IPv4 TCP connect; no data is sent, so "Success" means the
                // port accepted a connection.
                using (socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    // Parsing sits inside the try, so a malformed URL becomes a failure string.
                    // The port comes from the scheme when none is given, e.g. 443 for https.
                    Uri Url = new Uri(url);
                    hostname = Url.Host;
                    port = Url.Port;
                    // 100 ms per unit: the default `Timeout` of 1 gives 100 ms. This sets only the
                    // receive timeout; `Connect` is called without one.
                    socket.ReceiveTimeout = Timeout * 100;
                    socket.Connect(hostname, port);
                    Status = "Success";
                }
            }
            catch (Exception e)
            {
                Status = " Ping Fail, " + e.Message;
            }
            finally
            {
                // `socket` is non-null once the constructor has succeeded, even though `using` has
                // already disposed it by this point.
                if (socket != null)
                {
                    socket.Close();
                }
            }

            // A success looks like "Host: h, Port: 443, Success". A parse failure gives an empty
            // host and port -1, plus a double space, because the failure text starts with a space.
            return "Host: " + hostname + ", Port: " + port + ", " + Status;
        }

        /// <summary>
        /// `WebClient` exposes no timeout, so this subclass sets a 4-second one on each request it
        /// creates.
        /// </summary>
        class CheckVersionClient : WebClient
        {
            protected override WebRequest GetWebRequest(Uri uri)
            {
                WebRequest w = base.GetWebRequest(uri);
                w.Timeout = 4 * 1000;
                return w;
            }
        }

        public string CheckVersion(string url)
        {
            string sResult = null;
            try
            {
                var Client = new CheckVersionClient();
                // Only the first line of the versions response is returned; any further lines are
                // ignored.
                using (var sr = new StreamReader(Client.OpenRead(url + "/public/versions")))
                {
                    sResult = sr.ReadLine();
                }
            }
            catch (Exception e)
            {
                // Failures are reported in the returned string, so callers must check for the
                // "Error:" prefix rather than catch an exception.
                sResult = "Error: Failed to retrieve version number, " + e.Message;
            }

            return sResult;
        }

        /// <summary>
        /// Convert list of arg descriptions to a dictionary of defaults dicts[arg] -> dtype
        /// </summary>
        private Dictionary<string, dynamic> _dictify(List<ArgInfo> args)
        {
            // Names are keys, so if a list ever held duplicate names the later entry's default
            // would win.
            var dict = new Dictionary<string, dynamic>();
            foreach(var arg in args) {
                dict[arg.name] = arg._default;
                
            }
            return dict;
        }

        /// <summary>
        /// Dystructive update of dest by src dictionaries
        /// </summary>
        private void _update(ref Dictionary<string, dynamic> dest, Dictionary<string, dynamic> src)
        {
            // Remove-then-Add makes `src` overwrite existing keys instead of throwing on
            // duplicates. A null `src` throws.
            foreach (var item in src) {
                dest.Remove(item.Key);
                dest.Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Marshal a query to the service and return results as a dataframe
        /// </summary>
        private dynamic _doit(string url, Dictionary<string, dynamic> dict)
        {
            string STR_DATA = null;
            Func<bool> abortFunc = null;
            
            // collect parameters, but don't forward non-pass-able parameters:
            var params_ = new Dictionary<string, dynamic>(dict);
            params_.Remove("warning_stream");
            if (dict.ContainsKey("debug_stream")) {
                // A `TextWriter` cannot be sent, so the server only learns whether a debug stream
                // was supplied: true or false.
                params_["debug_stream"] = !(params_["debug_stream"] == null);
            }
            if (dict.ContainsKey("abort")) {
                // The value is converted to `Func<bool>` at runtime; null is allowed, and it is
                // handed to `Generator` rather than sent.
                abortFunc = params_["abort"];
                params_.Remove("abort");
            }
            STR_DATA = fastJSON.JSON.Instance.ToJSON(params_);

            // The logged copy masks `token` and `crux_key` with "***" when they are non-null; the
            // request itself still carries the real values.
            if (dict.ContainsKey("debug_stream") && dict["debug_stream"] is TextWriter) {
                var logged = new Dictionary<string, dynamic>(params_);
                foreach (var secret in new[] { "token", "crux_key" })
                    if (logged.ContainsKey(secret) && logged[secret] != null) logged[secret] = "***";
                dict["debug_stream"].WriteLine(fastJSON.JSON.Instance.ToJSON(logged));
            }

            var handler = new HttpClientHandler();

            // Certificate source priority: inline base64 first, then the file. With neither, this
            // throws before any network activity.
            if (!string.IsNullOrEmpty(pfx))
            {
                var bytes = Convert.FromBase64String(pfx);
                handler.ClientCertificates.Add(new X509Certificate2(bytes));
            }
            else if (System.IO.File.Exists(pfxFile))
            {
                handler.ClientCertificates.Add(new X509Certificate2(pfxFile, ""));
            }
            else
            {
                throw new FileNotFoundException("PFX file not found.");
            }

            // Manual mode makes the handler present the certificate added above.
            handler.ClientCertificateOptions = System.Net.Http.ClientCertificateOption.Manual;
            
            var httpClient = new HttpClient(handler);
            var content = new StringContent(STR_DATA, Encoding.UTF8, "application/json");
            var request = new HttpRequestMessage
                              {
                                  Method = HttpMethod.Post, 
                                  RequestUri = new Uri(url),
                                  Content = content
                              };

            // Blocks on the async call. `ResponseHeadersRead` returns once headers arrive, so the
            // body can be streamed by `Generator` instead of being buffered first. Non-2xx
            // statuses throw on the next line.
            var response = httpClient.SendAsync(request, HttpCompletionOption.ResponseHeadersRead).Result;
            response.EnsureSuccessStatusCode();
            // The reader wraps the open body stream; it is either handed to `Generator` or read to
            // the end below.
            var responseString = new StreamReader(response.Content.ReadAsStreamAsync().Result);
            
            // Only `query` sets this key, and for `query` it is false exactly when `stats` is not
            // a string. The result is a delegate: nothing is read from the body until the caller
            // invokes it and enumerates the sequence.
            if (dict.ContainsKey("json_xfer") && !dict["json_xfer"])
            {
                return new Func<IEnumerable<object>>(new Generator(responseString, dict["compress"], dict["debug_stream"], dict["warning_stream"], abortFunc).generate);
            }
            // For stats requests, only the first item `Generator` yields is returned. If it yields
            // none, control falls through to JSON parsing of whatever remains in the reader.
            if (dict.ContainsKey("stats") && dict["stats"] is string)
            {
                foreach (var result in new Generator(responseString, dict["compress"], dict["debug_stream"], dict["warning_stream"], abortFunc).generate()) {
                    return result;
                }
            }
            // This is the path for `datasets`, whose `args` carry neither `json_xfer` nor `stats`.
            return fastJSON.JSON.Instance.Parse(responseString.ReadToEnd());
        }

        public void SetAuth(string username, string token)
        {
            this.username = username;
            this.token = token;

            // `user` and `token` already exist in both lists, so these calls replace the defaults
            // rather than append new entries.
            this.set_default(new Dictionary<string, dynamic>(){{"function", "query"}, {"arg", "user"}, {"value", username}});
            this.set_default(new Dictionary<string, dynamic>(){{"function", "query"}, {"arg", "token"}, {"value", token}});
            this.set_default(new Dictionary<string, dynamic>(){{"function", "datasets"}, {"arg", "user"}, {"value", username}});
            this.set_default(new Dictionary<string, dynamic>(){{"function", "datasets"}, {"arg", "token"}, {"value", token}});
        }

        /// <summary>
        /// Re-issues set_defaults on a new default json file
        /// Writing is unsupported, at this time
        /// </summary>
        public string auth {
            get {return this._auth;}
            set {
                // The file is read once per value, four times in all. A missing file, unreadable
                // JSON or missing key yields null, and `query` then throws its "not provided"
                // error.
                this._auth = value;
                var dict = new Dictionary<string, dynamic>();
                
                dict.Add("function", "query");
                dict.Add("arg", "user");
                dict.Add("value", _auth_config(this._auth, "user"));
                this.set_default(dict);

                dict = new Dictionary<string, dynamic>();
                dict.Add("function", "query");
                dict.Add("arg", "token");
                dict.Add("value", (_auth_config(this._auth, "token")));
                this.set_default(dict);
            
                dict = new Dictionary<string, dynamic>();
                dict.Add("function", "datasets");
                dict.Add("arg", "user");
                dict.Add("value", (_auth_config(this._auth, "user")));
                this.set_default(dict);
            
                dict = new Dictionary<string, dynamic>();
                dict.Add("function", "datasets");
                dict.Add("arg", "token");
                dict.Add("value", (_auth_config(this._auth, "token")));
                this.set_default(dict);
            }
        }

        /// <summary>
        /// Same shape as the auth JSON file: the `user` and `token` keys that `_auth_config` reads
        /// from a parsed dictionary.
        /// </summary>
        public class AuthFile
        {
            public string user { get; set; }
            public string token { get; set; }
        }
        /// <summary>
        /// Helper to read the config file and key passed off the new auth property
        /// </summary>
        private dynamic _auth_config(string fname, string key) {
            try {
                var contents = System.IO.File.ReadAllText(fname);
                // If the JSON is not an object, the `as` cast gives null and the lookup throws.
                // That exception, and a missing key, are both swallowed below. Any key other than
                // "user" returns the token.
                var j = fastJSON.JSON.Instance.Parse(contents) as Dictionary<string, object>;
                
                return key == "user" ? j["user"].ToString() : j["token"].ToString();
            }
            catch (Exception) {}
            return null; 
        }
    }
}
