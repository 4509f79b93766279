/*
 * Presents a spread symbol made of two leg symbols as one active record. The constructor parses
 * the symbol, fetches the left and right leg records from the session and seeds the old and new
 * settle differences. PostInit must run afterwards: it builds the internal main spread record when
 * it can and attaches listeners to both legs. Leg field changes go through
 * SymbolPartsRecordListener, which updates the settle differences, may build or rebuild the main
 * record, and hands the collected fields to the main record's OnFieldsChanged. Settle fields and
 * SpreadForwardRetSym are answered locally, most other reads go to the main record, and Clone and
 * Dispose share one reference count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmaf;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.timebeacon;
using com.dallezo.jmaf.util;
using LanriLia.IOHelpers;
using RenviRio;

namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Acts as its own listener for name, format and time zone holders and relays their changes to
	/// its own listener lists, so callers subscribe here rather than on the main record.
	/// </summary>
	public class McSpreadRecord : ActiveRecord, ErgonomicName, LiveFormatDef, TimeZoneOffset, ErgonomicNameListener, FormatDefinitionUpdateListener, TimeZoneOffsetListener, ActiveRecordListener, System.IDisposable, StatusSource, RefreshableActiveRecord, WithPostInitialization
	{
		private static readonly Logger logger = LoggerFactory.GetLogger(typeof(McSpreadRecord));
		private const int STATUS_CONNECTED = 0;
		private const int STATUS_CONNECTING = 1;
		/// <summary>
		/// Leg settles and their derived differences start as Price.undefined and stay so until a
		/// leg is read while connected or reports the field through the leg listener.
		/// </summary>
		protected internal double mySettleChange = Price.undefined;
		protected internal double mySchgOld = Price.undefined;
		protected internal double mySchgNew = Price.undefined;
		protected internal double myOldSettle1 = Price.undefined;
		protected internal double myNewSettle1 = Price.undefined;
		protected internal double myOldSettle2 = Price.undefined;
		protected internal double myNewsettle2 = Price.undefined;

		protected McSpreadRecord()
		{
		}

		/// <summary>
		/// Shared by both legs; only status code 2 from a leg is copied onto the spread record,
		/// with the leg's description, and every other leg transition is ignored.
		/// </summary>
		private class SymbolPartsStatusListener : StatusListener
		{
			private readonly McSpreadRecord myParentRecord;

			public SymbolPartsStatusListener(McSpreadRecord parentRecord)
			{
				this.myParentRecord = parentRecord;
			}

			public virtual void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
			{
				if (newStatus == 2)
				{
					myParentRecord.SetState(newStatus, source.StatusDescription.ToString());
				}
			}

			public virtual void OnConnectedToSource(StatusSource source, int sourceStatus)
			{
			}

			public virtual void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
			{
			}
		}

		/// <summary>
		/// One instance is registered on both legs, so the leg that fired is told apart by
		/// reference comparison against myLeftSpreadRecord and myRightSpreadRecord.
		/// </summary>
		private class SymbolPartsRecordListener : ActiveRecordListener
		{
			private readonly McSpreadRecord myParentRecord;

			public SymbolPartsRecordListener(McSpreadRecord parentRecord)
			{
				this.myParentRecord = parentRecord;
			}

			public virtual void OnFieldsChanged(ActiveRecord record, ActiveField[] aChangedFields)
			{
				// The changed fields go into a set so that each following membership test is a
				// hash lookup.
				System.Collections.Generic.HashSet<ActiveField> changedFieldLookup = new HashSet<ActiveField>(aChangedFields);
				System.Collections.Generic.List<ActiveField> fieldsToPublish = new System.Collections.Generic.List<ActiveField>();
				// If the firing record is neither leg, no stored settle changes, but OLD_SETTLE is
				// still queued and the difference is recomputed from the current values.
				if (changedFieldLookup.Contains(StandardActiveFields.OLD_SETTLE))
				{
					if (record == myParentRecord.myLeftSpreadRecord)
					{
						myParentRecord.myOldSettle1 = record.ReadDoubleField(StandardActiveFields.OLD_SETTLE);
					}
					else
					{
						if (record == myParentRecord.myRightSpreadRecord)
						{
							myParentRecord.myOldSettle2 = record.ReadDoubleField(StandardActiveFields.OLD_SETTLE);
						}
					}
					fieldsToPublish.Add(StandardActiveFields.OLD_SETTLE);
					// The order is right minus left only when the settle flag is set and the name
					// flag is clear; e.g. old settles 100.5 and 98.0 give 2.5 normally and -2.5 in
					// that case.
					if (myParentRecord.mySettleCalcInverted && !myParentRecord.myNameInverted)
					{
						myParentRecord.mySchgOld = myParentRecord.myOldSettle2 - myParentRecord.myOldSettle1;
					}
					else
					{
						myParentRecord.mySchgOld = myParentRecord.myOldSettle1 - myParentRecord.myOldSettle2;
					}
				}
				// Same rule as for OLD_SETTLE: store the leg's value, queue the field, recompute
				// the new difference.
				if (changedFieldLookup.Contains(StandardActiveFields.NEW_SETTLE))
				{
					if (record == myParentRecord.myLeftSpreadRecord)
					{
						myParentRecord.myNewSettle1 = record.ReadDoubleField(StandardActiveFields.NEW_SETTLE);
					}
					else
					{
						if (record == myParentRecord.myRightSpreadRecord)
						{
							myParentRecord.myNewsettle2 = record.ReadDoubleField(StandardActiveFields.NEW_SETTLE);
						}
					}
					fieldsToPublish.Add(StandardActiveFields.NEW_SETTLE);
					if (myParentRecord.mySettleCalcInverted && !myParentRecord.myNameInverted)
					{
						myParentRecord.mySchgNew = myParentRecord.myNewsettle2 - myParentRecord.myNewSettle1;
					}
					else
					{
						myParentRecord.mySchgNew = myParentRecord.myNewSettle1 - myParentRecord.myNewsettle2;
					}
				}
				// For spreads built on the client, each leg name is filled only once, from the
				// forward symbol or, if that is empty, from the leg's SYMBOL; the main record is
				// built when the second name arrives.
				if (!myParentRecord.myIsServerSpread && changedFieldLookup.Contains(StandardActiveFields.ForwardRetSym))
				{
					if (myParentRecord.mySymbol1Name == null && record == myParentRecord.myLeftSpreadRecord)
					{
						myParentRecord.mySymbol1Name = (string) record.ReadField(StandardActiveFields.ForwardRetSym);
						if (string.ReferenceEquals(myParentRecord.mySymbol1Name, null) || string.IsNullOrEmpty(myParentRecord.mySymbol1Name))
						{
							myParentRecord.mySymbol1Name = (string) record.ReadField(StandardActiveFields.SYMBOL);
						}
						if (myParentRecord.mySymbol2Name != null)
						{
							myParentRecord.InitMainRecord();
							if (!fieldsToPublish.Contains(StandardActiveFields.SpreadForwardRetSym))
							{
								fieldsToPublish.Add(StandardActiveFields.SpreadForwardRetSym);
							}
						}
					}
					else if (myParentRecord.mySymbol2Name == null && record == myParentRecord.myRightSpreadRecord)
					{
						myParentRecord.mySymbol2Name = (string) record.ReadField(StandardActiveFields.ForwardRetSym);
						if (string.ReferenceEquals(myParentRecord.mySymbol2Name, null) || string.IsNullOrEmpty(myParentRecord.mySymbol2Name))
						{
							myParentRecord.mySymbol2Name = (string) record.ReadField(StandardActiveFields.SYMBOL);
						}
						if (myParentRecord.mySymbol1Name != null)
						{
							myParentRecord.InitMainRecord();
							if (!fieldsToPublish.Contains(StandardActiveFields.SpreadForwardRetSym))
							{
								fieldsToPublish.Add(StandardActiveFields.SpreadForwardRetSym);
							}
						}
					}
				}

				// The record is cast to McActiveRecord, so this listener expects only such
				// records. For a leg whose symbol contains "!", a non-empty forward symbol that
				// differs from the stored name (ignoring case under the current culture) replaces
				// the name and rebuilds the main record.
				if (((McActiveRecord) record).mySymbol.Contains("!") && changedFieldLookup.Contains(StandardActiveFields.ForwardRetSym))
				{
					var newSymbol = (string) record.ReadField(StandardActiveFields.ForwardRetSym);
					if (!string.ReferenceEquals(newSymbol, null) && !string.IsNullOrEmpty(newSymbol))
					{
						// The stored name must already be non-empty, so the first fill in the
						// block above is never treated as a rename.
						if (record == myParentRecord.myLeftSpreadRecord && myParentRecord.mySymbol1Name != null && !string.ReferenceEquals(myParentRecord.mySymbol1Name, null) && !string.IsNullOrEmpty(myParentRecord.mySymbol1Name) && !myParentRecord.mySymbol1Name.Equals(newSymbol,StringComparison.CurrentCultureIgnoreCase))
						{
							logger.debug("reinit for spread record " + myParentRecord.mySymbol1Name + " new record creation for: " + newSymbol);
							myParentRecord.mySymbol1Name = newSymbol;
							myParentRecord.ReinitSpreadRecord();
							if (!fieldsToPublish.Contains(StandardActiveFields.SpreadForwardRetSym))
							{
								fieldsToPublish.Add(StandardActiveFields.SpreadForwardRetSym);
							}
						}
						if (record == myParentRecord.myRightSpreadRecord && myParentRecord.mySymbol2Name != null && !string.ReferenceEquals(myParentRecord.mySymbol2Name, null) && !string.IsNullOrEmpty(myParentRecord.mySymbol2Name) && !myParentRecord.mySymbol2Name.Equals(newSymbol, StringComparison.CurrentCultureIgnoreCase))
						{
							logger.debug("reinit for spread record " + myParentRecord.mySymbol2Name + " new record creation for: " + newSymbol);
							myParentRecord.mySymbol2Name = newSymbol;
							myParentRecord.ReinitSpreadRecord();
							if (!fieldsToPublish.Contains(StandardActiveFields.SpreadForwardRetSym))
							{
								fieldsToPublish.Add(StandardActiveFields.SpreadForwardRetSym);
							}
						}
					}
				}

				// Any queued field recomputes SCHG as new difference minus old: with differences
				// 2.5 old and 2.75 new, SCHG is 0.25. SCHG, RESERVED_AP and SpreadForwardRetSym
				// are then always added.
				if (fieldsToPublish.Count > 0)
				{
					myParentRecord.mySettleChange = myParentRecord.mySchgNew - myParentRecord.mySchgOld;
					fieldsToPublish.Add(StandardActiveFields.SCHG);
					fieldsToPublish.Add(StandardActiveFields.RESERVED_AP);
					if (!fieldsToPublish.Contains(StandardActiveFields.SpreadForwardRetSym))
					{
						fieldsToPublish.Add(StandardActiveFields.SpreadForwardRetSym);
					}
					// The collected fields are pushed through the main spread record, once it
					// exists.
					if (myParentRecord.mySpreadRecord != null)
					{
						myParentRecord.mySpreadRecord.OnFieldsChanged(myParentRecord.mySpreadRecord, fieldsToPublish.ToArray());
					}
				}
			}
		}
		/// <summary>
		/// Null until both leg names are known or the spread is a server spread; it is replaced by
		/// ReinitSpreadRecord and released in Dispose.
		/// </summary>
		protected McActiveRecord mySpreadRecord;
		protected internal McActiveRecord myLeftSpreadRecord;
		protected internal McActiveRecord myRightSpreadRecord;
		/// <summary>
		/// When set, the main record name comes from this record's own symbol, and leg names are
		/// not needed to build it.
		/// </summary>
		protected internal bool myIsServerSpread;
		protected internal string mySymbol1Name;
		protected internal string mySymbol2Name;
		/// <summary>
		/// Filled from GetInvertedFlags in index order 0, 1 and 2 by InitSymbols.
		/// </summary>
		protected internal bool myNameInverted;
		protected internal bool mySettleCalcInverted;
		protected internal bool mySpreadCalcInverted;
		/// <summary>
		/// Defaults to 0, which equals STATUS_CONNECTED until the constructor calls SetState.
		/// </summary>
		private int myStatus;
		protected internal McSession mySession;
		protected internal SimpleLiveFormatDef myFormatDef;
		protected internal SimpleErgonomicName myErgonomicName;
		protected internal SimpleTimeZoneOffset myTimeZoneOffset;
		/// <summary>
		/// The listener lists are walked by index during fan-out; status listeners are copied first
		/// in SetState.
		/// </summary>
		private List<StatusListener> myStatusListeners = new System.Collections.Generic.List<StatusListener>();
		private List<ActiveRecordListener> myListeners = new System.Collections.Generic.List<ActiveRecordListener>();
		private List<ErgonomicNameListener> myErgonomicNameListeners = new System.Collections.Generic.List<ErgonomicNameListener>();
		private List<FormatDefinitionUpdateListener> myFormatDefListeners = new System.Collections.Generic.List<FormatDefinitionUpdateListener>();
		private List<TimeZoneOffsetListener> myTimeZoneOffsetListeners = new System.Collections.Generic.List<TimeZoneOffsetListener>();
		private StatusDescription myStatusDescription = new SimpleStatusDescription("OK");
		protected internal string mySymbol;
		protected internal bool myIsDelayed = false;

		/// <summary>
		/// InitRecord must come first because SetState logs mySymbol and InitSymbols uses mySession
		/// and mySymbol.
		/// </summary>
		public McSpreadRecord(McSession session, string symbol)
		{
			InitRecord(session, symbol);
			// Because myStatus starts at 0, moving to 1 is a real change and is not skipped by
			// SetState's equality check.
			SetState(STATUS_CONNECTING, "Downloading");
			InitSymbols();
		}

		/// <summary>
		/// Completes the setup begun in the constructor; it relies on the leg records that
		/// InitSymbols obtained.
		/// </summary>
		public virtual void PostInit()
		{
			InitSymbols2();
		}

		/// <summary>
		/// We need to get a hold of the records for left and right,
		/// then determine how/if they are inverted, and compute the difference between the settles, once we can so that we have some initial values.
		/// Do this inside this constructor, then in postinit, do the rest of it.
		/// </summary>
		protected internal virtual void InitSymbols()
		{
			// The parser decides the server-spread flag, the inversion flags and the two leg
			// symbols, all from mySymbol.
			var parse = SpreadSymbolParser.Instance;
			myIsServerSpread = parse.IsServerSpread(mySymbol);
			var inverted = parse.GetInvertedFlags(mySymbol);
			myNameInverted = inverted[0];
			mySettleCalcInverted = inverted[1];
			mySpreadCalcInverted = inverted[2];
			var pieces = parse.GetLeftAndRightForSpreadSymbol(mySymbol);
			// Both legs are requested in the same live or snapshot mode as this record.
			myLeftSpreadRecord = (McActiveRecord) mySession.GetActiveRecordFor(new RawSymbolName(pieces[0]), AmISnapshotRecord());
			myRightSpreadRecord = (McActiveRecord) mySession.GetActiveRecordFor(new RawSymbolName(pieces[1]), AmISnapshotRecord());

			// Only a leg that is already connected supplies its name and settles here; otherwise
			// they stay null or undefined until the leg listener fills them.
			if (myLeftSpreadRecord.Status == STATUS_CONNECTED)
			{
				mySymbol1Name = (string) myLeftSpreadRecord.ReadField(StandardActiveFields.ForwardRetSym);
				// An empty forward symbol falls back to the leg's plain SYMBOL field.
				if (string.ReferenceEquals(mySymbol1Name, null) || string.IsNullOrEmpty(mySymbol1Name))
				{
					mySymbol1Name = (string) myLeftSpreadRecord.ReadField(StandardActiveFields.SYMBOL);
				}
				myOldSettle1 = myLeftSpreadRecord.ReadDoubleField(StandardActiveFields.OLD_SETTLE);
				myNewSettle1 = myLeftSpreadRecord.ReadDoubleField(StandardActiveFields.NEW_SETTLE);
			}
			if (myRightSpreadRecord.Status == STATUS_CONNECTED)
			{
				mySymbol2Name = (string) myRightSpreadRecord.ReadField(StandardActiveFields.ForwardRetSym);
				if (string.ReferenceEquals(mySymbol2Name, null) || string.IsNullOrEmpty(mySymbol2Name))
				{
					mySymbol2Name = (string) myRightSpreadRecord.ReadField(StandardActiveFields.SYMBOL);
				}
				myOldSettle2 = myRightSpreadRecord.ReadDoubleField(StandardActiveFields.OLD_SETTLE);
				myNewsettle2 = myRightSpreadRecord.ReadDoubleField(StandardActiveFields.NEW_SETTLE);
			}

			// Same sign rule as the leg listener, applied to both old and new settles.
			if (mySettleCalcInverted && !myNameInverted)
			{
				mySchgOld = myOldSettle2 - myOldSettle1;
				mySchgNew = myNewsettle2 - myNewSettle1;
			}
			else
			{
				mySchgOld = myOldSettle1 - myOldSettle2;
				mySchgNew = myNewSettle1 - myNewsettle2;
			}
			// Example: old difference 2.5 and new difference 2.75 give a settle change of 0.25.
			mySettleChange = mySchgNew - mySchgOld;
		}

		/// <summary>
		/// Builds the main record only when its name can be formed and pushes the four spread
		/// fields once to seed it; otherwise this waits for the leg listener to supply the names.
		/// </summary>
		protected internal virtual void InitSymbols2()
		{
			if (myIsServerSpread || (mySymbol1Name != null && mySymbol2Name != null))
			{
				InitMainRecord();
				List<ActiveField> fields = new System.Collections.Generic.List<ActiveField>();
				fields.Add(StandardActiveFields.OLD_SETTLE);
				fields.Add(StandardActiveFields.NEW_SETTLE);
				fields.Add(StandardActiveFields.SCHG);
				fields.Add(StandardActiveFields.SpreadForwardRetSym);
				mySpreadRecord.OnFieldsChanged(mySpreadRecord, fields.ToArray());
			}

			// The leg listeners are attached after the seeding push, so the leg changes they
			// report are handled against an existing main record when one was built.
			var symbolPartLookupStatusListener = new SymbolPartsStatusListener(this);
			myLeftSpreadRecord.AddStatusListener(symbolPartLookupStatusListener);
			myRightSpreadRecord.AddStatusListener(symbolPartLookupStatusListener);

			var symbolPartsLookupListener = new SymbolPartsRecordListener(this);

			myLeftSpreadRecord.AddActiveRecordListener(symbolPartsLookupListener);
			myRightSpreadRecord.AddActiveRecordListener(symbolPartsLookupListener);
			// Without a connected main record the status stays at connecting; later changes arrive
			// through StatusListenerAnonymousInnerClassHelper2.
			if (mySpreadRecord != null && mySpreadRecord.Status == STATUS_CONNECTED)
			{
				SetState(STATUS_CONNECTED, "OK");
			}
		}

		/// <summary>
		/// Shut down the old spread record and replace it with a new one
		/// </summary>
		private void ReinitSpreadRecord()
		{
			if (mySpreadRecord != null)
			{
				mySpreadRecord.Dispose();
				mySpreadRecord = null;
			}
			if (myIsServerSpread || (mySymbol1Name != null && mySymbol2Name != null))
			{
				InitMainRecord();
			}
		}

		/// <summary>
		/// Client-built spreads need both leg names for the name; with either name missing, or for
		/// server spreads, the server form based on mySymbol is used.
		/// </summary>
		public string SpreadSymbolName
		{
			get
			{
				var parse = SpreadSymbolParser.Instance;
				if (!myIsServerSpread && mySymbol1Name != null && mySymbol2Name != null)
				{
					return parse.CreateMainSpreadRecordName(mySymbol, mySymbol1Name, mySymbol2Name);
				}
				return parse.CreateMainServerSpreadRecordName(mySymbol);
			}
		}

		/// <summary>
		/// Looks up the main record under "INTERNAL " plus the spread name, in snapshot or live
		/// form, copies its names, format and exchange offset into this record's holders, then
		/// registers five forwarding listeners on it.
		/// </summary>
		private void InitMainRecord()
		{
			string spreadName = SpreadSymbolName;
			if (!AmISnapshotRecord())
			{
				mySpreadRecord = (McActiveRecord) mySession.GetActiveRecord(new RawSymbolName("INTERNAL " + spreadName), false, false);
			}
			else
			{
				mySpreadRecord = (McSnapshotRecord) mySession.GetSnapshotRecord(new RawSymbolName("INTERNAL " + spreadName), false, false);
			}
			if (myErgonomicName != null)
			{
				// SetAndNotifyListeners reaches this record through the listener added in
				// InitRecord, so name changes fan out to this record's subscribers.
				myErgonomicName.SetAndNotifyListeners(mySpreadRecord.ShortName, mySpreadRecord.LongName);
			}
			if (myFormatDef != null)
			{
				myFormatDef.FormatDef = mySpreadRecord.FormatDefinition;
			}
			if (myTimeZoneOffset != null)
			{
				int tzOffset = mySpreadRecord.ReadIntField(StandardActiveFields.EXCHANGE_GMT_OFFSET);
				// int.MinValue marks a missing offset, and then the local offset from InitRecord
				// is kept.
				if (tzOffset != int.MinValue)
				{
					myTimeZoneOffset.Offset = tzOffset;
				}
			}

			mySpreadRecord.AddActiveRecordListener(new ActiveRecordListenerAnonymousInnerClassHelper2(this));
			mySpreadRecord.AddErgonomicNameListener(new ErgonomicNameListenerAnonymousInnerClassHelper(this));
			mySpreadRecord.AddFormatDefinitionUpdateListener(new FormatDefinitionUpdateListenerAnonymousInnerClassHelper(this));

			mySpreadRecord.AddTimeZoneOffsetListener(new TimeZoneOffsetListenerAnonymousInnerClassHelper(this));

			mySpreadRecord.AddStatusListener(new StatusListenerAnonymousInnerClassHelper2(this));
		}

		/// <summary>
		/// Re-sources main record field changes: OnFieldsChanged sends them to this record's
		/// listeners with this record as the source.
		/// </summary>
		private class ActiveRecordListenerAnonymousInnerClassHelper2 : ActiveRecordListener
		{
			private readonly McSpreadRecord outerInstance;

			public ActiveRecordListenerAnonymousInnerClassHelper2(McSpreadRecord outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			public virtual void OnFieldsChanged(ActiveRecord record, ActiveField[] changedFields)
			{
				outerInstance.OnFieldsChanged(record, changedFields);
			}
		}

		private class ErgonomicNameListenerAnonymousInnerClassHelper : ErgonomicNameListener
		{
			private readonly McSpreadRecord outerInstance;

			public ErgonomicNameListenerAnonymousInnerClassHelper(McSpreadRecord outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			/// <summary>
			/// Recreates the name holder if Dispose has cleared it, then copies the main record's
			/// short and long names into it.
			/// </summary>
			public virtual void OnErgonomicNameChanged(ErgonomicName ergonomicName)
			{
				if (outerInstance.myErgonomicName == null)
				{
					outerInstance.myErgonomicName = new SimpleErgonomicName(ergonomicName.ShortName, ergonomicName.LongName, ergonomicName.Status);
				}
				outerInstance.myErgonomicName.SetAndNotifyListeners(ergonomicName.ShortName, ergonomicName.LongName);
			}
		}

		private class FormatDefinitionUpdateListenerAnonymousInnerClassHelper : FormatDefinitionUpdateListener
		{
			private readonly McSpreadRecord outerInstance;

			public FormatDefinitionUpdateListenerAnonymousInnerClassHelper(McSpreadRecord outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			/// <summary>
			/// Keeps this record's format holder in step with the main record's format, creating
			/// the holder if it is null.
			/// </summary>
			public virtual void OnNewFormatDefinitionReceived(LiveFormatDef formatDef)
			{
				if (outerInstance.myFormatDef == null)
				{
					outerInstance.myFormatDef = new SimpleLiveFormatDef(formatDef.FormatDefinition, 0);
				}
				else
				{
					outerInstance.myFormatDef.FormatDef = formatDef.FormatDefinition;
				}
			}
		}

		private class TimeZoneOffsetListenerAnonymousInnerClassHelper : TimeZoneOffsetListener
		{
			private readonly McSpreadRecord outerInstance;

			public TimeZoneOffsetListenerAnonymousInnerClassHelper(McSpreadRecord outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			/// <summary>
			/// Ignores the argument and rereads EXCHANGE_GMT_OFFSET from the main record;
			/// int.MinValue leaves the current offset unchanged.
			/// </summary>
			public virtual void OnTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset)
			{
				int tzOffset = outerInstance.mySpreadRecord.ReadIntField(StandardActiveFields.EXCHANGE_GMT_OFFSET);
				if (tzOffset != int.MinValue)
				{
					if (outerInstance.myTimeZoneOffset == null)
					{
						outerInstance.myTimeZoneOffset = new SimpleTimeZoneOffset(tzOffset, 0);
					}
					else
					{
						outerInstance.myTimeZoneOffset.Offset = tzOffset;
					}
				}
			}
		}

		private class StatusListenerAnonymousInnerClassHelper2 : StatusListener
		{
			private readonly McSpreadRecord outerInstance;

			public StatusListenerAnonymousInnerClassHelper2(McSpreadRecord outerInstance)
			{
				this.outerInstance = outerInstance;
			}

			/// <summary>
			/// Every status change of the main record, unlike a leg change, becomes this record's
			/// status, with the main record's description.
			/// </summary>
			public virtual void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
			{
				outerInstance.SetState(newStatus, source.StatusDescription.ToString());
			}

			public virtual void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
			{
			}

			public virtual void OnConnectedToSource(StatusSource source, int sourceStatus)
			{
			}
		}

		/// <summary>
		/// Sets defaults for the name, format and local UTC offset, then registers this record on
		/// each holder so that later holder updates reach this record's own listener lists.
		/// </summary>
		protected internal virtual void InitRecord(McSession session, string symbol)
		{
			this.mySession = session;
			this.mySymbol = symbol;
			myErgonomicName = new SimpleErgonomicName(symbol.ToString(), symbol.ToString(), 0);
			myFormatDef = new SimpleLiveFormatDef(new FormatDefinition(2, 1, 1), 0);

			myTimeZoneOffset = new SimpleTimeZoneOffset(IOHelpers.computeLocalUTCOffset());

			myErgonomicName.AddErgonomicNameListener(this);
			myFormatDef.AddFormatDefinitionUpdateListener(this);
			myTimeZoneOffset.AddTimeZoneOffsetListener(this);
		}

		/// <summary>
		/// Starts at 1 for the creator; Clone adds a holder and Dispose removes one.
		/// </summary>
		private int myRefCount = 1;


		/// <summary>
		/// Returns the same instance, not a copy; each Clone needs a matching Dispose.
		/// </summary>
		public virtual object Clone()
		{
			myRefCount++;
			return this;
		}

		/// <summary>
		/// Returns false here; it chooses between live and snapshot lookups for the legs and the
		/// main record.
		/// </summary>
		public virtual bool AmISnapshotRecord()
		{
			return false;
		}

		/// <summary>
		/// Teardown runs only when the count reaches zero: created at 1 and cloned twice gives 3,
		/// so the third Dispose releases the legs, the main record, the registry entry and the
		/// holders.
		/// </summary>
		public virtual void Dispose()
		{
			myRefCount--;
			if (myRefCount == 0)
			{
				logger.debug("Disposing Record for spread " + (AmISnapshotRecord() ? "snapshot " : " ") + "symbol" + mySymbol + " at status " + this.Status);

				myLeftSpreadRecord.Dispose();
				myRightSpreadRecord.Dispose();
				if (mySpreadRecord != null)
				{
					mySpreadRecord.Dispose();
				}
				mySession.AnnounceDispose(mySymbol, this, AmISnapshotRecord());
				// For client-built spreads, the main record's name is also announced once its own
				// count reaches zero.
				if (!myIsServerSpread && mySpreadRecord != null && mySpreadRecord.myRefCount == 0)
				{
					mySession.AnnounceDispose(mySpreadRecord.mySymbolName, this, AmISnapshotRecord());
				}

				RemoveRecordFromRegistry();
				myErgonomicName.RemoveErgonomicNameListener(this);
				myFormatDef.RemoveFormatDefinitionUpdateListener(this);
				myTimeZoneOffset.RemoveTimeZoneOffsetListener(this);
				myFormatDef.Dispose();
				myErgonomicName.Dispose();
				myTimeZoneOffset.Dispose();
				// The holders are nulled; FormatDefinition and OffsetFromUTCInMinutes recreate
				// defaults if read later, but ShortName and LongName read myErgonomicName
				// directly.
				myErgonomicName = null;
				myFormatDef = null;
				myTimeZoneOffset = null;
			}
		}

		protected internal virtual void RemoveRecordFromRegistry()
		{
			mySession.RemoveActiveRecordFromRegistry(mySymbol);
		}

		/// <summary>
		/// Reports the left leg's field list, or null when there is no left leg.
		/// </summary>
		public virtual ActiveField[] Fields
		{
			get
			{
				if(!(myLeftSpreadRecord is null))
				{
					return myLeftSpreadRecord.Fields;
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Receives main record changes through the forwarding listener and republishes them to
		/// every subscriber with this record as the source.
		/// </summary>
		public virtual void OnFieldsChanged(ActiveRecord record, ActiveField[] changedFields)
		{
			for (int i = 0; i < myListeners.Count; i++)
			{
				myListeners[i].OnFieldsChanged(this, changedFields);
			}
		}

		/// <summary>
		/// REF_COUNT is answered from this record's own count; other fields come from the main
		/// record, or Price.undefinedInt when it does not exist yet.
		/// </summary>
		public virtual int ReadIntField(ActiveField field)
		{
			if (field == StandardActiveFields.REF_COUNT)
			{
				return this.myRefCount;
			}
			else if (mySpreadRecord != null)
			{
				return mySpreadRecord.ReadIntField(field);
			}
			else
			{
				return Price.undefinedInt;
			}
		}

		/// <summary>
		/// The context argument is ignored.
		/// </summary>
		public virtual int ReadIntField(ActiveField field, object context)
		{
			return ReadIntField(field);
		}

		/// <summary>
		/// The three settle fields come from the locally computed differences, so they work even
		/// before the main record exists.
		/// </summary>
		public virtual double ReadDoubleField(ActiveField field)
		{
			if (field == StandardActiveFields.OLD_SETTLE)
			{
				return mySchgOld;
			}
			else if (field == StandardActiveFields.NEW_SETTLE)
			{
				return mySchgNew;
			}
			else if (field == StandardActiveFields.SCHG)
			{
				return mySettleChange;
			}
			else if (mySpreadRecord != null)
			{
				return mySpreadRecord.ReadDoubleField(field);
			}
			else
			{
				return Price.undefined;
			}
		}

		public virtual double ReadDoubleField(ActiveField field, object context)
		{
			return ReadDoubleField(field);
		}

		/// <summary>
		/// Settle values come back boxed as double; SpreadForwardRetSym is computed here rather
		/// than read from the main record.
		/// </summary>
		public virtual object ReadField(ActiveField field)
		{
			if (field == StandardActiveFields.OLD_SETTLE)
			{
				return mySchgOld;
			}
			else if (field == StandardActiveFields.NEW_SETTLE)
			{
				return mySchgNew;
			}
			else if (field == StandardActiveFields.SCHG)
			{
				return mySettleChange;
			}
			else if (field == StandardActiveFields.SpreadForwardRetSym)
			{
				// A server spread reports its own symbol; a client-built spread reports null until
				// both leg names are known.
				if (myIsServerSpread)
				{
					return mySymbol;
				}
				else
				{
					if (mySymbol1Name == null || mySymbol2Name == null)
					{
						return null;
					}
					return SpreadSymbolName;
				}
			}
			else if (mySpreadRecord != null)
			{
				return mySpreadRecord.ReadField(field);
			}
			return null;
		}

		public virtual object ReadField(ActiveField field, object context)
		{
			return ReadField(field);
		}

		/// <summary>
		/// Flags exist only on the main record, so the answer is false before it is built.
		/// </summary>
		public virtual bool HasGlobalFlag(ActiveField field, ActiveFieldFlag activeFieldFlag)
		{
			if (mySpreadRecord == null)
			{
				return false;
			}
			return mySpreadRecord.HasGlobalFlag(field, activeFieldFlag);
		}

		public virtual void ClearGlobalFlag(ActiveField field, ActiveFieldFlag activeFieldFlag)
		{
			if (mySpreadRecord != null)
			{
				mySpreadRecord.ClearGlobalFlag(field, activeFieldFlag);
			}
		}

		/// <summary>
		/// Does nothing; clear-down flags are not handled here.
		/// </summary>
		public virtual void RefreshClearDownFlags(TimeBeaconProvider timeBeacon)
		{
		}

		public virtual bool HasValue(ActiveField field)
		{
			if (mySpreadRecord == null)
			{
				return false;
			}
			return mySpreadRecord.HasValue(field);
		}

		/// <summary>
		/// A null listener fails the parameter check before it is added.
		/// </summary>
		public virtual void AddActiveRecordListener(ActiveRecordListener listener)
		{
			CommonUtility.Param.Check(!(listener is null));
			this.myListeners.Add(listener);
		}

		public virtual void RemoveActiveRecordListener(ActiveRecordListener listener)
		{
			this.myListeners.Remove(listener);
		}

		/// <summary>
		/// The new listener is told the current status at once, so it need not wait for a change.
		/// </summary>
		public virtual void AddStatusListener(StatusListener statusListener)
		{
			CommonUtility.Param.Check(!(statusListener is null));
			myStatusListeners.Add(statusListener);
			statusListener.OnConnectedToSource(this, myStatus);
		}

		public virtual void RemoveStatusListener(StatusListener statusListener)
		{
			// Removing a listener that was never added fails the parameter check.
			CommonUtility.Param.Check(myStatusListeners.Contains(statusListener));
			myStatusListeners.Remove(statusListener);
			statusListener.OnDisconnectedFromSource(this, myStatus);
		}

		public virtual string ShortName
		{
			get
			{
				// Depends on myErgonomicName, which Dispose sets to null.
				return myErgonomicName.ShortName;
			}
		}

		public virtual string LongName
		{
			get
			{
				return myErgonomicName.LongName;
			}
		}

		public virtual void AddErgonomicNameListener(ErgonomicNameListener listener)
		{
			this.myErgonomicNameListeners.Add(listener);
		}

		public virtual void RemoveErgonomicNameListener(ErgonomicNameListener listener)
		{
			this.myErgonomicNameListeners.Remove(listener);
		}

		/// <summary>
		/// Forwards this record, not the holder that fired, to each subscriber.
		/// </summary>
		public virtual void OnErgonomicNameChanged(ErgonomicName ergonomicName)
		{
			for (int i = 0; i < myErgonomicNameListeners.Count; i++)
			{
				myErgonomicNameListeners[i].OnErgonomicNameChanged(this);
			}
		}

		/// <summary>
		/// After Dispose has cleared the holder, a default format is created on demand.
		/// </summary>
		public virtual FormatDefinition FormatDefinition
		{
			get
			{
				if (myFormatDef == null)
				{
					myFormatDef = new SimpleLiveFormatDef(new FormatDefinition(4, 1, 1), 0);
				}
				return myFormatDef.FormatDefinition;
			}
		}

		public virtual void AddFormatDefinitionUpdateListener(FormatDefinitionUpdateListener listener)
		{
			myFormatDefListeners.Add(listener);
		}

		public virtual void RemoveFormatDefinitionUpdateListener(FormatDefinitionUpdateListener listener)
		{
			myFormatDefListeners.Remove(listener);
		}

		/// <summary>
		/// Passes this record to subscribers in place of the holder that fired.
		/// </summary>
		public virtual void OnNewFormatDefinitionReceived(LiveFormatDef formatDef)
		{
			for (int i = 0; i < myFormatDefListeners.Count; i++)
			{
				myFormatDefListeners[i].OnNewFormatDefinitionReceived(this);
			}
		}

		/// <summary>
		/// Recreates a zero offset holder on demand when Dispose has cleared it.
		/// </summary>
		public virtual int OffsetFromUTCInMinutes
		{
			get
			{
				if (myTimeZoneOffset == null)
				{
					myTimeZoneOffset = new SimpleTimeZoneOffset(0);
				}
				return myTimeZoneOffset.OffsetFromUTCInMinutes;
			}
		}

		public virtual void AddTimeZoneOffsetListener(TimeZoneOffsetListener listener)
		{
			myTimeZoneOffsetListeners.Add(listener);
		}

		public virtual void RemoveTimeZoneOffsetListener(TimeZoneOffsetListener listener)
		{
			myTimeZoneOffsetListeners.Remove(listener);
		}

		/// <summary>
		/// Subscribers receive this record as the source of the offset change.
		/// </summary>
		public virtual void OnTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset)
		{
			for (int i = 0; i < myTimeZoneOffsetListeners.Count; i++)
			{
				myTimeZoneOffsetListeners[i].OnTimeZoneOffsetChanged(this);
			}
		}

		public virtual int Status
		{
			get
			{
				return myStatus;
			}
		}

		public virtual StatusDescription StatusDescription
		{
			get
			{
				return myStatusDescription;
			}
		}

		/// <summary>
		/// Same fan-out as OnFieldsChanged, for changes raised from inside this record or its
		/// subclasses.
		/// </summary>
		protected internal virtual void NotifyActiveRecordListeners(ActiveField[] changedFields)
		{
			for (int i = 0; i < myListeners.Count; i++)
			{
				myListeners[i].OnFieldsChanged(this, changedFields);
			}
		}

		/// <summary>
		/// Refreshes the main record and then each leg, skipping any that are null.
		/// </summary>
		public virtual void Refresh()
		{
			if (mySpreadRecord != null)
			{
				mySpreadRecord.Refresh();
			}
			if (myLeftSpreadRecord != null)
			{
				myLeftSpreadRecord.Refresh();
			}
			if (myRightSpreadRecord != null)
			{
				myRightSpreadRecord.Refresh();
			}
		}

		/// <summary>
		/// Unsubscribes the main record and the legs, skipping any that are null.
		/// </summary>
		public virtual void Unsubscribe()
		{
			if (mySpreadRecord != null)
			{
				mySpreadRecord.Unsubscribe();
			}
			if (myLeftSpreadRecord != null)
			{
				myLeftSpreadRecord.Unsubscribe();
			}
			if (myRightSpreadRecord != null)
			{
				myRightSpreadRecord.Unsubscribe();
			}
		}

		/// <summary>
		/// A repeated code returns early, so listeners hear only real transitions, and the
		/// description is not updated in that case.
		/// </summary>
		protected internal virtual void SetState(int code, string description)
		{
			if (myStatus == code)
			{
				return;
			}
			logger.debug((this is McSnapshotSpreadRecord? "McSnapshotSpreadRecord" : "McSpreadRecord") + ".SetState for " + mySymbol + ": " + myStatus + " -> " + code);
			int oldStatus = myStatus;
			myStatus = code;
			myStatusDescription = new SimpleStatusDescription(description);
			// The list is copied so that listeners may add or remove listeners during the callback
			// without disturbing the loop.
			System.Collections.Generic.IList<StatusListener> copyOfStatusListeners = new System.Collections.Generic.List<StatusListener>(myStatusListeners);
			int noOfListeners = copyOfStatusListeners.Count;
			for (int i = 0; i < noOfListeners; i++)
			{
				try
				{
					copyOfStatusListeners[i].OnStatusChanged(this, oldStatus, myStatus);
				}
				catch (System.Exception e)
				{
					logger.error("", e);
				}
			}
		}

		/// <summary>
		/// True only once the main record exists and reports itself initialized.
		/// </summary>
		protected internal virtual bool Initialized
		{
			get
			{
				return mySpreadRecord != null && mySpreadRecord.Initialized;
			}
		}
	}
}
