/*
 * Handles every call made on the TimeSeriesFacet interface when several kits are combined,
 * branching on the reflected method name. Symbol-based queries go to the kit that
 * MultiSymbolSegmenter finds for the symbol. If it finds none, series requests get a containment
 * proxy, and field and session queries go to the resolved kit or the first kit. Setters for
 * chart-wide properties store the value in a static field and push it to the kits, and getters
 * answer from those fields. The update rate is read from the machine registry on first use and
 * written back when set; other methods go to the first kit.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Utility;
using Microsoft.Win32;
using System;
using System.Reflection;

namespace DalleZo.MultiKitHandlers
{
    [MultiFacetHandlerClass(typeof(TimeSeriesFacet))]
    public class MultiTimeSeriesFacet
    {
        /// <summary>
        /// These settings are shared by the whole process; the getters below return these fields
        /// rather than asking any kit.
        /// </summary>
        private static bool ourGaplessIntraday = false;
        private static bool ourUseCloseOnlyForDailyBars = false;
        private static bool ourFixSettleRange = true;
        private static bool ourThrottleTimeSeriesUpdates = true;
        private static int ourTimeSeriesUpdatesPerSecond = 4;

        static MultiTimeSeriesFacet()
        {
            // Only the update rate is loaded from the registry; the other settings keep their
            // defaults, and with no key the rate stays 4.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"Software\DalleZo\Workstation");
            if (key == null)
            {
                return;
            }
            int lUpdatesPerSecond = (int)key.GetValue("TMups", 4);
            // Out-of-range values fall back to 4: a stored 25 or 0 becomes 4, while 10 is kept.
            if (lUpdatesPerSecond < 1 || lUpdatesPerSecond > 20)
            {
                lUpdatesPerSecond = 4;
            }
            ourTimeSeriesUpdatesPerSecond = lUpdatesPerSecond;
            key.Close();
        }

        /// <summary>
        /// Writes the current rate back under HKLM. A security or access failure or a missing key
        /// makes it return quietly, so the setter still completes.
        /// </summary>
        private static void SaveTimeSeriesUpdateRateToRegistry()
        {
            RegistryKey key;
            try
            {
                key = Registry.LocalMachine.OpenSubKey(@"Software\DalleZo\Workstation", true);
            }
            catch (System.Security.SecurityException)
            {
                return;
            }
            catch (UnauthorizedAccessException)
            {
                return;
            }
            if (key == null)
            {
                return;
            }
            int lUpdatesPerSecond = (int)key.GetValue("TMups", 4);
            // Written only when it differs from the stored value, so an unchanged rate causes no
            // registry write.
            if (ourTimeSeriesUpdatesPerSecond != lUpdatesPerSecond)
            {
                key.SetValue("TMups", ourTimeSeriesUpdatesPerSecond);
            }
            key.Close();
        }

        [MultiFacetHandlerMethod(typeof(TimeSeriesFacet))]
        public static Object MultiTimeSeriesFacetHandler(Kit[] kits, MethodInfo method, Object[] parameters)
        {
            if ((method.Name == "GetTimeSeriesFor")
                || (method.Name == "GetHistoryTimeSeriesFor")
                || (method.Name == "GetFieldsFor")
                || (method.Name == "GetDefaultFieldFor")
                || (method.Name == "GetSessionTimes"))
            {

                // Validating symbol to see if it must be resolved
                string lSymbolName = ((SymbolName)parameters[0]).Decoded;

                // When the segmenter names a kit, the call goes straight there with the symbol
                // replaced by the segmenter's form of the name.
                MultiSymbolSegmenter lSegmenter = new MultiSymbolSegmenter(kits, lSymbolName);
                if (lSegmenter.Kit != null)
                {
                    // Valid symbol name do not need resolving
                    parameters[0] = new SymbolName(lSegmenter.SymbolName);
                    // MethodInfo.Invoke wraps any exception the kit throws in a
                    // TargetInvocationException.
                    return method.Invoke(lSegmenter.Kit, parameters);
                }
                else // the symbol needs to be resolved
                {
                    // Series requests return a MultiTimeSeriesSymbolContainmentProxy built from
                    // the same arguments in place of a kit's own series.
                    if (method.Name == "GetTimeSeriesFor")
                    {
                        return new MultiTimeSeriesSymbolContainmentProxy(kits, (SymbolName)parameters[0], (TimeSeriesProperties)parameters[1]);
                    }
                    else if (method.Name == "GetHistoryTimeSeriesFor")
                    {
                        return new MultiTimeSeriesSymbolContainmentProxy(kits,
                            (SymbolName)parameters[0],
                            (TimeSeriesProperties)parameters[1],
                            (DateTime)parameters[2],
                            (DateTime)parameters[3],
                            (int)parameters[4],
                            true);
                    }
                    else
                    {
                        // Initializing resolver
                        if (!MultiSymbolResolver.Instance.IsInitialized)
                        {
                            MultiSymbolResolver.Instance.Init(kits);
                        }

                        // Finding the kit containing the symbol
                        SymbolResolver lResolver = MultiSymbolResolver.Instance.GetResolverFor((SymbolName)parameters[0]);
                        // These queries answer at once: a symbol that is unresolved, or resolved
                        // to no kit, is sent to the first kit.
                        Kit lKit = lResolver.Resolved && (lResolver.ResolvedToKit != null) ? lResolver.ResolvedToKit : kits[0];
                        // The resolver served only this lookup, so its reference is released right
                        // away.
                        lResolver.DecrementRefCount();
                        return method.Invoke(lKit, parameters);
                    }
                }
            }
            else if (method.Name == "get_GaplessIntraday")
            {
                return ourGaplessIntraday;
            }
            else if (method.Name == "set_GaplessIntraday")
            {
                // Every kit is cast to TimeSeriesFacet here and in the next two setters, while the
                // throttle and rate setters skip kits that do not implement it.
                ourGaplessIntraday = (bool)parameters[0];
                // sets gaplessIntraday property in all kits since it is chart specific.
                foreach (Kit lKit in kits)
                    ((TimeSeriesFacet)lKit).GaplessIntraday = ourGaplessIntraday;
                return null;
            }
            else if (method.Name == "get_UseCloseOnlyForDailyBars")
            {
                return ourUseCloseOnlyForDailyBars;
            }
            else if (method.Name == "set_UseCloseOnlyForDailyBars")
            {
                ourUseCloseOnlyForDailyBars = (bool)parameters[0];
                foreach (Kit lKit in kits)
                    ((TimeSeriesFacet)lKit).UseCloseOnlyForDailyBars = ourUseCloseOnlyForDailyBars;
                return null;
            }
            else if (method.Name == "get_FixSettleRange")
            {
                return ourFixSettleRange;
            }
            else if (method.Name == "set_FixSettleRange")
            {
                ourFixSettleRange = (bool)parameters[0];
                foreach (Kit lKit in kits)
                    ((TimeSeriesFacet)lKit).FixSettleRange = ourFixSettleRange;
                return null;
            }
            else if (method.Name == "get_ThrottleTimeSeriesUpdates")
            {
                return ourThrottleTimeSeriesUpdates;
            }
            else if (method.Name == "set_ThrottleTimeSeriesUpdates")
            {
                ourThrottleTimeSeriesUpdates = (bool)parameters[0];
                foreach (Kit lKit in kits)
                    if (lKit is TimeSeriesFacet)
                        ((TimeSeriesFacet)lKit).ThrottleTimeSeriesUpdates = (bool)parameters[0];
                return null;
            }
            else if (method.Name == "get_TimeSeriesUpdatesPerSecond")
            {
                return ourTimeSeriesUpdatesPerSecond;
            }
            else if (method.Name == "set_TimeSeriesUpdatesPerSecond")
            {
                ourTimeSeriesUpdatesPerSecond = (int)parameters[0];
                // The new rate is saved to the registry before it is pushed to the kits.
                SaveTimeSeriesUpdateRateToRegistry();
                foreach (Kit lKit in kits)
                    if (lKit is TimeSeriesFacet)
                        ((TimeSeriesFacet)lKit).TimeSeriesUpdatesPerSecond = (int)parameters[0];
                return null;
            }
            else
            {
                // Any other facet member is answered by the first kit alone.
                return method.Invoke(kits[0], parameters);
            }
        }
    }
}
