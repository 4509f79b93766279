/*
 * Answers IKitCollection members for a kit array by matching the reflected member name. Count and
 * KitIDs come from the array itself, while Contains and KitByID look kits up by prefix; names not
 * recognised return null.
 */
using System;
using System.Reflection;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using System.Globalization;

namespace DalleZo.MultiKitHandlers
{
    [MultiFacetHandlerClass(typeof(IKitCollection))]
    public class MultiKitCollection
    {
        [MultiFacetHandlerMethod(typeof(IKitCollection))]
        public static object MultiFuturesSearchHandler(Kit[] kits, MethodInfo method, object[] parameters)
        {
            // Property getters arrive under their accessor names, so "get_Count" is the Count
            // property; the length is returned boxed.
            if (method.Name == "get_Count")
            {
                return kits.Length;
            }
            else if (method.Name == "get_KitIDs")
            {
                // The IDs keep array order, one per kit, duplicates included.
                string[] ids = new string[kits.Length];
                for (int i = 0; i < kits.Length; i++)
                {
                    ids[i] = kits[i].KitPrefix;
                }
                return ids;
            }
            else if (method.Name == "Contains")
            {
                string prefix = (string)parameters[0];
                for (int i = 0; i < kits.Length; i++)
				{
					// String equality here is ordinal and case-sensitive: "es" does not match a
					// kit with prefix "ES".
					if ( kits[i].KitPrefix == prefix)
					{
						return true;
					}
				}
                return false;
            }
            else if (method.Name == "KitByID")
            {
                string prefix = (string)parameters[0];
                // Returns the first kit with that prefix; with no match the branch ends and the
                // method returns null.
                for (int i = 0; i < kits.Length; i++)
                {
                    if (kits[i].KitPrefix == prefix)
                    {
                        return kits[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same '@' routing as MultiFuturesSearchFacet but without the '-' and '=' rewrite.
        /// "XX@abc" splits into prefix "XX" and the decoded "abc", and a prefix with no match falls
        /// back to the first FuturesSearchFacet kit with the whole root.
        /// </summary>
        private static LiveFuturesSearch GetFuturesSearchFor(Kit[] kits, string root)
        {
            // my convention at the moment: if the root contains an @, route it to
            // the appropriate kit, otherwise iterate through all of the kits and return
            // the first hit.
            int index = root.IndexOf('@', 1);
            if (index != -1)
            {
                string prefix = root.Substring(0, index);
                string newroot = SymbolNameEncoder.Decode(root.Substring(index + 1));
                if (newroot.Length > 0)
                {
                    foreach (Kit kit in kits)
                    {
                        if (prefix.ToUpper(CultureInfo.InvariantCulture) == kit.KitPrefix 
                            && kit is FuturesSearchFacet)
                        {
                            return (kit as FuturesSearchFacet).GetFuturesSearchFor(newroot);
                        }
                    }
                }
            }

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
