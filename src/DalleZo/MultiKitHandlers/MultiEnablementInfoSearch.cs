/*
 * Serves EnablementInfoSearchFacet calls for several kits. The handler forwards each call to one
 * kit: the one whose prefix is "ES" if it implements the facet, otherwise the first kit that does,
 * and it returns null when none does. MultiEnablementsSearch merges the live searches of every
 * facet kit for one category. A CompositeStatus tracks those searches and its changes become this
 * object's status, while Hits joins, filters and sorts their results once the composite is Ok.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Reflection;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.MultiKitHandlers
{
    [MultiFacetHandlerClass(typeof(EnablementInfoSearchFacet))]
    public class MultiEnablementInfoSearch
    {
        [MultiFacetHandlerMethod(typeof(EnablementInfoSearchFacet))]
        public static object MultiEnablementInfoSearchFacetHandler(Kit[] kits, MethodInfo method, object[] parameters)
        {
            // The "ES" kit is preferred wherever it sits in the array, and the prefix comparison
            // is exact and case-sensitive.
            foreach (Kit kit in kits)
            {
                if ((kit is EnablementInfoSearchFacet)
                    && (kit.KitPrefix == "ES"))
                {
                    return method.Invoke(kit, parameters);
                }
            }
            foreach (Kit kit in kits)
            {
                if ((kit is EnablementInfoSearchFacet))
                {
                    return method.Invoke(kit, parameters);
                }
            }
            return null;
        }

        internal class MultiEnablementsSearch : RefCountedStatusSource, LiveEnablementInfoSearch, IComparer
        {
            /// <summary>
            /// Set once in the constructor and cleared to null by dispose; Hits and OnStatusChanged
            /// test for null so they do nothing after disposal.
            /// </summary>
            private volatile LiveEnablementInfoSearch[] mySearches;
            private volatile CompositeStatus myStatus;

            public MultiEnablementsSearch(Kit[] kits, string category)
                : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
            {
                // Only kits implementing the facet contribute, and each search goes both into the
                // composite status and into the list, in kit order.
                ArrayList searches = new ArrayList();
                myStatus = new CompositeStatus();
                foreach (Kit kit in kits)
                {
                    EnablementInfoSearchFacet facet = kit as EnablementInfoSearchFacet;
                    if (facet != null)
                    {
                        LiveEnablementInfoSearch search = facet.GetEnablementInfoSearchFor(category);
                        myStatus.Add(search);
                        searches.Add(search);
                    }
                }
                mySearches = (LiveEnablementInfoSearch[])
                    searches.ToArray(typeof(LiveEnablementInfoSearch));
                // Subscribed only after every search is added, so OnStatusChanged does not run for
                // the additions made here.
                myStatus.StatusChangedEvent += OnStatusChanged;
            }

            public EnablementInfo[] Hits
            {
                get
                {
                    // Until the composite reports Ok, or after disposal, callers get an empty
                    // array rather than partial results.
                    if (myStatus.StatusCode != StatusCode.Ok
                        || mySearches == null)
                    {
                        return new EnablementInfo[0];
                    }

                    ArrayList result = new ArrayList();
                    foreach (LiveEnablementInfoSearch search in mySearches)
                    {
                        result.AddRange(search.Hits);
                    }

                    // Remove the IDs that repeat a dot-delimited ID.  For example,
                    // if we find both ".XYZ" and "XYZ", we remove "XYZ" because it is a
                    // repeat of ".XYZ".   This dot/non-dot values show up when
                    // we have a local library and a remote library both enabled, and we search
                    // the local one first.  The searched one is prepended with a dot and then
                    // when we search the remote site, we get a dupe.
                    ArrayList hitIndicesToRemove = new ArrayList();
                    foreach (EnablementInfo hit in result)
                    {
                        if (hit.ID.StartsWith("."))
                        {
                            string nosym = hit.ID.Substring(1);
                            foreach (EnablementInfo other in result)
                            {
                                if (other.ID == nosym)
                                {
                                    hitIndicesToRemove.Add(result.IndexOf(other));
                                }
                            }
                        }
                    }
                    // Sorting ascending and then removing from the highest index down keeps each
                    // lower index valid. Example: [".XYZ", "ABC", "XYZ"] records index 2 and
                    // leaves [".XYZ", "ABC"].
                    hitIndicesToRemove.Sort();
                    for (int i = hitIndicesToRemove.Count - 1; i >= 0; i--)
                    {
                        result.RemoveAt((int)hitIndicesToRemove[i]);
                    }

                    // traverse backwards since we want to remove entries if necessary
                    for (int i = result.Count - 1; i >= 0; i--)
                    {
                        if (!((EnablementInfo)result[i]).Enabled)
                        {
                            result.RemoveAt(i);
                        }
                    }
                    // Sorts with Compare below, by Description, ignoring case under the invariant
                    // culture, so "apple" and "Apple" compare as equal.
                    result.Sort(this);
                    return (EnablementInfo[])result.ToArray(typeof(EnablementInfo));
                }
            }

            public int Compare(object x, object y)
            {
                EnablementInfo info1 = x as EnablementInfo;
                EnablementInfo info2 = y as EnablementInfo;
                return string.Compare(info1.Description, info2.Description, true, CultureInfo.InvariantCulture);
            }


            /// <summary>
            /// Passes the cancel to every child search in kit order.
            /// </summary>
            public void CancelSearch()
            {
                foreach (LiveEnablementInfoSearch search in mySearches)
                {
                    search.CancelSearch();
                }
            }

            /// <summary>
            /// Detaches each search from the composite and releases its reference count. It then
            /// clears the array, so later status events and Hits calls see the disposed state.
            /// </summary>
            protected override void dispose()
            {
                foreach (LiveEnablementInfoSearch search in mySearches)
                {
                    myStatus.Remove(search);
                    search.DecrementRefCount();
                }
                mySearches = null;
            }

            private void OnStatusChanged(StatusSource source)
            {
                if (mySearches == null)
                {
                    return;
                }
                // While the composite is still Downloading, the status set by the constructor
                // stays as it is; any other composite code is copied onto this object along with
                // its description.
                if (myStatus.StatusCode == StatusCode.Downloading)
                {
                    return;
                }
                SetStatus(myStatus.StatusCode, myStatus.StatusDescription);
            }
        }
    }
}
