/*
 * Sends one symbol lookup request to a search server as an HTTP POST and turns the JSON reply into
 * facet groups and a flat list of symbol hits. A query is built in one of two ways. A facet query
 * fetches the facet list and rebuilds the static search URL that all instances share. A search
 * query appends the escaped text and paging values to that URL when it is constructed, so it only
 * sees a group list from a facet query that finished earlier. Submit starts the asynchronous
 * upload, and OnUploadDataCompleted either parses the reply or resubmits, for at most three
 * attempts. Every outcome except cancellation ends by raising LookupComplete, after which
 * listeners read Groups, Results or ErrorDesc.
 */
#region Using directives

using System;
using System.Net;
using System.ComponentModel;
using System.Text;
using System.Timers;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche;
using DalleZo.Avalanche.SymbolSearch;
using System.Diagnostics;
using DalleZo.Utility;

#endregion
namespace DalleZo.Avalanche.SymbolSearch
{
	/// <summary>
	/// One facet group of a reply; Subgroups and Hits are built from the same sorted list, so the
	/// hit count at index i belongs to the subgroup at index i.
	/// </summary>
	public class SLGroup
	{	
		public SLGroup( string name, string[] subgroups, string[] hits)
		{
			Name = name;
			Subgroups = subgroups;
			Hits = hits;
		}

		public readonly string Name;
		public readonly string[] Subgroups;
		public readonly string[] Hits;
	}

	/// <summary>
	/// One symbol hit; name, exchange and type missing from the reply are stored as empty strings,
	/// while the symbol is always present because entries without "t" are skipped.
	/// </summary>
	public class SLResult
	{
		public SLResult( string symbol, string symType, string exchange, string name)
		{
			Symbol = symbol;
			SymType = symType;
			Exchange = exchange;
			Name = name;
		}

		public readonly string Symbol;
		public readonly string SymType;
		public readonly string Exchange;
		public readonly string Name;
	}

	/// <summary>
	/// Main class that encapsulates a query for Symbol Lookup
	/// </summary>
	public class SymbolLookupQuery
	{
		/// <summary>
		/// Raised when a lookup ends with parsed data or after the retries run out, never on
		/// cancellation; handlers run on whatever thread WebClient completes on, since Submit
		/// clears the synchronization context.
		/// </summary>
		internal event LookupCompleteDelegateInternal LookupComplete;

		/// <summary>
		/// Build query for a specific request
		/// </summary>
		/// <param name="query">Text to search</param>
		/// <param name="filter">Facet filter to apply to search, pass in null or empty for no filter</param>
		/// <param name="start">Start off showing results from this row</param>
		/// <param name="rows">Request this number of rows</param>
		/// <param name="isInitial">Is this an initial request from the user requesting all groups expanded</param>
		public SymbolLookupQuery( string query, string filter, int start, int rows, bool isInitial = false)
		{
			// The text is trimmed before escaping, so leading and trailing spaces never reach the
			// server; a null query throws here.
			myQuery = query.Trim();
			myFilter = filter;
			myStartRow = start;
			myRequestedRows = rows;

			// The URL is taken from the static ourSearchURL now, so later SearchServer changes or
			// facet queries do not affect this instance; for example text "a b", start 0 and rows
			// 20 append "&s=a%20b&start=0&rows=20".
			myQueryURL = ourSearchURL + "&s=" + Uri.EscapeDataString(myQuery) + "&start=" + start.ToString() + "&rows=" + rows.ToString();
			myRetries = 0;
			myFacetQuery = false;
			myInitialQuery = isInitial;
		}

		/// <summary>
		/// Build query for getting initial list of all facets, will reset static facets list
		/// </summary>
		/// <param name="facetQuery">Must be true</param>
		public SymbolLookupQuery( bool facetQuery)
		{
			CommonUtility.Param.Check( facetQuery);
			myFacetQuery = true;
			myInitialQuery = false;

			// This URL has no '?', so Submit posts it as is with the filter as the body, and the
			// filter is null here, which gives an empty body.
			myQueryURL = ourSearchServer + ourFacetsPath;
			myRetries = 0;

			myFilter = null;
			// -1 marks paging as not applicable to a facet query.
			myStartRow = myRequestedRows = -1;
		}

		/// <summary>
		/// Submit the queury to the server, it might take a while for this call to return
		/// completed event will sent at the end
		/// </summary>
		public void Submit()
		{
			// Submit is also called again for retries, so the previous client is disposed first to
			// keep one client and one completion handler per query.
			if ( myWebClient != null)
			{
				myWebClient.Dispose();
				myWebClient = null;
			}

			Trace.WriteLine( "SL Query: " + myQueryURL.ToString());
			// The filter is logged without a leading '&', in the form it is sent when the URL has
			// no query string.
			Trace.WriteLine( "SL Filter: " + ( (string.IsNullOrEmpty( myFilter)) ? "" : 
				( myFilter.StartsWith( "&") ? myFilter.Substring( 1) : myFilter ) ) );
            CommonUtility.Logger.Log.Debug( "SL Query: " + myQueryURL.ToString());
            CommonUtility.Logger.Log.Debug( "SL Filter: " + ((string.IsNullOrEmpty( myFilter)) ? "" :
				(myFilter.StartsWith( "&") ? myFilter.Substring( 1) : myFilter)));

			myWebClient = new WebClient();
			myWebClient.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded; charset=UTF-8";
			myWebClient.UploadDataCompleted += new UploadDataCompletedEventHandler( OnUploadDataCompleted);

			if ( !string.IsNullOrWhiteSpace( ourApiKey))
			{
				myWebClient.Headers[ HttpRequestHeader.Authorization] = "IDDS1 apikey=" + ourApiKey;
			}

			// Clearing the current context means WebClient captures a default context and raises
			// its completion event on a thread-pool thread instead of marshaling it back to the
			// caller's thread.
			AsyncOperationManager.SynchronizationContext = null;

			// WebClient doesn't like query strings on urls, pull them out
			int qmark = myQueryURL.IndexOf( "?");
			if ( qmark < 0)
			{
				// With no query string, the body is just the filter with a leading '&' dropped, or
				// empty when there is no filter.
				myWebClient.UploadDataAsync( new Uri( myQueryURL), "POST", Encoding.UTF8.GetBytes( ( string.IsNullOrEmpty( myFilter)) ? "" :
					( myFilter.StartsWith( "&") ? myFilter.Substring( 1) : myFilter ) ) );
			}
			else
			{
				// The parameters after '?' move into the POST body, and the filter is joined with
				// exactly one '&': a URL ending in "?group=type&s=ibm" with filter "exchange=X"
				// posts the body "group=type&s=ibm&exchange=X" to the part before '?'.
				string query = myQueryURL.Substring( qmark + 1) + 
					((string.IsNullOrEmpty( myFilter)) ? "" :
						(myFilter.StartsWith( "&") ? myFilter : "&" + myFilter ));
				myWebClient.UploadDataAsync( new Uri( myQueryURL.Substring( 0, qmark)), "POST", 
					Encoding.UTF8.GetBytes( query));
			}
		}

        /// <summary>
        /// Cancel any on-going data submissions to lookup server
        /// </summary>
		public void Abort()
		{
			if ( myWebClient != null)
			{
				// The completion event then arrives with Cancelled set, which
				// OnUploadDataCompleted ignores, so no LookupComplete follows an Abort.
				myWebClient.CancelAsync();
			}
		}

        /// <summary>
        /// Invoked when query results are available
        /// </summary>
        private void OnUploadDataCompleted( object sender, UploadDataCompletedEventArgs e )
		{
             CommonUtility.Logger.Log.Debug(" OnUploadDataCompleted - Start");
            // Cancelled completions return before touching the error text, the retry count or the
            // results.
            if ( e.Cancelled){
                return;
                
            }
			myErrorDesc = null;
			// An empty body is treated as a failure just like a transport error; e.Result is only
			// read when there is no error.
			if ( e.Error != null || e.Result.Length == 0)
			{
				string errorText = ( e.Error != null) ? e.Error.ToString() : "empty reply";
				Trace.WriteLine( "SLQ: Error getting data: " + errorText);
				        CommonUtility.Logger.Log.Debug(" SLQ: Error getting data: " + errorText);

				if ( e.Error is WebException)
				{
					WebExceptionStatus st = ( ( WebException)e.Error).Status;
					Trace.WriteLine( "SLQ Error: WebException, status = " + st.ToString());
				        CommonUtility.Logger.Log.Debug(" SLQ Error: WebException, status = " + st.ToString());

					// HTTP error statuses and server protocol violations are not retried: the
					// counter is pushed past the limit so the check below gives up at once, and
					// only ProtocolError gets the refine-your-search message.
					if ( st == WebExceptionStatus.ProtocolError || st == WebExceptionStatus.ServerProtocolViolation)
					{
						if ( st == WebExceptionStatus.ProtocolError)
							myErrorDesc = "Too many items selected, please refine your search criteria";
						myRetries = 100;	// no sense to retry
					}
				}

				// Three attempts in all: the first two failures resubmit, and the third gives up;
				// the parse-failure path below uses the same counter.
				if ( ++myRetries >= 3)
				{
					Trace.WriteLine( "SLQ: Giving up getting data");
				        CommonUtility.Logger.Log.Debug(" SLQ: Giving up getting data");

					// A message set above takes precedence; otherwise the exception message or a
					// generic text is used.
					if ( myErrorDesc == null)
						myErrorDesc = ( e.Error != null) ? e.Error.Message : "Invalid response from the server, please try again";

					myWebClient.Dispose();
					myWebClient = null;
					// Null Results tells the listener the lookup failed, and on this path
					// ErrorDesc carries the reason.
					myResults = null;
					if ( LookupComplete != null)
						LookupComplete();
				}
				else
					Submit();
				return;
			}

			string data = Encoding.ASCII.GetString( e.Result);

			try
			{
				// Any malformed reply, such as non-object JSON, a missing key or a wrong value
				// type, throws and lands in the catch below, which resubmits or gives up.
				Dictionary<string, object> d = fastJSON.JSON.Instance.Parse( data) as Dictionary<string, object>;
				if ( d == null)
					throw new Exception();

				if ( myFacetQuery)
				{
				        CommonUtility.Logger.Log.Debug(" OnUploadDataCompleted:Facet");
					if ( !d.ContainsKey( "facets"))
						throw new Exception();

					List<string> facets = new List<string>();
					// Duplicates are dropped while keeping the server's order, and "path" is
					// always appended as the last facet.
					foreach( string f in d[ "facets"] as System.Collections.ArrayList)
					{
						if ( !facets.Contains( f))
							facets.Add( f);
					}

					facets.Add( "path");
					ourFacets = facets.ToArray();

					// Replaces the shared search path and URL used by every query built
					// afterwards; for facets "type" and "exchange" the path becomes
					// "/search?group=type&group=exchange&group=path", without the filter operator
					// parameter of the initial path.
					ourSearchPath = "/search?group=" + string.Join( "&group=", ourFacets);
					ourSearchURL = ourSearchServer + ourSearchPath;
					if ( LookupComplete != null)
						LookupComplete();

					return;
				}

				// looking at actual results now
			        CommonUtility.Logger.Log.Debug(" OnUploadDataCompleted:Data");
				if ( !d.ContainsKey( "numFound"))
					throw new Exception();
				if ( !d.ContainsKey( "offset"))
					throw new Exception();
				if ( !d.ContainsKey( "size"))
					throw new Exception();
				if ( !d.ContainsKey( "groups"))
					throw new Exception();
				if ( !d.ContainsKey( "results"))
					throw new Exception();

				// The counts are expected as JSON strings; a value of another type becomes null,
				// int.Parse throws, and the reply is handled as malformed.
				string numFound = d[ "numFound"] as string;
				string offset = d[ "offset"] as string;
				string size = d[ "size"] as string;
				myTotalFound = int.Parse( numFound);
				myOffset = int.Parse( offset);
				myResSize = int.Parse( size);

				List<SLGroup> groups = new List<SLGroup>();
				Dictionary<string, object> gs = d[ "groups"] as Dictionary<string, object>;
				if ( gs == null)
					throw new Exception();
				
				// Groups come out in ourFacets order, and facets the reply does not include
				// produce no group.
				foreach( var facetType in ourFacets)
				{
					if ( gs.ContainsKey( facetType))
					{
						// The first letter is upper-cased and the rest lower-cased, so "EXCHANGE"
						// becomes "Exchange".
						string caption = facetType[0].ToString().ToUpperInvariant() + facetType.Substring(1).ToLowerInvariant();
						var items = ((Dictionary<string, object>)gs[facetType]).ToList();
						switch (facetType.ToLowerInvariant())
						{
						case "month":
							// currently, these are in no particular order, just need to sort them
							items.Sort((first, second) =>
							{
								// Initial queries ignore hit counts so the order stays fixed;
								// other queries sort by descending hits (second before first),
								// with ties settled by month order.
								int hitc = myInitialQuery ? 0 : CompareHits(second.Value, first.Value);
								if (hitc != 0)
									return hitc;
								return CompareMonths(first.Key, second.Key);
							});
							break;
						case "type":
							// currently, these are in no particular order, just need to sort them
							items.Sort((first, second) =>
							{
								// Same hit rule as for months, with ties settled by the fixed type
								// ranking in CompareTypes.
								int hitc = myInitialQuery ? 0 : CompareHits(second.Value, first.Value);
								if (hitc != 0)
									return hitc;
								return CompareTypes(first.Key, second.Key);
							});
							break;
						case "exchange":
							// Exchange subgroups are not sorted and keep the order the parsed
							// dictionary yields.
							break;
						default:
							items.Sort((first, second) =>
							{
								// Other facets use the same hit rule, with ties settled by
								// ordinal-culture string comparison of the subgroup names.
								int hitc = myInitialQuery ? 0 : CompareHits(second.Value, first.Value);
								if (hitc != 0)
									return hitc;
								return first.Key.CompareTo(second.Key);
							});
							break;
						}

						groups.Add(new SLGroup(
							caption,
							items.Select(i => i.Key).ToArray(),
							items.Select(i => i.Value.ToString()).ToArray()));
					}
				}
				myGroups = groups.ToArray();

				System.Collections.ArrayList rsts = d[ "results"] as System.Collections.ArrayList;
				if ( rsts == null)
					throw new Exception();

				List<SLResult> results = new List<SLResult>();
				// Every results entry must be a JSON object, otherwise the cast throws into the
				// catch; entries without "t" are skipped.
				foreach (Dictionary<string, object> res in rsts)
				{
					if ( res.ContainsKey( "t"))
					{
						string name = (res.ContainsKey( "d")) ? res[ "d"].ToString() : "";
						string exch = (res.ContainsKey( "e")) ? res[ "e"].ToString() : "";
						string type = (res.ContainsKey( "type")) ? res["type"].ToString() : "";

						results.Add( new SLResult( res[ "t"].ToString(), type, exch, name));
					}
        }
				myResults = results.ToArray();
				 CommonUtility.Logger.Log.Debug(" OnUploadDataCompleted:myGroups.Count=" + myGroups.Count() + " myResults.Count=" + myResults.Count() );

			}
			catch(Exception exc)
			{
				Trace.WriteLine( "SAC: Error parsing reply");
				        CommonUtility.Logger.Log.Debug(" SAC: Error parsing reply. Exception="+exc.ToString());

				if ( ++myRetries >= 3)
				{
					Trace.WriteLine( "SAC: Giving up getting data");
					        CommonUtility.Logger.Log.Debug(" SAC: Giving up getting data");

					myWebClient.Dispose();
					myWebClient = null;
					myResults = null;
					if ( LookupComplete != null)
						LookupComplete();
				}
				else
				{
					Submit();
        }
				return;
			}

			// Reached only after a successful parse of a search reply.
			if ( LookupComplete != null)
				LookupComplete();
		}

		/// <summary>
		/// Hit values are trimmed and parsed as integers, and unparsable values count as 0; "12"
		/// against "5" returns 7.
		/// </summary>
		private int CompareHits(object h1, object h2)
		{
			int n1 = 0, n2 = 0;
			int.TryParse(h1.ToString().Trim(), out n1);
			int.TryParse(h2.ToString().Trim(), out n2);
			return n1 - n2;
		}

		/// <summary>
		/// Months are ranked by their first three letters, so "March" maps to index 2; unrecognised
		/// names get -1 and sort before January.
		/// </summary>
		private int CompareMonths(string m1, string m2)
		{
			var months = new string[] { "jan", "feb", "mar", "apr", "may", "jun", "jul", "aug", "sep", "oct", "nov", "dec" };
			var i1 = Array.IndexOf(months, m1.Trim().ToLowerInvariant().Substring(0, 3));
			var i2 = Array.IndexOf(months, m2.Trim().ToLowerInvariant().Substring(0, 3));
			return i1 - i2;
		}

		/// <summary>
		/// Types are matched by prefix in the listed order, so "future option" is tested before
		/// "future"; the ranks are future 0, future option 1, cash energy 2, spread 3, index 4,
		/// forex 5, and anything else 100, which sorts last.
		/// </summary>
		private int CompareTypes(string t1, string t2)
		{
			var types = new string[] { "future option", "future", "cash energy", "spread", "index", "forex" };
			var values = new int[] {    1,              0,          2,             3,        4,       5 };
			var i1 = 100;
			var i2 = 100;
			for(int i = 0; i < types.Length; ++i)
			{
				if (t1.Trim().ToLowerInvariant().StartsWith(types[i]))
				{
					i1 = values[i];
					break;
				}
			}
			for (int i = 0; i < types.Length; ++i)
			{
				if (t2.Trim().ToLowerInvariant().StartsWith(types[i]))
				{
					i2 = values[i];
					break;
				}
			}
			return i1 - i2;
		}
		public string Query { get { return myQuery; } }
		public string Filter { get { return myFilter; } }
		public SLGroup[] Groups { get { return myGroups; } }
		public SLResult[] Results { get { return myResults; } }
		/// <summary>
		/// Null until a facet query has completed.
		/// </summary>
		public static string[] Facets { get { return ourFacets; } }
		public int ReqRows { get { return myRequestedRows; } }
		public int StartRow { get { return myStartRow; } }
		public int ResSize { get { return myResSize; } }
		public int Offset { get { return myOffset; } }
		public int TotalFound { get { return myTotalFound; } }
		public string ErrorDesc { get { return myErrorDesc; } }

		/// <summary>
		/// Setting the server rebuilds the shared search URL from the current search path, so the
		/// group list from a facet query is kept; only queries constructed afterwards use it.
		/// </summary>
		public static string SearchServer { get
		{
			return ourSearchServer;
		} set
			{
				ourSearchServer = value;
				ourSearchURL = ourSearchServer + ourSearchPath;
			} }

		/// <summary>
		/// When non-blank, Submit sends this in the Authorization header, and it is read on each
		/// Submit, so retries pick up a change.
		/// </summary>
		public static string APIKey { get { return ourApiKey; } set { ourApiKey = value; } }

		private static string ourSearchServer = "http://lookup.searchhost.example";
		private static string ourApiKey = "YOUR_API_KEY";
		private static string ourSearchPath = "/search?filter.operator.OR=path,exchange&group=type&group=exchange&group=classification&group=root&group=market";
		private static string ourFacetsPath = "/facets";
		private static string ourSearchURL = "http://lookup.dev.searchhost.example:8082/search?group=type&group=exchange&group=classification&group=root&group=market";
		private static string[] ourFacets = null;

		private SLGroup[] myGroups;
		private SLResult[] myResults;
		private string myQuery;
		private string myFilter;
		private string myErrorDesc;
		private int myStartRow;
		private int myRequestedRows;
		private int myTotalFound;
		private int myOffset;
		private int myResSize;
		private string myQueryURL;
		private bool myFacetQuery;
		private bool myInitialQuery;

		private WebClient myWebClient;
		/// <summary>
		/// Counts failed attempts from both transport and parse failures and is never reset after
		/// construction.
		/// </summary>
		private int myRetries;
	}
}
