/*
 * Routes GetFuturesSearchFor to a kit by a prefix written before '@' in the root. Roots containing
 * '-' or '=' are first rewritten to go to the "ES" kit. Anything not routed goes to the first kit
 * implementing FuturesSearchFacet, and other methods return null.
 */
using System;
using System.Reflection;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using System.Globalization;

namespace DalleZo.MultiKitHandlers
{
    [MultiFacetHandlerClass(typeof(FuturesSearchFacet))]
    public class MultiFuturesSearchFacet
    {
        [MultiFacetHandlerMethod(typeof(FuturesSearchFacet))]
        public static object MultiFuturesSearchHandler(Kit[] kits, MethodInfo method, object[] parameters)
        {
            if (method.Name == "GetFuturesSearchFor")
            {
                return GetFuturesSearchFor(kits, (string)parameters[0]);
            }
            return null;
        }

        private static LiveFuturesSearch GetFuturesSearchFor(Kit[] kits, string root)
        {
            // my convention at the moment: if the root contains an @, route it to
            // the appropriate kit, otherwise iterate through all of the kits and return
            // the first hit.
            int index = root.IndexOf('@', 1);
            // index comes from a search starting at position 1, so a leading '@' never counts as a
            // separator: "@X" gives -1.
            if( index == -1)
            {
				// some smart routing, maybe.
				if( root.IndexOf('-') > 1 || root.IndexOf('=') > 1)
				{
					// Only a '-' or '=' past the second character triggers this: "AB-CD" becomes
					// "ES@'AB-CD'" with index 2, while "A-B" is left alone.
					root = "ES@'" + root + "'";
					index = root.IndexOf('@', 1);
				}
			}

            if (index != -1)
            {
                string prefix = root.Substring(0, index);
                string newroot = SymbolNameEncoder.Decode(root.Substring(index + 1));
                // An empty decoded remainder, or a prefix that matches no kit with the facet,
                // falls through to the loop below.
                if (newroot.Length > 0)
                {
                    foreach (Kit kit in kits)
                    {
                        // The prefix is upper-cased before the comparison, so "es" and "ES" both
                        // match a kit whose KitPrefix is "ES".
                        if (prefix.ToUpper(CultureInfo.InvariantCulture) == kit.KitPrefix
                            && kit is FuturesSearchFacet)
                        {
                            return (kit as FuturesSearchFacet).GetFuturesSearchFor(newroot);
                        }
                    }
                }
            }

            // The fallback passes the whole root, which may be the rewritten "ES@'...'" form.
            foreach (Kit kit in kits)
            {
                if (kit is FuturesSearchFacet)
                {
                    return (kit as FuturesSearchFacet).GetFuturesSearchFor(root);
                }
            }
            return null;
        }
    }
}
