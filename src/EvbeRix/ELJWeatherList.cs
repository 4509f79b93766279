/*
 * Expands one weather-list pattern string into a fixed list of symbols, each wrapped as an
 * ELJWeatherListItem and exposed through IFuturesChain. The constructor calls GetSymbols once. An
 * empty result marks the list as an error with "No Data" and leaves IsReady false; otherwise
 * IsReady becomes true. In both cases StatusChanged is raised through MessageQueuePoster rather
 * than from inside the constructor. Nothing is subscribed, so the list never changes after
 * construction and Dispose has no work.
 */
using DalleZo.Avalanche;
using DalleZo.Utility;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace EvbeRix
{
    public class ELJWeatherList : IFuturesChain
    {
        public event EventHandler StatusChanged;

        /// <summary>
        /// Groups are: 1 the prefix; 2 the mode (mr, fdd, fdh or fcd, any case); 3 an optional
        /// repeated cycle tag such as _00z; 4 the model; 5 the optional range, with 6 its start and
        /// 7 its end. Because group 3 repeats, only its last repetition is captured.
        /// </summary>
        private static string weatherAutoList = @"^([A-Za-z0-9_.]{1,}) {1,}((?i)mr|fdd|fdh|fcd)!((?i)_\d\dz){0,}-((?i)gfs|gefs|ece|ecm)( {1,}([0-9]{0,})-([0-9]{0,})){0,}$";

        #region data members...

        ELJKit myParent;
        string myRoot;

        bool myIsError;
        bool myIsReady;
        string myErrorMessage;

        List<ELJWeatherListItem> myItems = new List<ELJWeatherListItem>();

        #endregion

        #region construction...
        public ELJWeatherList(ELJKit parent, string root)
        {
            myParent = parent;
            myRoot = root;
            string[] symbols = GetSymbols(root);
            if (symbols.Length == 0)
            {
                this.myIsError = true;
                myErrorMessage = "No Data";
                // No handler can be attached before the constructor returns, so raising the event
                // inline would reach nobody; the call is queued instead.
                MessageQueuePoster.Post(new Action(this.FireStatusChanged));
                return;
            }

            foreach(string s in symbols)
                myItems.Add(new ELJWeatherListItem(s));

            myIsReady = true;
            MessageQueuePoster.Post(new Action(this.FireStatusChanged));
        }

        private void FireStatusChanged()
        {
            StatusChanged?.Invoke(this, null);
        }

        private string[] GetSymbols(string symbol)
        {
            List<string> symbols = new List<string>();

            // A string that does not match yields an empty array, which the constructor reports as
            // No Data.
            if (!Regex.IsMatch(symbol, weatherAutoList))
                return new string[0];

            // The pattern is anchored at both ends, so each Replace swaps the whole input for the
            // text of the one referenced group.
            string pref = Regex.Replace(symbol, weatherAutoList, "$1");
            string mod = Regex.Replace(symbol, weatherAutoList, "$2");
            string dd = Regex.Replace(symbol, weatherAutoList, "$3");
            string model = Regex.Replace(symbol, weatherAutoList, "$4");
            int fmin;
            // A missing start or end leaves its group empty, so TryParse fails and that bound
            // stays open: -1 below, int.MaxValue above. For example, "5-" gives 5 to int.MaxValue.
            if (!int.TryParse(Regex.Replace(symbol, weatherAutoList, "$6"), out fmin))
                fmin = -1;
            int fmax;
            if (!int.TryParse(Regex.Replace(symbol, weatherAutoList, "$7"), out fmax))
                fmax = int.MaxValue;

            // Reversed bounds are swapped only when both were given.
            if( fmin > fmax && fmax != int.MaxValue)
            {
                int t = fmin;
                fmin = fmax;
                fmax = t;
            }

            if ("mr".Equals(mod, StringComparison.InvariantCultureIgnoreCase))
            { 
                if( fmin < 0 && fmax == int.MaxValue && string.IsNullOrEmpty(dd) )
                { 
                    //mr = Monthly Seasonal model run, all cycles, all available models
                    // e.g. ES mr0!_00z-gfs, ES mr0!_06z-gfs, ES mr0!_12z-gfs, ES mr0!_18z-gfs

                    symbols.Add(pref + " " + mod + "0!_00Z-" + model);
                    // This default expansion writes the cycle tags with an uppercase Z, while the
                    // other branches copy the mode and tag exactly as typed.
                    symbols.Add(pref + " " + mod + "0!_06Z-" + model);
                    symbols.Add(pref + " " + mod + "0!_12Z-" + model);
                    symbols.Add(pref + " " + mod + "0!_18Z-" + model);
                } 
                else
                { 
                    // A range or a cycle tag switches to numbered runs starting at 0, capped at
                    // 100. For example, "ES mr!_12z-gfs" with no range gives ES mr0!_12z-gfs
                    // through ES mr100!_12z-gfs, 101 symbols.
                    for (int i = Math.Max(0, fmin); i <= Math.Min(100, fmax); i++)
                    { 
                        symbols.Add(pref + " " + mod + i.ToString() + "!" + dd + "-" + model);
                    }
                }
            }
            else if ("fdd".Equals(mod, StringComparison.InvariantCultureIgnoreCase) || "fcd".Equals(mod, StringComparison.InvariantCultureIgnoreCase))
            {
                // Steps start at 1 and are capped at 16. For example, "ES fdd!-gfs 3-20" gives ES
                // fdd3!-gfs through ES fdd16!-gfs, 14 symbols; a range lying wholly above the cap
                // yields nothing and so No Data.
                for (int i = Math.Max(1, fmin); i <= Math.Min(16, fmax); i++)
                {
                    symbols.Add(pref + " " + mod + i.ToString() + "!" + dd + "-" + model);
                }
            }
            else if ("fdh".Equals(mod, StringComparison.InvariantCultureIgnoreCase))
            {
                // Same scheme as above, with a cap of 385.
                for (int i = Math.Max(1, fmin); i <= Math.Min(385, fmax); i++)
                {
                    symbols.Add(pref + " " + mod + i.ToString() + "!" + dd + "-" + model);
                }
            }
            
            return symbols.ToArray();

        }
        #endregion
        #region interface IFuturesChain...

        /// <summary>
        /// Valid indexes run from 0 to Count-1; on the No Data path the list is empty.
        /// </summary>
        public IFuturesChainItem this[int index]
        {
            get { return myItems[index]; }
        }

        public int Count
        {
            get { return myItems.Count; }
        }

        public string ErrorMessage
        {
            get { return myErrorMessage; }
        }

        public bool IsError
        {
            get { return myIsError; }
        }

        public bool IsReady
        {
            get { return myIsReady; }
        }

        public string Root
        {
            get { return myRoot; }
        }
        #endregion
        #region interface IDisposable...
        public void Dispose()
        {
            //nothing to do... as there are currently no subscriptions
        }
        #endregion
    }
}
