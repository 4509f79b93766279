/*
 * Stores named time templates and manages them through one shared manager. Each template is a list
 * of entries that says, for one bar interval, how many bars or days to use and which time of day
 * or sessions apply. TimeTemplatesCollection converts the whole set to and from an XML string.
 * TimeTemplatesManager reads that string from disk and writes it back, trying a file in the user's
 * application data folder before one beside the executable. Lookups go by template name, then by
 * an Aggregation's interval through GetEntryForAggregation. Transient templates each get a fresh
 * GUID as their name and hold one entry; they live in a separate collection that lookups search
 * after the persistent one and that SaveTemplatesData does not write.
 */
using CommonUtility;
using DalleZo.Utility.Serialization;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
	/// <summary>
	/// A class to hold time templates.
	/// </summary>
	public class TimeTemplate
	{
		private string myName;
		/// <summary>
		/// Entries hands out this same list, so callers add entries to it directly rather than
		/// through a method of this class.
		/// </summary>
		private ArrayList myEntries = new ArrayList();

		public TimeTemplate(string name)
		{
			myName = name;
		}

		public string Name
		{
			get
			{
				return myName;
			}
			set
			{
				myName = value;
			}
		}

		public int EntriesCount
		{
			get
			{
				return myEntries.Count;
			}
		}


		/// <summary>
		/// Returns null rather than throwing when the index is out of range, and also when the
		/// stored item is not a TimeTemplateEntry.
		/// </summary>
		public TimeTemplateEntry GetAt(int i)
		{
			if( i < 0 || i >= myEntries.Count )
				return null;
			return myEntries[i] as TimeTemplateEntry;
		}

		public System.Collections.ArrayList Entries
		{
			get
			{
				return myEntries;
			}
		}

		/// <summary>
		/// Two templates match when their names and entry counts are equal and every entry here has
		/// a value-equal entry in t, found through ContainsEntry and TimeTemplateEntry.IsEqual.
		/// Entry order does not matter.
		/// </summary>
		public bool IsEqual(TimeTemplate t)
		{
			if( t == null )
				return false;
			if( Name != t.Name )
				return false;
			if( EntriesCount != t.EntriesCount )
				return false;
			foreach( TimeTemplateEntry entry in myEntries )
			{
				if( t.ContainsEntry(entry) == false )
					return false;
			}
			return true;
		}

		/// <summary>
		/// Builds each copy with the seven-argument constructor, so cloned entries keep the
		/// interval, bars, times and session settings. They have Date left at DateTime.MinValue and
		/// IsTransient false, whatever the source entry held.
		/// </summary>
		public TimeTemplate Clone()
		{
			// Cloning the template .
			TimeTemplate clonedTimeTemplate = new TimeTemplate(this.Name);
			foreach (TimeTemplateEntry entry in myEntries)
			{
				clonedTimeTemplate.Entries.Add(new TimeTemplateEntry(entry.Interval, entry.NumBars, entry.UsesBars, entry.StartTime, entry.EndTime, entry.ForceUtcTimes, entry.AutoSessions));
			}
			return clonedTimeTemplate;
		}

		/// <summary>
		/// Returns an entry this template is composed of, which is used by the specified Aggregation.
		/// </summary>
		/// <param name="ag">Specified Aggregation.</param>
		/// <returns>Found entry.</returns>
		public TimeTemplateEntry GetEntryForAggregation(Aggregation ag)
		{
			// Turns the aggregation into the interval code that entries store. Intraday uses its
			// minute count, for example 5 for 5-minute bars. An aggregation type not listed below
			// leaves the code at 0.
			int agInterval = 0;
			switch (ag.AggregationType)
			{
				case AggregationType.Intraday:
					agInterval = ag.IntradayMinutes;
					break;
				case AggregationType.Daily:
					agInterval = (int)ETimeTemplateIntervals.ETTIDaily;
					break;
				case AggregationType.Weekly:
				case AggregationType.WeeklyAverage:
					agInterval = (int)ETimeTemplateIntervals.ETTIWeekly;
					break;
				case AggregationType.Monthly:
				case AggregationType.MonthlyAverage:
					agInterval = (int)ETimeTemplateIntervals.ETTIMonthly;
					break;
				case AggregationType.Tick:
					agInterval = (int)ETimeTemplateIntervals.ETTITick;
					break;
				case AggregationType.BidsAsksAndTrades:
					agInterval = (int)ETimeTemplateIntervals.ETTIBidAskTrades;
					break;
			}

			// An entry with Interval 0 is the fallback and is never returned by the exact match
			// below. If several entries have Interval 0, the last one wins. The first entry whose
			// interval equals the code is returned at once.
			TimeTemplateEntry defaultEntry = null;
			foreach (TimeTemplateEntry templateEntry in myEntries)
			{
				if (templateEntry.Interval == 0)
				{
					defaultEntry = templateEntry;
					continue;
				}
				if (templateEntry.Interval == agInterval)
				{
					return templateEntry;
				}
			}
			// Not found an entry with this interval.
			// For Intraday return default entry - can be null too,
			// otherwise return null.
			return agInterval > 0 ? defaultEntry : null ;
		}

		/// <summary>
		/// Compares by value with TimeTemplateEntry.IsEqual rather than by reference, and returns
		/// false for an empty template or a null entry.
		/// </summary>
		private bool ContainsEntry(TimeTemplateEntry te)
		{
			if (EntriesCount == 0 || te == null)
			{
				return false;
			}

			foreach (TimeTemplateEntry entry in myEntries)
			{
				if (entry.IsEqual(te))
				{
					return true;
				}
			}

			return false;
		}
	}

	/// <summary>
	/// Describes one interval's part of a template. NumBars is the amount to load, counted in bars
	/// or ticks when UsesBars is set and in days otherwise; 0 means dynamic. StartTime and EndTime
	/// are minutes after midnight, or the entry uses automatic sessions. Interval 0 marks the
	/// template's fallback entry.
	/// </summary>
	[Serializable]
	public class TimeTemplateEntry : ISerializable
	{
		private int myInterval;
		private int myNumBars;
		private bool myUsesBars;
		private bool myForceUtcTimes;
		private int myStartTime;
		private int myEndTime;
		private EAutoSessions myAutoSessions;
		private bool myIsTransient;
		/// <summary>
		/// Only the date constructor and deserialization set this; entries built from intervals
		/// keep DateTime.MinValue.
		/// </summary>
		private DateTime myDate = DateTime.MinValue;

		public TimeTemplateEntry(int interval, int nBars, bool usesBars, int startTime, int endTime, bool forceUtcTimes, EAutoSessions autoSessions)
		{
			myInterval = interval;
			myStartTime = startTime;
			myEndTime = endTime;
			myForceUtcTimes = forceUtcTimes;
			myNumBars = nBars;
			myUsesBars = usesBars;
			myAutoSessions = autoSessions;
		}
		/// <summary>
		/// Builds a transient bid/ask/trades entry for one date; ForceUtcTimes keeps its default of
		/// false.
		/// </summary>
		public TimeTemplateEntry(DateTime date, int startTime, int endTime)
		{
			myInterval = (int)ETimeTemplateIntervals.ETTIBidAskTrades;
			myDate = date;
			myStartTime = startTime;
			myEndTime = endTime;
			myNumBars = 0;
			myUsesBars = false;
			myAutoSessions = EAutoSessions.EASNone;
			myIsTransient = true;
		}

		/// <summary>
		/// Writes only Date, StartTime and EndTime, because the deserializing constructor rebuilds
		/// every other field as a transient bid/ask/trades entry.
		/// </summary>
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("Date", myDate);
			info.AddValue("StartTime", myStartTime);
			info.AddValue("EndTime", myEndTime);
		}

		/// <summary>
		/// Restores the same state the date constructor gives, so serialization round-trips only
		/// transient date entries faithfully.
		/// </summary>
		public TimeTemplateEntry(SerializationInfo info, StreamingContext context)
		{
			myInterval = (int)ETimeTemplateIntervals.ETTIBidAskTrades;
			myDate = info.GetDateTime("Date");
			myStartTime = info.GetInt32("StartTime");
			myEndTime = info.GetInt32("EndTime");
			myNumBars = 0;
			myUsesBars = false;
			myAutoSessions = EAutoSessions.EASNone;
			myIsTransient = true;
		}

		/// <summary>
		/// Ignores ForceUtcTimes, Date and IsTransient. Entries that differ only in those fields
		/// count as equal.
		/// </summary>
		public bool IsEqual(TimeTemplateEntry t)
		{
			return t != null && 
				Interval == t.Interval &&
				NumBars == t.NumBars &&
				UsesBars == t.UsesBars &&
				StartTime == t.StartTime &&
				EndTime == t.EndTime &&
				AutoSessions == t.AutoSessions;
		}

		/// <summary>
		/// Uses only fields that IsEqual compares, so equal entries give equal strings, which
		/// GetTemplateHashCode relies on. For example, NumBars 10 with UsesBars true, Interval 5,
		/// EASNone and times 570 to 960 gives "[10 Bars, 9:30-16:00]".
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder("[");
			if (myNumBars == 0)
			{
				sb.Append("Dynamic");
			}
			else
			{
				sb.Append(myNumBars.ToString() + " " + (myUsesBars ? (myInterval == (int) ETimeTemplateIntervals.ETTITick ? "Ticks" : "Bars"): "Days"));
			}

			// Entries with a negative interval show only the bar count, with no time or session
			// part.
			if (myInterval >= 0)
			{
				switch (myAutoSessions)
				{
					case EAutoSessions.EASNone:
						sb.Append(", ");
						sb.Append(FormatTime(myStartTime));
						sb.Append("-");
						sb.Append(FormatTime(myEndTime));
						break;
					case EAutoSessions.EASFirstSession:
						sb.Append(", First Session Only");
						break;
					case EAutoSessions.EASAllSessions:
						sb.Append(", Auto");
						break;

					case EAutoSessions.EASAllData:
						sb.Append(", All Data");
						break;
				}
			}

			sb.Append("]");
			return sb.ToString();
		}

		/// <summary>
		/// Splits minutes into hours and two-digit minutes, for example 570 becomes "9:30" and 65
		/// becomes "1:05".
		/// </summary>
		private string FormatTime(int mins)
		{
			return (mins / 60).ToString() + ":" + (mins % 60).ToString("00");
		}

		public int Interval
		{
			get
			{
				return myInterval;
			}
		}
		public int NumBars
		{
			get
			{
				return myNumBars;
			}
		}
		public bool UsesBars
		{
			get
			{
				return myUsesBars;
			}

		}
		public bool ForceUtcTimes
		{
			get
			{
				return myForceUtcTimes;
			}
		}

		public int StartTime
		{
			get
			{
				return myStartTime;
			}
		}

		public int EndTime
		{
			get
			{
				return myEndTime;
			}
		}

		public EAutoSessions AutoSessions
		{
			get
			{
				return myAutoSessions;
			}
		}

		public DateTime Date
		{
			get
			{
				return myDate;
			}
		}

		public bool IsTransient
		{
			get
			{
				return myIsTransient;
			}
		}
	}

	/// <summary>
	/// A class to hold time templates.
	/// </summary>
	[Serializable]
	[SerializeAsIList]
	public class TimeTemplatesCollection : CollectionBase
	{
		/// <summary>
		/// Creats a new empty instance of TimeTemplatesCollection.
		/// </summary>
		public TimeTemplatesCollection()
		{
			// An empty collection counts as valid; only the Xml setter can clear this flag.
			this.IsInValidState = true;
		}

		/// <summary>
		/// Creates a new instance of TimeTemplatesCollection and initializes it from Xml string.
		/// </summary>
		public TimeTemplatesCollection(string xml)
			: this()
		{
			// Parses through the Xml setter, so bad input leaves the collection empty with
			// IsInValidState false, and the constructor does not throw.
			Xml = xml;
		}

		/// <summary>
		/// Adds a new TimeTemplate to collection.
		/// </summary>
		/// <param name="item"></param>
		public void Add(TimeTemplate item)
		{
			this.List.Add(item);
		}

		/// <summary>
		/// We don't want just anything to get into the collection...
		/// </summary>
		/// <param name="obj"></param>
		public void Add(object obj)
		{
			// Anything that is not a TimeTemplate is dropped silently.
			if (obj is TimeTemplate)
			{
				this.List.Add(obj);
			}
		}

		/// <summary>
		/// Adds a new timetemplate at a certian position;
		/// </summary>
		/// <param name="index"></param>
		/// <param name="item"></param>
		public void AddAt(int index, TimeTemplate item)
		{
			this.List.Insert(index, item);
		}

		/// <summary>
		/// removes a temlpate from the collection.
		/// </summary>
		/// <param name="item"></param>
		public void Remove(TimeTemplate item)
		{
			this.List.Remove(item);
		}

		/// <summary>
		/// remove all templates.
		/// </summary>
		public new void Clear()
		{
			base.Clear();
		}

		/// <summary>
		/// Get the index of a specified templates from the collection.
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public int IndexOf(TimeTemplate item)
		{
			return this.List.IndexOf(item);
		}

		/// <summary>
		/// Returns true if this template exists in the collection or false otherwise.
		/// </summary>
		public bool Contains(TimeTemplate item)
		{
			return List.Contains(item);
		}

		public TimeTemplate this[int index]
		{
			get { return (TimeTemplate) this.List[index]; }
		}

		/// <summary>
		/// Sorts InnerList directly, so the CollectionBase change hooks are not called.
		/// </summary>
		public void Sort(IComparer comparer)
		{
			InnerList.Sort(comparer);
		}

		/// <summary>
		/// Set by the Xml setter: false when parsing throws or the root element is not named
		/// TimeTemplates.
		/// </summary>
		public bool IsInValidState { get; private set; }

		/// <summary>
		/// Represents the object as Xml string.
		/// </summary>
		public string Xml
		{
			get
			{
				// Writes <TimeTemplates>, then for each template a <Template> holding <Name> and
				// one <Item> per entry. ForceUtcTimes and Date are not written, so they are lost
				// on a round trip.
				XmlDocument doc = new XmlDocument();
				XmlNode root = doc.CreateNode(XmlNodeType.Element, "TimeTemplates", "");
				foreach (TimeTemplate tt in this)
				{
					XmlNode node = doc.CreateNode(XmlNodeType.Element, "Template", "");
					XmlNode nameNode = doc.CreateNode(XmlNodeType.Element, "Name", "");
					nameNode.InnerText = tt.Name;
					node.AppendChild(nameNode);

					foreach (TimeTemplateEntry tte in tt.Entries)
					{
						XmlNode item = doc.CreateNode(XmlNodeType.Element, "Item", "");
						XmlNode tmpType = doc.CreateNode(XmlNodeType.Element, "Type", "");
						XmlNode tmpInterval = doc.CreateNode(XmlNodeType.Element, "Interval", "");
						// The fallback entry is written as type IDefault with an empty Interval
						// element. For user entries, a positive interval is written as its number,
						// the daily, weekly and monthly codes as D, W and M, and any other value
						// as T. The setter reads T back as ETTITick.
						if (tte.Interval == (int)ETimeTemplateIntervals.ETTIDefault)
						{
							tmpType.InnerText = "IDefault";
						}
						else
						{
							tmpType.InnerText = "User";
							if (tte.Interval > 0)
							{
								tmpInterval.InnerText = tte.Interval.ToString();
							}
							else if (tte.Interval == (int)ETimeTemplateIntervals.ETTIDaily)
							{
								tmpInterval.InnerText = "D";
							}
							else if (tte.Interval == (int)ETimeTemplateIntervals.ETTIWeekly)
							{
								tmpInterval.InnerText = "W";
							}
							else if (tte.Interval == (int)ETimeTemplateIntervals.ETTIMonthly)
							{
								tmpInterval.InnerText = "M";
							}
							else
							{
								tmpInterval.InnerText = "T";
							}
						}
						XmlNode tmpStart = doc.CreateNode(XmlNodeType.Element, "StartTime", "");
						XmlNode tmpEnd = doc.CreateNode(XmlNodeType.Element, "EndTime", "");
						tmpStart.InnerText = tte.StartTime.ToString();
						tmpEnd.InnerText = tte.EndTime.ToString();
						XmlNode tmpBars = doc.CreateNode(XmlNodeType.Element, "Bars", "");
						tmpBars.InnerText = tte.NumBars.ToString();
						XmlNode tmpUsesBars = doc.CreateNode(XmlNodeType.Element, "UsesBars", "");
						tmpUsesBars.InnerText = tte.UsesBars ? "Yes" : "No";

						item.AppendChild(tmpType);
						item.AppendChild(tmpStart);
						item.AppendChild(tmpEnd);
						item.AppendChild(tmpBars);
						item.AppendChild(tmpInterval);
						item.AppendChild(tmpUsesBars);

						// Sessions is written only for first-session and all-data entries. An
						// all-sessions entry is written as Automatic Yes with no Sessions element,
						// which the setter reads back as all sessions.
						XmlNode tmpAuto = doc.CreateNode(XmlNodeType.Element, "Automatic", "");
						if (tte.AutoSessions == EAutoSessions.EASNone)
						{
							tmpAuto.InnerText = "No";
							item.AppendChild(tmpAuto);
						}
						else
						{
							tmpAuto.InnerText = "Yes";
							item.AppendChild(tmpAuto);
							if (tte.AutoSessions == EAutoSessions.EASFirstSession)
							{
								XmlNode tmpSessions = doc.CreateNode(XmlNodeType.Element, "Sessions", "");
								tmpSessions.InnerText = "First";
								item.AppendChild(tmpSessions);
							}
							else if (tte.AutoSessions == EAutoSessions.EASAllData)
							{
								XmlNode tmpSessions = doc.CreateNode(XmlNodeType.Element, "Sessions", "");
								tmpSessions.InnerText = "AllData";
								item.AppendChild(tmpSessions);
							}
						}
						node.AppendChild(item);
					}
					root.AppendChild(node);
				}
				doc.AppendChild(root);
				// InnerXml of a document without a declaration is just the root element's markup.
				string xmlRet = doc.InnerXml;
				return xmlRet;
			}
			set
			{
				XmlDocument doc = new XmlDocument();
				try
				{
					// A parse error throws here, before Clear, so the existing templates stay and
					// only IsInValidState turns false.
					doc.LoadXml(value);

					// The document element is the root, so an XML declaration or a leading
					// comment before it is skipped.
					XmlNode root = doc.DocumentElement;
					Clear();
					// Children are loaded even when the root has another name; that case only
					// makes IsInValidState false.
					foreach( XmlNode templateNode in root.ChildNodes )
					{
						if (templateNode.Name != "Template")
							continue;

						// The first child is taken as the name, whatever its element name; items
						// are read from the second child on.
						XmlNode nameNode = templateNode.FirstChild;
						if (nameNode == null)
						{
							continue;
						}

						TimeTemplate tt = new TimeTemplate(nameNode.InnerText);

						// Any exception while reading this template's items drops the whole
						// template, because Add is not reached, but loading goes on with the next
						// template.
						try
						{
							for (int j = 1; j < templateNode.ChildNodes.Count; j++)
							{
								XmlNode itemNode = templateNode.ChildNodes[j];
								if (itemNode.Name != "Item")
									continue;

								int interval;
								int nBars;
								int startTime;
								int endTime;
								bool usesBars;

								// StringDictionary keys ignore case, a repeated child element
								// overwrites the earlier one, and a missing key reads as null.
								System.Collections.Specialized.StringDictionary props = new System.Collections.Specialized.StringDictionary();
								foreach (XmlNode curNode in itemNode.ChildNodes)
								{
									props[curNode.Name] = curNode.InnerText;
								}
								if (props["Type"] == "IDefault")
								{
									interval = 0;
								}
								else if (props["Type"] == "User")
								{
									if (props["Interval"] == "D")
									{
										interval = (int)ETimeTemplateIntervals.ETTIDaily;
									}
									else if (props["Interval"] == "W")
									{
										interval = (int)ETimeTemplateIntervals.ETTIWeekly;
									}
									else if (props["Interval"] == "M")
									{
										interval = (int)ETimeTemplateIntervals.ETTIMonthly;
									}
									else if (props["Interval"] == "T")
									{
										interval = (int)ETimeTemplateIntervals.ETTITick;
									}
									else
									{
										// An unparsable interval skips only this item.
										try
										{
											interval = int.Parse(props["Interval"]);
										}
										catch
										{
											continue;
										}
									}
								}
								else
								{
									continue;
								}

								// A missing Bars, StartTime or EndTime gives null here and
								// int.Parse throws, which drops the whole template through the
								// catch below.
								nBars = int.Parse(props["Bars"]);
								startTime = int.Parse(props["StartTime"]);
								endTime = int.Parse(props["EndTime"]);
								usesBars = props["UsesBars"] == "Yes" ? true : false;
								// auto sessions 
								EAutoSessions s = EAutoSessions.EASNone;
								if (props["Automatic"] == "Yes")
								{
									if (props.ContainsKey("Sessions"))
									{
										// Any Sessions value other than First or AllData loads
										// as all-sessions.
										if (props["Sessions"] == "First")
										{
											s = EAutoSessions.EASFirstSession;
										}
										else if (props["Sessions"] == "AllData")
										{
											s = EAutoSessions.EASAllData;
										}
										else
										{
											s = EAutoSessions.EASAllSessions;
										}
									}
									else
									{
										// for backwards compatibility
										s = EAutoSessions.EASAllSessions;
									}
								}
								// The file format has no UTC flag, so loaded entries always have
								// ForceUtcTimes false.
								TimeTemplateEntry entry = new TimeTemplateEntry(interval, nBars, usesBars, startTime, endTime, false, s);

								tt.Entries.Add(entry);
							}
							this.Add(tt);
						}
						catch 
						{
						}
					}
					this.IsInValidState = root.Name == "TimeTemplates";
				}
				catch
				{
					this.IsInValidState = false;
				}
			}
		}
	}

	/// <summary>
	/// A singleton class to manage time templates logic.
	/// </summary>
	public class TimeTemplatesManager
	{
		private string myFileName;
		private TimeTemplatesCollection myTimeTemplates = new TimeTemplatesCollection();
		private TimeTemplatesCollection myTransientTimeTemplates = new TimeTemplatesCollection();
		private ArrayList myMissingTemplates = new ArrayList();
		/// <summary>
		/// Created lazily by Instance on first access and kept for the process's lifetime.
		/// </summary>
		private static TimeTemplatesManager ourManager;

		public delegate void TimeTemplateChangedDelegate(string templateName);
		public delegate void TimeTemplatesChangedDelegate(string[] changedTemplatesNames);
		public event TimeTemplateChangedDelegate TimeTemplateChanged;
		public event TimeTemplatesChangedDelegate TimeTemplatesChanged;

		public static TimeTemplatesManager Instance
		{
			get
			{
				if (ourManager == null)
				{
					ourManager = new TimeTemplatesManager();
				}
				return ourManager;
			}
		}

		/// <summary>
		/// Returns time template entry by key entry unique name that this timetemplate contains and that time template name
		/// </summary>
		/// <param name="templateName">Time template name.</param>
		/// <param name="ag">Aggregation to find entry for it.</param>
		/// <returns>Practically, time template entry.</returns>
		public TimeTemplateEntry GetEntryForTemplate(string templateName, Aggregation ag)
		{
			// Null or blank names return null without being recorded as missing.
			if( templateName == null || templateName.Trim().Length == 0 )
				return null;

			// Persistent templates are searched before transient ones, and the first name match is
			// used even if its template has no entry for the aggregation.
			foreach( TimeTemplate t in myTimeTemplates )
			{
				if( t.Name == templateName )
				{
					return t.GetEntryForAggregation(ag);
				}
			}
			foreach( TimeTemplate t in myTransientTimeTemplates )
			{
				if( t.Name == templateName )
				{
					return t.GetEntryForAggregation(ag);
				}
			}

			// Each unknown name is recorded once until GetMissingTemplatesNames drains the list.
			if( myMissingTemplates.Contains(templateName) == false )
				myMissingTemplates.Add(templateName);

			return null;
		}

		/// <summary>
		/// Returns names of all known time templates.
		/// </summary>
		/// <returns></returns>
		public string[] GetTemplatesNames()
		{
			ArrayList names = new ArrayList();
			foreach (TimeTemplate template in myTimeTemplates)
			{
				names.Add(template.Name);
			}
			return (string[])names.ToArray(typeof(string));
		}

		public string[] GetMissingTemplatesNames()
		{
			// Returns the names gathered since the previous call, then empties the list, so each
			// name is reported once per lookup failure period.
			string[] names = (string[])myMissingTemplates.ToArray(typeof(string));
			myMissingTemplates.Clear();
			return names;
		}

		/// <summary>
		/// Add a transient time template.
		/// </summary>
		/// <param name="entry">The time based context </param>
		/// <returns>Name of time template.</returns>
		public string AddTransientTimeTemplate(TimeTemplateEntry entry)
		{
			// A fresh GUID name keeps transient templates from clashing with each other or with
			// persistent names.
			string templateName = Guid.NewGuid().ToString();
			TimeTemplate newTimeTemplate = new TimeTemplate(templateName);
			newTimeTemplate.Entries.Add(entry);
			myTransientTimeTemplates.Add(newTimeTemplate);
			return templateName;
		}

		/// <summary>
		/// If exists removes a transient time template with specified name, returns true if the tame_based was removed.
		/// </summary>
		/// <param name="templateName"></param>
		/// <returns></returns>
		public bool RemoveTransientTimeTemplate(string templateName)
		{
			foreach (TimeTemplate template in myTransientTimeTemplates)
			{
				if (template.Name == templateName)
				{
					// Returns right after Remove, because continuing to enumerate a collection
					// changed during the loop would throw.
					myTransientTimeTemplates.Remove(template);
					return true;
				}
			}
			return false;
		}

		public bool IsTemplateTransient(string templateName)
		{
			foreach (TimeTemplate template in myTransientTimeTemplates)
			{
				if (template.Name == templateName)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Persistent templates are equal only by name. Transient ones have unique GUID names, so
		/// they are compared by the value of their entries for the given aggregation; two missing
		/// entries count as equal.
		/// </summary>
		public bool AreTemplatesEqual(string templateName1, string templateName2, Aggregation ag)
		{
			if( templateName1 == null && templateName2 == null )
				return true;
			if (templateName1 == null || templateName2 == null)
				return false;
			if( IsTemplateTransient(templateName1) != IsTemplateTransient(templateName2) )
				return false;
			if( ! IsTemplateTransient(templateName1) )
			{
				return templateName1 == templateName2;
			}
			else
			{
				TimeTemplateEntry e1, e2;
				e1 = GetEntryForTemplate(templateName1, ag);
				e2 = GetEntryForTemplate(templateName2, ag);
				if (e1 == null)
				{
					return e2 == null;
				}
				else
				{
					return e1.IsEqual(e2);
				}
			}
		}

		/// <summary>
		/// Mirrors AreTemplatesEqual: persistent templates hash by name, and transient ones by
		/// their entry's string form, which covers only fields IsEqual compares.
		/// </summary>
		public int GetTemplateHashCode(string templateName, Aggregation ag)
		{
			//    Should be same function as AreTemplatesEqual
			if( templateName == null )
				return 0;
			if( ! IsTemplateTransient(templateName) )
				return templateName.GetHashCode();

			TimeTemplateEntry entry = GetEntryForTemplate(templateName, ag);
			if( entry == null )
				return 0;
			return entry.ToString().GetHashCode();
		}

		/// <summary>
		/// Loads time templates from the specified file.
		/// </summary>
		/// <param name="fileName">Full name of the file to load.</param>
		/// <returns>True if the load succeds, false otherwise.</returns>
		public bool LoadTemplatesData(string fileName)
		{
			// File.ReadAllText throws if the file cannot be read. A parse failure keeps the
			// previous templates and returns false.
			myTimeTemplates.Xml = File.ReadAllText(fileName);
			return myTimeTemplates.IsInValidState;
		}

		/// <summary>
		/// Saves time templates to the specified file.
		/// </summary>
		/// <param name="fileName">Name of the file to save to.</param>
		public void SaveTemplatesData(string fileName)
		{
			// Creates the target folder first so doc.Save does not fail on a missing directory.
			DirectoryInfo di = new DirectoryInfo(Path.GetDirectoryName(fileName));
			if (!di.Exists)
			{
				di.Create();
			}

			XmlDocument doc = new XmlDocument();

			// Reparses the generated string so XmlDocument.Save can write it to the file.
			doc.LoadXml(myTimeTemplates.Xml);
			doc.Save(fileName);
		}

		/// <summary>
		/// Loads time templtaes from the standard file name in %ApplicationData% and
		/// if unsuccessfull at the the %AppDir% folder
		/// </summary>
		/// <param name="fileName"></param>
		public void LoadTemplatesDataWithFallback(string fileName)
		{
			myFileName = fileName;

			FileInfo fiUser = new FileInfo(Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
				"DalleZo Workstation Data\\" + fileName));

			// The user's copy wins only if it exists and loads with a valid root. Otherwise the
			// copy beside the executable is loaded, if present.
			FileInfo fiDist = new FileInfo(Path.Combine(new FileInfo(Application.ExecutablePath).DirectoryName, fileName));
			if (fiUser.Exists)
			{
				if( LoadTemplatesData(fiUser.FullName) )
					return;
			}
			if (fiDist.Exists)
			{
				LoadTemplatesData(fiDist.FullName);
			}
		}

		private void NotifyTemplateChanged(TimeTemplate template)
		{
			if (TimeTemplateChanged != null)
			{
				TimeTemplateChanged(template.Name);
			}
		}

		/// <summary>
		/// Enumerates the known time templates.
		/// </summary>
		public IEnumerable<TimeTemplate> TimeTemplates
		{
			// Yields lazily over the live collection, so adding or removing templates while a
			// caller is enumerating makes the enumeration throw.
			get
			{
				foreach (TimeTemplate template in myTimeTemplates)
				{
					yield return template;
				}
			}
		}

		/// <summary>
		/// Imports time templates from Xml, adding new templates and replacing old ones.
		/// </summary>
		/// <param name="xml">Xml representation of time templates.</param>
		/// <param name="conflictResolver">Resolver of conflicts.</param>
		public void Import(string xml, TimeTemplateResolverDelegate conflictResolver)
		{
			TimeTemplatesCollection templates = new TimeTemplatesCollection(xml);
			Import(templates, conflictResolver);
		}

		/// <summary>
		/// Imports time templates from a TimeTemplates object, adding new templates and replacing old ones.
		/// </summary>
		/// <param name="timeTemplates">TimeTemplates object.</param>
		/// <param name="conflictResolver">Resolver of conflicts.</param>
		public void Import(TimeTemplatesCollection timeTemplates, TimeTemplateResolverDelegate conflictResolver)
		{
			// ToDictionary throws ArgumentException if either collection holds two templates with
			// the same name.
			Dictionary<string, TimeTemplate> dict = ((IEnumerable)myTimeTemplates).OfType<TimeTemplate>().ToDictionary(es => es.Name);
			Dictionary<string, TimeTemplate> importDict = ((IEnumerable)timeTemplates).OfType<TimeTemplate>().ToDictionary(tt => tt.Name);

			foreach (var nameTimeTemplate in importDict)
			{
				if (dict.ContainsKey(nameTimeTemplate.Key))
				{
					// The resolver is consulted only for names already present. New names are
					// added without asking.
					TimeTemplatesConflictSolution resolution = conflictResolver(dict[nameTimeTemplate.Key], nameTimeTemplate.Value);
					switch (resolution)
					{
						case TimeTemplatesConflictSolution.Discard:
							continue;
						case TimeTemplatesConflictSolution.Cancel:
							// Cancel stops the import but keeps templates already added earlier in
							// the loop.
							return;
						case TimeTemplatesConflictSolution.AddRenamed:
							// Adds the imported object as it stands, next to the existing
							// template.
							myTimeTemplates.Add(nameTimeTemplate.Value);
							break;
						case TimeTemplatesConflictSolution.Overwrite:
							// The replacement is added at the end, so the template's position in
							// the list changes.
							myTimeTemplates.Remove(dict[nameTimeTemplate.Key]);
							myTimeTemplates.Add(nameTimeTemplate.Value);
							break;
					}
				}
				else
				{
					myTimeTemplates.Add(nameTimeTemplate.Value);
				}
			}
		}
	}
}
