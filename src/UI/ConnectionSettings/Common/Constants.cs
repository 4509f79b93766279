/*
 * Holds the shared keys, result codes and display texts for the connection-settings models. The
 * string constants name entries in settings and status records, and the two ERR_ codes are what
 * UpdateModel.Save returns. The format messages are shown by the GlobalSettingsModel setters when
 * a date or time fails its check, and the two marks are used in the connection status summary. The
 * models import it with using static, so they use its members without the class name.
 */
using CU.ShMem;
using System;

namespace UI.ConnectionSettings.Common
{
    public static class Constants
    {
        /// <summary>
        /// Credential field names sit in a nested class, so callers write
        /// Constants.Credentials.User. Their casing is not uniform: User and Password are
        /// capitalised, while proxy and url are lower case.
        /// </summary>
        public static class Credentials
        {
            public const String User = "User";
            public const String Password = "Password";
            public const String Otp = "Otp";
            public const String Proxy = "proxy";
            public const String Url = "url";
            public const String OverrideSSO = "OverrideSSO";
        }
        public const string PARAM_IS_UPDATED = "IsUpdated";

        public const string PARAM_KEY_CONNECTED = "IsConnected";
        public const string PARAM_KEY_LOGGEDIN = "IsL**geD2I2";
        public const string PARAM_KEY_SERVER_CONN_OK = "IsServerOK";
        public const string PARAM_KEY_GOT_TOKEN = "IsGotTokens";
        public const string PARAM_KEY_ACTIVE = "IsActive";
        /// <summary>
        /// ConnectionParamsModel reads this entry from the status record; when it is not null it
        /// becomes ConnectedAt after conversion to local time.
        /// </summary>
        public const string PARAM_KEY_CONNECTEDAT = "ConnectedAt";

        /// <summary>
        /// Save returns ERR_OK after a SaveModel call that reports success, and ERR_NOTHING_TO_SEND
        /// when IsChanged is false. Callers can therefore tell "saved" from "nothing to do" without
        /// an exception.
        /// </summary>
        public const int ERR_OK = 0;
        public const int ERR_NOTHING_TO_SEND = -1;
        /// <summary>
        /// This code is negative like ERR_NOTHING_TO_SEND, so a caller that only tests result ==
        /// ERR_OK treats it as not saved.
        /// </summary>
        public const int OTP_NEEDED = -32100;

        public const string IPALive = "IPA Live";

        public const string IPASandbox = "IPA Sandbox";

        // Label in GlobalSettings
        public const string PARAM_ERR_DATE_FORMAT = "Invalid date format.\r\n[Use big \"M\" for month]\r\n[e.g. MM/dd/yyyy]";
        /// <summary>
        /// Each message is passed to SetError by the matching GlobalSettingsModel setter. It
        /// becomes both that property's error entry and the model's Error text, and the \r\n pairs
        /// split it into several lines.
        /// </summary>
        public const string PARAM_ERR_TIME_FORMAT = "Invalid time format.\r\n[Time format, e.g. HH:mm:ss]";
        public const string PARAM_ERR_DATETIME_FORMAT = "Invalid date or time format.\r\n[Use big \"M\" for month]\r\n[e.g. MM/dd/yyyy HH:mm:ss]";

        // String consts in ConnectionParams
        public const string PARAM_OK = "👍";
        /// <summary>
        /// ConnectionParamsModel writes one "Name: mark" line for each boolean status entry, using
        /// PARAM_OK for true and PARAM_FAIL for false.
        /// </summary>
        public const string PARAM_FAIL = "👎";

        public const string BalloonTooltips = "Disable";
        public const string Connection = "Connection";
        public const string AddIn = "AddIn";
        public const string DayParserLogging = "DayParserLogging";
        public const string RecurringRefreshFrequency = "RecurringRefreshFrequency";
        public const string QBStop = "QBStop";
        public const string ShowDescription = "ShowDescription";
        public const string ShowSearchAutoSuggest = "ShowSearchAutoSuggest";
        public const string ShowEmpty = "ShowEmpty";
        public const string Quotes = "Quotes";
        public const string ZephyrRateOverride = "ZephyrRateOverride";
        public const string DividendRateOverride = "DividendRateOverride";
        public const string InterestRateOverride = "InterestRateOverride";
        public const string MaxFrequentList = "MaxFrequentList";
        public const string MaxRecentList = "MaxRecentList";
        public const string UpdateFrequency = "UpdateFrequency";
        public const string UseQAProtocol = "UseQAProtocol";
        public const string Timeline = "Timeline";

        public const string Param_IsSnapshot = "IsSnapshot";

        public const string Name_Url = "url";

        public const string Name_User = "user";

        public const string Name_Password = "password";

        public const string Name_Content = "content";

        public const string Param_IsQbStopped = "IsBuilderStopped";
        public const string Param_BorrowRateOverride = "BorrowRateOverride";
        /// <summary>
        /// This has the same value as DividendRateOverride above, so both names refer to one record
        /// key. Param_InterestRateOverride and InterestRateOverride likewise share a value.
        /// </summary>
        public const string Param_DividendRateOverride = "DividendRateOverride";
        public const string Param_InterestRateOverride = "InterestRateOverride";
        public const string Param_PriceType = "PriceType";

        public const string Param_QuotesDate = "QuotesDate";

        public const string Param_QuotesTime = "QuotesTime";

        /// <summary>
        /// This has the same value as Param_IsSnapshot, so either name gives the same key.
        /// </summary>
        public const string PARAM_IS_SNAPSHOT = "IsSnapshot";
        /// <summary>
        /// These are slash-separated entry names for the server connection values plus the TLS
        /// certificate and key entries. The field is static readonly because C# has no const
        /// arrays, which means the reference is fixed but its elements can still be reassigned.
        /// </summary>
        public static readonly string[] CSCREEN_SERVER = {
            "CScreenMetaData/Client/metaDataURL",
            "CScreenMetaData/Client/metaDataUsr",
            "CScreenMetaData/Client/metaDataPwd", "CScreenMetaData/Client/overrideSSOAuth",
            "tlsCertificate",
            "tlsKey"
        };

        /// <summary>
        /// Several entries, such as ShowDescription, UpdateFrequency and MaxRecent, equal
        /// GlobalSettingsModel property names, which UpdateModel uses as record keys. Others
        /// differ, for example Disable_Balloon_Tooltips versus ShowBalloonTooltips.
        /// </summary>
        public static readonly string[] GS_KEYS = { "Disable_Balloon_Tooltips", "Connection_Logging", "Addin_Logging", "RecurringRefreshFrequency", "Use_QA_Protocol", "IsBuilderStopped", "ShowDescription", "ShowSearchAutoSuggest", "ShowEmpty", "OverrideServerSettings", "ZephyrRateOverride", "DividendRateOverride", "InterestRateOverride", "PriceType", "QuotesPrice", "QuotesDate", "QuotesTime",
            "TimelineIntraday", "TimelineDWM", "UpdateFrequency", "MaxFrequent", "MaxRecent" };
    }
}
