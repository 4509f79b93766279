/*
 * Wraps the SSO JSON API. Each public method builds a request body by string formatting, posts it
 * through the logging SafePost, copies any reply error into the inherited Error or ResponseError,
 * and returns only the fields its caller needs. The handler keeps session state between calls: the
 * main user id from startAppSession, and the CQ user id and data URL from the CQ calls, which
 * later requests and the manager read back. SSOConnectionManager checks IsFault after session and
 * permission calls and IsResponseFault after heartbeats, because these methods report failure
 * through those flags and through null results.
 */
using System.Linq;
using DradaVo.ConnectionManager.Common.Loggers;
using DradaVo.ConnectionManager.Common.Net;
using DradaVo.ConnectionManager.SSO.Entities;

namespace DradaVo.ConnectionManager.SSO.Proxy
{
    internal class SSOApiHandler : HttpJsonProxy
    {
        public static string ERR_REQUIRES_TFA = "-32100";

        private readonly string _appKey;
        private readonly string _cqappKey;

        /// <summary>
        /// The main SSO credentials, sent with startAppSession and continueAppSession and replaced
        /// by *** in their logged copies.
        /// </summary>
        private readonly string _credentials;

        /// <summary>
        /// Starts empty and is filled from the main startAppSession reply; endAppSession,
        /// continueAppSession and heartbeats all send it, so before a successful start they send an
        /// empty userId.
        /// </summary>
        private string _userId;
        /// <summary>
        /// These keep their last value: a later reply without a user or URL leaves the old value in
        /// place.
        /// </summary>
        private string _cqUserId;
        private string _cqDataURL;
        /// <summary>
        /// Blank or whitespace Error means no fault. Each call below assigns Error only while it is
        /// blank, so this class never replaces a recorded error; only EndAppSession's unobtrusive
        /// path can put back an earlier, possibly blank, value.
        /// </summary>
        public bool IsFault
        {
            get { return !string.IsNullOrWhiteSpace(Error); }
        }
        /// <summary>
        /// Heartbeat reply errors go here instead of into Error, so a failed heartbeat does not
        /// turn IsFault on.
        /// </summary>
        public bool IsResponseFault
        {
            get { return !string.IsNullOrWhiteSpace(ResponseError); }
        }
        public string CQUsername
        {
            get { return _cqUserId;}
        }
        public string CQDataURL
        {
            get { return _cqDataURL; }
        }

        /// <summary>
        /// Takes the URL, keys and credentials from Input; _userId starts as an empty string so
        /// that requests built before a session start still format.
        /// </summary>
        public SSOApiHandler(Input input, TrafficLogger logger) : base(input.Url, logger)
        {
            _appKey = input.AppKey;
            _cqappKey = input.CQAppKey;
            _userId = string.Empty;
            _credentials = input.SSOCredentials;
        }

        /// <summary>
        /// Hides the base SafePost to add traffic logging. The entry is written in finally, so it
        /// is recorded even when the base call throws. loggedRequest lets callers log a masked copy
        /// instead of the real JSON, logResponse false logs *** in place of the reply text, and
        /// globalLog is passed to the logger unchanged.
        /// </summary>
        private new T SafePost<T>(string method, string jsonRequest, bool globalLog = true, string loggedRequest = null, bool logResponse = true)
        {
            // Declared outside the try so that finally can log the reply text; it stays null
            // unless the base call assigned it before returning or failing.
            string _ = null;
            try
            {
                return base.SafePost<T>(method, jsonRequest, out _);
            }
            finally
            {
                Logger.Append(method, "ICEXL", loggedRequest ?? jsonRequest, "SSO", logResponse ? _ : "***", globalLog);
            }
        }

        /// <summary>
        /// Posts appKey and credentials and returns token, user and globalId, each null when
        /// missing. For example, data { token: T, user: U } returns (T, U, null) and stores U as
        /// _userId, while an error object with no data returns three nulls and sets Error if it was
        /// blank.
        /// </summary>
        public (string token, string User, string globalId) StartAppSession()
        {
            var request = string.Format("{{ \"appKey\": \"{0}\", \"credentials\": \"{1}\" }}", _appKey, _credentials);
            // The same JSON with credentials replaced by ***, used only for the log entry.
            var loggedRequest = string.Format("{{ \"appKey\": \"{0}\", \"credentials\": \"{1}\" }}", _appKey, "***");
            var response = SafePost<Response<StartedAppSession>>("/api/startAppSession", request, true, loggedRequest);
            if (!IsFault)
                Error = response?.error?.ToString();
            // An empty or missing user leaves the previous _userId unchanged.
            if (!string.IsNullOrEmpty(response?.result?.data?.user))
                _userId = response.result.data.user;
            return (response?.result?.data?.token,response?.result?.data?.user, response?.result?.data?.globalId);
        }

        /// <summary>
        /// Requests seven named permission checks for the token and turns the reply into the nine
        /// out flags. A reply with no permission checks, or with no apps map, gives all flags
        /// false. Otherwise each positional flag is true only when the entry at its index exists
        /// and has code "0". For example, codes ["0","2","0","0"] give cscreen true, lorretor
        /// false, connectFlex true and ba true, with welsalio and icertd false because indices 4
        /// and 5 are absent.
        /// </summary>
        public void CheckPermissions(out bool cscreenAuthorized, out bool lorretorAuthorized, out bool connectFlexAuthorized, out bool baAuthorized,
            out bool welsalioAuthorized, out bool idapiAuthorized, out bool icertdAuthorized, out bool isWebiceRTDHandler, out bool cqAuthorized, string token)
        {
            // The order of these entries fixes what permissionChecks[0] to [5] mean below;
            // reordering them without changing those indices would swap flags.
            var request = string.Format("{{ \"token\": \"{0}\", " +
                                            "\"permissionChecks\":[ " +
                                                "{{\"permissions\": \"CSCREEN\" }}, " +
                                                "{{\"permissions\": \"LORRETOR\" }}, " +
                                                "{{\"permissions\": \"CONNECTFLEX\" }}, " +
                                                "{{\"permissions\": \"BNDNLYTCS\" }}, " +
                                                "{{\"permissions\": \"WELSALIO\" }}, " +
                                                "{{\"permissions\": \"ICERTD\" }}, " +
                                                "{{\"permissions\": \"ICEXL\" }}] }}", token);
            var response = SafePost<Response<CheckedPermissions>>("/api/checkPermissions", request, true);
            if (!IsFault)
                Error = response?.error?.ToString();
            var permissionChecks = response?.result?.data?.permissionChecks;
            var apps = response?.result?.data?.apps;
            var attributes = response?.result?.data?.attributes;
            // A missing attributes map does not take this path; only the CQ data URL step further
            // down depends on it.
            if (permissionChecks == null || permissionChecks.Count == 0 || apps == null)
            {
                cscreenAuthorized = lorretorAuthorized = connectFlexAuthorized = baAuthorized = welsalioAuthorized = idapiAuthorized = icertdAuthorized = isWebiceRTDHandler = cqAuthorized = false;
                return;
            }
            cscreenAuthorized = "0".Equals(permissionChecks[0]?.code, System.StringComparison.InvariantCultureIgnoreCase);
            lorretorAuthorized = permissionChecks.Count > 1 ? "0".Equals(permissionChecks[1]?.code, System.StringComparison.InvariantCultureIgnoreCase) : false;
            connectFlexAuthorized = permissionChecks.Count > 2 ? "0".Equals(permissionChecks[2]?.code, System.StringComparison.InvariantCultureIgnoreCase) : false;
            // ba needs both its own check and connectFlex: index 3 with code "0" still gives false
            // when index 2 was refused.
            baAuthorized = permissionChecks.Count > 3 ? "0".Equals(permissionChecks[3]?.code, System.StringComparison.InvariantCultureIgnoreCase) && connectFlexAuthorized : false;
            welsalioAuthorized = permissionChecks.Count > 4 ? "0".Equals(permissionChecks[4]?.code, System.StringComparison.InvariantCultureIgnoreCase) : false;
            icertdAuthorized = permissionChecks.Count > 5 ? "0".Equals(permissionChecks[5]?.code, System.StringComparison.InvariantCultureIgnoreCase) : false;
            // cq and idapi come from the apps map instead of permissionChecks. cq needs a first
            // CQL_ICEXL entry with a userId, and idapi needs the first ICEXL entry's attributes to
            // contain the service-ID key.
            cqAuthorized = apps.ContainsKey("CQL_ICEXL") && apps["CQL_ICEXL"].Count > 0 && apps["CQL_ICEXL"][0].userId != null;
            idapiAuthorized = apps.ContainsKey("ICEXL") && apps["ICEXL"].Count > 0 &&
                                                           apps["ICEXL"][0].attributes != null &&
                                                           apps["ICEXL"][0].attributes.ContainsKey("XL_PRD_SSO_CLIENT_SERVICE_ID");
                                                                
            isWebiceRTDHandler = false;
            // With one ICE entry, the RTD role alone is enough. With several, one entry must have
            // both the RTD and WELSALIO_USER roles.
            if (apps.ContainsKey("ICE") && apps["ICE"].Count > 0)
            {
                if (apps["ICE"].Count == 1)
                {
                    if (apps["ICE"][0].roles != null &&
                        apps["ICE"][0].roles.Contains("ICEXL_RTD_WELSALIO"))
                    {
                        isWebiceRTDHandler = true;
                    }
                }
                else
                {
                    // Stops at the first entry that holds both roles; entries with null roles are
                    // skipped.
                    foreach (var item in apps["ICE"])
                    {
                        if (item.roles != null &&
                            item.roles.Contains("ICEXL_RTD_WELSALIO") &&
                            item.roles.Contains("WELSALIO_USER"))
                        {
                            isWebiceRTDHandler = true;
                            break;
                        }
                    }
                }
            }
            // The data URL is refreshed only when cq is granted and attributes exist. The
            // user-specific key wins over the general one, and with neither key the previous
            // _cqDataURL stays.
            if(cqAuthorized && attributes != null)
            {
                if(attributes.ContainsKey("CQL_USER_DATA_URL"))
                {
                    _cqDataURL = attributes["CQL_USER_DATA_URL"];
                }
                else if(attributes.ContainsKey("CQL_DATA_URL"))
                {
                    _cqDataURL = attributes["CQL_DATA_URL"];
                }
                
            }
        }

        /// <summary>
        /// Asks for credentials for cqAppKey under the main token. Returns the first entry's
        /// credentials string, or null when the list is empty or that value is empty. logResponse
        /// false makes the log show *** instead of the reply.
        /// </summary>
        public string MakeCQCredentials(string cqAppKey, string token)
        {
            var request = "{ \"token\": \"" + token + "\", " +
                            "\"requests\":" +
                                "[ " +
                                    "{\"permissions\": \"" + cqAppKey + "\" }" +
                                " ] }";
            var response = SafePost<Response<MakeCredentialsResponse>>("/api/makeCredentials", request, true, null, false);
            if (!IsFault)
                Error = response?.error?.ToString();
            if (!string.IsNullOrEmpty(response?.result?.data?.FirstOrDefault()?.credentials))
                return response.result.data[0].credentials;
            return null;
        }
        
        /// <summary>
        /// Uses the same endpoint as StartAppSession but with the CQ key and the credentials from
        /// MakeCQCredentials. It records the reply's user as _cqUserId, leaves _userId alone, and
        /// returns only the token.
        /// </summary>
        public string StartCQAppSession(string cqAppKey, string cqCredentials)
        {
            var request = string.Format("{{ \"appKey\": \"{0}\", \"credentials\": \"{1}\" }}", cqAppKey, cqCredentials);
            var loggedRequest = string.Format("{{ \"appKey\": \"{0}\", \"credentials\": \"{1}\" }}", cqAppKey, "***");
            var response = SafePost<Response<StartedAppSession>>("/api/startAppSession", request, true, loggedRequest);
            if ( !IsFault )
                Error = response?.error?.ToString();
            if (!string.IsNullOrEmpty(response?.result?.data?.user))
                _cqUserId = response.result.data.user;
            return response?.result?.data?.token;
        }

        /// <summary>
        /// Ends the main session using the stored appKey and _userId. With unobtrusive true the
        /// reply is ignored and Error is restored to its value before the call, so the end request
        /// cannot change the fault state in either direction.
        /// </summary>
        public void EndAppSession(string token, bool unobtrusive = false)
        {
            var request = string.Format("{{ \"token\": \"{0}\", \"appKey\": \"{1}\", \"userId\": \"{2}\" }}", token, _appKey, _userId);
            if (unobtrusive)
            {
                var tmp = Error;
                SafePost<Response<EndedAppSession>>("/api/endAppSession", request, true);
                Error = tmp;
            }
            else
            {
                var response = SafePost<Response<EndedAppSession>>("/api/endAppSession", request, true);
                if (!IsFault)
                    Error = response?.error?.ToString();
            }
        }

        /// <summary>
        /// Sends the credentials together with the current token and userId, and returns the token
        /// from a reply shaped like StartedAppSession, or null when it is absent.
        /// </summary>
        public string ContinueAppSession(string token)
        {
            var request = string.Format("{{ \"credentials\": \"{0}\", \"appKey\": \"{1}\", \"token\": \"{2}\", \"userId\": \"{3}\" }}",
                _credentials, _appKey, token, _userId);
            var loggedRequest = string.Format("{{ \"credentials\": \"{0}\", \"appKey\": \"{1}\", \"token\": \"{2}\", \"userId\": \"{3}\" }}",
                "***", _appKey, token, _userId);
            var response = SafePost<Response<ContinueAppSession>>("/api/continueAppSession", request, true, loggedRequest);
            if (!IsFault)
                Error = response?.error?.ToString();
            return response?.result?.data?.token;
        }

        /// <summary>
        /// Heartbeats the main session with globalLog false. reauthenticationAdvised is null when
        /// the reply has no data. ResponseError is overwritten on every call while IsFault is
        /// false, so a successful heartbeat clears an earlier heartbeat error.
        /// </summary>
        public void HeartbeatAppSession(out bool? reauthenticationAdvised, string token)
        {
            Response<HeartbeatedAppSession> response = null;
            string url = "/api/heartbeatAppSession";
            string request = string.Format("{{ \"token\": \"{0}\", \"appKey\": \"{1}\", \"userId\": \"{2}\" }}", token,
                _appKey, _userId);
            response = SafePost<Response<HeartbeatedAppSession>>(url, request, false);
            if (!IsFault)
                ResponseError = response?.error?.ToString();
            reauthenticationAdvised = response?.result?.data?.reauthenticationAdvised;
        }
        
        /// <summary>
        /// Works like HeartbeatAppSession for the CQ session: it sends the CQ token, the CQ app key
        /// taken from Input rather than from a parameter, and the caller's CQ username as userId.
        /// </summary>
        public void HeartbeatCQAppSession(out bool? reauthenticationAdvised, string cqUsername, string cqToken)
        {
            Response<HeartbeatedAppSession> response = null;
            string url = "/api/heartbeatAppSession";
            string request = string.Format("{{ \"token\": \"{0}\", \"appKey\": \"{1}\", \"userId\": \"{2}\" }}", cqToken,
                _cqappKey, cqUsername);
            response = SafePost<Response<HeartbeatedAppSession>>(url, request, false);
            if (!IsFault)
                ResponseError = response?.error?.ToString();
            reauthenticationAdvised = response?.result?.data?.reauthenticationAdvised;
        }
    }
}
