using System;
using CommonUtility;
using System.Windows;

namespace com.dallezo.jmaf.util {
    /// <summary>
    /// Holds information about the product name, version, copyright notice, build number, and build date.
    /// </summary>
    public class BuildInformation {

        /// <summary>
        /// Constructs a new BuildInformation object.
        /// <param name="productName">The name of the product to which these build properties apply.</param>
        /// <param name="productVersion">The version number of the product to which these build properties apply.</param> 
        /// <param name="copyrightInfo">The copyright notice that applies to this product.</param> 
        /// <param name="buildNumber">The build number of this version of the product.</param> 
        /// <param name="buildDate">The build data of this version of the product.</param> 
        /// </summary>
        /// <exception cref="ParamException">Thrown if one of the arguments is <code>null</code>.</exception>
        /// <returns>A new BuildInformation object.</returns>
        public BuildInformation(String productName, String productVersion, String copyrightInfo, String buildNumber, 
            String buildDate) {
            // Only these four arguments are checked, and all checks run before any field is set.
            // productVersion is stored as given, null included.
            Param.Check(productName != null);
            Param.Check(copyrightInfo != null);
            Param.Check(buildNumber != null);
            Param.Check(buildDate != null);
            SetInformation(productName, productVersion, copyrightInfo, buildNumber, buildDate);
        }

        /// <summary>
        /// Constructs a new BuildInformation object.
        /// <param name="propertiesFileName">The name of the properties file.</param> </summary>
        /// <exception cref="ParamException">Thrown if the properties file name is <code>null</code> or blank.</exception>
        /// <returns>A new BuildInformation object.</returns>
        public BuildInformation(String propertiesFileName) : this(propertiesFileName, null) {
        }

        /// <summary>
        /// Constructs a new BuildInformation object.
        /// <param name="propertiesFileName">The name of the properties file.</param> 
        /// <param name="appId">The application for which these build properties apply.</param> </summary>
        /// <exception cref="ParamException">Thrown if the properties file name is <code>null</code> or blank.</exception>
        /// <returns>A new BuildInformation object.</returns>
        public BuildInformation(String propertiesFileName, String appId) {
            // A name counts as blank when it is empty after Trim, so a name of only whitespace
            // fails the check just as null does.
            Param.Check(propertiesFileName != null && propertiesFileName.Trim().Length > 0);
        }

        /// <summary>
        /// Assigns with no checks of its own, so callers must check the arguments first.
        /// </summary>
        private void SetInformation(String productName, String productVersion, String copyrightInfo, String buildNumber, 
            String buildDate) {
            myProductName = productName;
            myProductVersion = productVersion;
            myCopyrightInfo = copyrightInfo;
            myBuildNumber = buildNumber;
            myBuildDate = buildDate;
        }

        /// <summary>
        /// Returns a string representation of these build properties. It always takes the following form:
        /// <pre>
        /// =&gt; &lt;product name&gt;, &lt;copyright information&gt;, Build &lt;build number&gt; of &lt;build date&gt; &lt;= 
        /// </pre>
        /// </summary>
        /// <returns>The String representation.</returns>
        public override String ToString() {
            return "=> " + myProductName + ", " + myCopyrightInfo + ", Build " + myBuildNumber + " of " + myBuildDate + " <=";
        }

        /// <summary>
        /// <returns> the product name.</returns>
        /// </summary> 
        public virtual String ProductName {
            get {
                return myProductName;
            }
        }

        /// <summary>
        /// <returns> the product version.</returns>
        /// </summary> 
        public virtual String ProductVersion {
            get {
                return myProductVersion;
            }
        }

        /// <summary>
        /// <returns> the product copyright.</returns>
        /// </summary> 
        public virtual String CopyrightInfo {
            get {
                return myCopyrightInfo;
            }
        }

        /// <summary>
        /// <returns> the product build number.</returns>
        /// </summary> 
        public virtual String BuildNumber {
            get {
                return myBuildNumber;
            }
        }

        /// <summary>
        /// <returns> the product build date.</returns>
        /// </summary> 
        public virtual String BuildDate {
            get {
                return myBuildDate;
            }
        }

        /// <summary>
        /// These fields change only through SetInformation, so the properties below are read-only
        /// once an object is built.
        /// </summary>
        private String myProductName = "";
        private String myProductVersion = "";
        private String myCopyrightInfo = "";
        private String myBuildNumber = "";
        private String myBuildDate = "";
    }
}
