/*
 * Builds the set of trade condition codes, and the numeric qualifiers behind each code, from
 * mapping 0 of the session's mapping provider 1. The mapping is requested once the session is
 * connected, either in the constructor or when the kit reports Connected. If the provider has no
 * mapping yet, this object listens for OnMappingChanged. Status starts as Downloading and becomes
 * Ok asynchronously after the codes are extracted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;

using com.dallezo.jmaf;
using com.dallezo.jmaf.mapping;
using com.dallezo.jmafkit.marketcenter;

namespace EvbeRix
{
    public class ELJLiveConditionFlags : SimpleStatusSource, LiveConditionFlags, MappingListener
	{
		ELJKit myKit = null;
        McSession mySession = null;
        MappingProvider myMappingProvider = null;
        /// <summary>
        /// Keys are strings whose part before the first ':' is the qualifier number, and values are
        /// condition names. It stays null until a mapping is received.
        /// </summary>
        private Hashtable myCIDMap = null;
        /// <summary>
        /// Starts empty, so ConditionFlags never returns null before the mapping arrives.
        /// </summary>
        private string[] myCodes = new string[0];

		public ELJLiveConditionFlags(ELJKit kit, McSession session)
            : base(StatusCode.Downloading, new SimpleStatusDescription("Donwnloading"))
        {
			myKit = kit;
            mySession = session;

            if(session != null && session.Connected == true)
            {
                // we are already connected
                RequestMapping();
            }
            else
            {
                // Subscribed only when no connected session exists yet, so the request is deferred
                // until a Connected event.
                myKit.ConnectionStatusChanged += new CommonUtility.ConnectionStatusChangedEvent(OnKitConnectionStatusChanged);
            }
		}

        /// <summary>
        /// Only Connected triggers a request; other status changes are ignored.
        /// </summary>
        private void OnKitConnectionStatusChanged(CommonUtility.IConnectionStatus source, CommonUtility.EConnectionStatus status)
        {
            if (status == CommonUtility.EConnectionStatus.Connected)
            {
                RequestMapping();
            }
        }

        private void RequestMapping()
        {
            // Once a mapping is held, later Connected events do nothing.
            if (myCIDMap != null)
                return;

            myMappingProvider = mySession.GetMappingProviderFor(1);

            myCIDMap = myMappingProvider.GetMappingFor(0);
            if (myCIDMap != null)
            {
                ProcessMapping();
                return;
            }
            myMappingProvider.AddMappingListener(this);
        }

		public string[] ConditionFlags
		{
            get
            {
                return myCodes;
            }
        }

        /// <summary>
        /// Scans every entry whose value equals condition, parses the key part before the first ':'
        /// as an int, and keeps distinct numbers in scan order. For example keys "12:A" and "12:B"
        /// both mapped to "X" give [12]. Before the mapping arrives the result is empty.
        /// </summary>
        public int[] QualifiersFromCondition(string condition)
        {
            if (myCodes == null || myCIDMap == null)
                return new int[0];

            List<int> list = new List<int>();

            IDictionaryEnumerator iter = myCIDMap.GetEnumerator();

            while (iter.MoveNext())
            {
                if (((string)iter.Value) == condition)
                {
                    try
                    {
                        int q = int.Parse(((string)iter.Key).Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries)[0]);
                        if (!list.Contains(q))
                            list.Add(q);
                    }
                    catch
                    {
                        // A key whose leading part is not an integer is traced and skipped, and
                        // the scan goes on.
                        Trace.WriteLine("Invalid qualifier " + iter.Key + "for condition " + condition);
                    }
                }
            }

            return list.ToArray();
        }

        public void OnMappingChanged(int mappingType, int mappingID)
        {
            // Only mapping 0 is used, and other ids are ignored.
            if (mappingID == 0)
            {
                myCIDMap = myMappingProvider.GetMappingFor(0);
                if (myCIDMap != null)
                {
                    ProcessMapping();
                }
            }
        }

        /// <summary>
        /// Collects the distinct values that start with a letter, sorted by the default string
        /// comparer, then stops listening and reports Ok.
        /// </summary>
        private void ProcessMapping()
        {
            SortedSet<string> set = new SortedSet<string>();
            IDictionaryEnumerator iter = myCIDMap.GetEnumerator();
            while (iter.MoveNext())
            {
                if (set.Contains((string)iter.Value) == false)
                {
                    string val = (string)iter.Value;
                    // Empty values and values that start with a digit or a symbol are left out of
                    // the list of codes.
                    if (val.Length > 0 && Char.IsLetter(val[0]))
                        set.Add(val);
                }
            }
            myCodes = set.ToArray();
            myMappingProvider.RemoveMappingListener(this);

            SetStatusAsync(StatusCode.Ok, new SimpleStatusDescription("Ok"));
        }
    }
}
