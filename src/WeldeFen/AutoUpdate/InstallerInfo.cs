namespace WeldeFen.AutoUpdate
{

    /// <summary>
    /// Class that represents the Installer Information received from the server
    /// </summary>
    public class InstallerInfo
    {
        /// <summary>
        /// Version of the installer
        /// </summary>
        public string Version { get; set; }
        /// <summary>
        /// Url of the installer
        /// </summary>
        public string Installer { get; set; }
        /// <summary>
        /// Notes of the release
        /// </summary>
        public string Notes { get; set; }
        /// <summary>
        /// Checksum of the file for integrity check
        /// </summary>
        public string CheckSum { get; set; }
        /// <summary>
        /// Size of the Installer
        /// </summary>
        public long Size { get; set; }
    }
}
