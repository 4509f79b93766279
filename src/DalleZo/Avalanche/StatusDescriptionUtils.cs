/*
 * Returns a status description's text, or an empty string when the description or its text is
 * null.
 */
using DalleZo.Utility;

namespace DalleZo.Avalanche {
    public static class StatusDescriptionUtils {
        public static string SafeGetText(StatusDescription desc) {
            string s = string.Empty;
            if (desc != null && desc.ToString() != null) {
                s = desc.ToString();
            }
            return s;
        }
    }
}
