/*
 * Turns the product's dotted full version string into a System.Version on first access and reuses
 * that result afterwards.
 */
using System;
using System.Linq;
using static CU.Core.Branding;

namespace CommonUtility
{
    /// <summary>
    /// Product version parsed once into four numeric parts and cached.
    /// </summary>
    public static class BuildNumber
    {
        private static Version myVersion;

        public static Version Version
        {
            get
            {
              // There is no lock, so concurrent first reads may each parse and store an equal
              // Version.
              if (myVersion == null) {
                var tokens = Product.Version.Full.Split('.');
                if (tokens.Count() < 4) {
                  throw new Exception("Not enough parameters in Product version");
                }
                int major;
                if (!int.TryParse(tokens[0], out major)) {
                    throw new Exception("Invalid Major in Product version");
                }
                int minor;
                if (!int.TryParse(tokens[1], out minor)) {
                    throw new Exception("Invalid Minor in Product version");
                }
                int rtd;
                if (!int.TryParse(tokens[2], out rtd)) {
                   throw new Exception("Invalid Rtd in Product version");
                }
                int ver;
                if (!int.TryParse(tokens[3], out ver)) {
                  throw new Exception("Invalid Ver in Product version");
                }
                // A throw leaves myVersion null, so every later read parses again and throws
                // again.
                myVersion = new Version(major, minor, rtd, ver);
              }
              return myVersion;
            }
        }
    }
}
