/*
 * Answers authentication and entitlement queries from a string dictionary handed in at
 * construction, not from a login exchange. Login-related members return fixed values.
 * GetBoolEnablementFor reads the "permissions" entry and GetEnabledCodes reads the
 * "symsrch.exchanges" entry. When processPermissionOverrides runs, a permissions.txt file in the
 * data folder can replace the permissions entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche.Utility;
using System.IO;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Authentication
{
    /// <summary>
    /// This authentication handler provides access to permission data
    /// </summary>
    public class ELJAuthenticationHandler : AuthenticationHandler
    {
        /// <summary>
        /// The dictionary is held by reference, not copied, so an override written here also
        /// changes the caller's dictionary.
        /// </summary>
        private Dictionary<string, string> myData;

        public string AuthenticationAddress
        {
            // Fixed display text; the setter discards any value assigned.
            get { return "ssl://auth-host.example (ELJ Login)"; }
            set {}
        }

        /// <summary>
        /// Reports success without doing any work; both flags are ignored.
        /// </summary>
        public bool Authenticate(bool fetchEnablements, bool forceLogin)
        {
            return true;
        }

        public string LastExceptionMessage
        {
            get { return ""; }
        }

        /// <summary>
        /// The body is empty, so callBack is not invoked and no state changes.
        /// </summary>
        public void AuthenticateAsync(VoidFunctionBool callBack, bool fetchEnablements, bool forceLogin, bool systemCleanupOnError) { }
        public void AbortAsync() { }
        public AuthenticationResult AuthenticationResult
        {
            get {return AuthenticationResult.Ok;}
        }
        public int AuthStage { get { return 0; } }
        public bool BadCredentials { get { return false; } }
        /// <summary>
        /// ECS2F is granted whatever the data holds. Every other category needs a "permissions"
        /// entry, and each check is a substring test over that whole string. For example, a string
        /// holding only PERMISSION_FSXL_CEP also satisfies the ECFSXL check, and
        /// PERMISSION_CONNECT_PLUS_PYTHON also satisfies ECCConnectPlus.
        /// </summary>
        public bool GetBoolEnablementFor(EnablementsCategories ec)
        {
            if (ec == EnablementsCategories.ECS2F)
                return true;
            else
            {
                if (!myData.ContainsKey("permissions"))
                    return false;
                string permissions = myData["permissions"];
                switch (ec)
                {
                case EnablementsCategories.ECDotNetApi:
                    return permissions.Contains("PERMISSION_DOTNET_API");
                case EnablementsCategories.ECZE:
                    return permissions.Contains("PERMISSION_ZE_DATA");
                case EnablementsCategories.ECFSXL:
                    return permissions.Contains("PERMISSION_FSXL");
                case EnablementsCategories.ECFSXLCEP:
                    return permissions.Contains("PERMISSION_FSXL_CEP");
                case EnablementsCategories.ECXLLITE:
                    return permissions.Contains("PERMISSION_ICEXL_LITE");
                case EnablementsCategories.ECVBA:
                    return permissions.Contains("PERMISSION_VBAAPI");
                case EnablementsCategories.ECPYS2F:
                    return permissions.Contains("PERMISSION_PYTHON_S2F");
                case EnablementsCategories.ECIDFX:
                    return permissions.Contains("PERMISSION_IDFX");
                case EnablementsCategories.ECBASICXL:
                    return permissions.Contains("PERMISSION_BASICRTFSXL");
                case EnablementsCategories.ECNYSECONNECT:
                    return permissions.Contains("PERMISSION_NYSECONNECT");
                case EnablementsCategories.ECCQuoteTable:
                    return permissions.Contains("PERMISSION_ICEXLQTE");
                case EnablementsCategories.ECCDataPoint:
                    return permissions.Contains("PERMISSION_ICEXLDPT");
                case EnablementsCategories.ECCTimeSeries:
                    return permissions.Contains("PERMISSION_ICEXLSER");
                case EnablementsCategories.ECCFormulas:
                    return permissions.Contains("PERMISSION_ICEXLFRM");
                case EnablementsCategories.ECCForwardCurves:
                    return permissions.Contains("PERMISSION_ICEXLFWD");
                case EnablementsCategories.ECCOptions:
                    return permissions.Contains("PERMISSION_ICEXLOPT");
                case EnablementsCategories.ECCTimeAndSales:
                    return permissions.Contains("PERMISSION_ICEXLTS");
                case EnablementsCategories.ECCWaterfall:
                    return permissions.Contains("PERMISSION_ICEXLWFL");
                case EnablementsCategories.ECCMarketDepth:
                    return permissions.Contains("PERMISSION_ICEXLDEP");
                // This category is granted unless PERMISSION_BLOCKICETHEOS appears, the only check
                // here where a match means denial.
                case EnablementsCategories.ECCICETheos:
                    return !permissions.Contains("PERMISSION_BLOCKICETHEOS");
                case EnablementsCategories.ECCWebICE:
                    return permissions.Contains("PERMISSION_WEBICE");
                case EnablementsCategories.ECCConnectPlus:
                    return permissions.Contains("PERMISSION_CONNECT_PLUS");
                case EnablementsCategories.ECCConnectPlusPython:
                    return permissions.Contains("PERMISSION_CONNECT_PLUS_PYTHON");
                // Categories not listed above are denied even when a permissions entry exists.
                default:
                    return false;
                }
            }
        }
        public int GetIntEnablementFor(EnablementsCategories ec)
        {
            return 0;
        }

        public PlattsCat[] GetPlattsCategories()
        {
            return new PlattsCat[0];
        }
        /// <summary>
        /// Splits the "symsrch.exchanges" entry on commas and strips a leading "D-" from each part,
        /// so "D-ABC,XYZ" gives ABC and XYZ. Parts are not trimmed, so a space after a comma stays
        /// in the code. With no data or no entry, the result is an empty array.
        /// </summary>
        public string[] GetEnabledCodes()
        {
            if (myData != null && myData.ContainsKey("symsrch.exchanges"))
            {
                string[] symbols = myData["symsrch.exchanges"].Split(new char[] { ',' });
                for(int i = 0; i < symbols.Length; ++i)
                {
                    // You only know that you have a directive if the symbol exchange starts with D-
                    if (symbols[i].StartsWith("D-"))
                        symbols[i] = symbols[i].Substring(2);
                }
                return symbols;
            }
            return new string[0];
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data"></param>
        public ELJAuthenticationHandler(Dictionary<string, string> data)
        {
            // Stores the reference as given. With a null dictionary, GetBoolEnablementFor throws
            // for every category except ECS2F, while GetEnabledCodes returns an empty array.
            myData = data;
        }

        /// <summary>
        /// This is the content of the permissions file on ELJ 
        /// can be overriden by putting a permissions.txt file in the user's data directory
        /// </summary>
        private void processPermissionOverrides()
        {
            // Any failure while locating or reading the file is swallowed, and the permissions
            // entry stays unchanged.
            try
            {
                FileInfo customPermission = new FileInfo(System.IO.Path.Combine(CU.Core.Branding.Folder.Data, "permissions.txt"));
                if (!customPermission.Exists)
                    return;
                // The override only replaces an existing permissions entry; it never adds one.
                if (myData == null || !myData.ContainsKey("permissions"))
                    return;
                string content = File.ReadAllText(customPermission.FullName);
                // A blank or whitespace-only file is ignored; otherwise the file's text replaces
                // the entry whole, with no merging.
                if (!string.IsNullOrWhiteSpace(content))
                    myData["permissions"] = content;
            }
            catch
            {
            }
        }
    }
}
