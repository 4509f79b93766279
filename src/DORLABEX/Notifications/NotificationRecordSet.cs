/*
 * Keeps one shared collection of notification records keyed by ID, built from the
 * "adminMessageRecords" array of a JSON document, along with per-ID dismissed and seen flags kept
 * in a separate text file. The constructor calls SetRecordsFromFile, which reads the stored JSON
 * and passes it to SetRecordsFromJson. That method writes the text back, parses it and replaces
 * the collection through Clear and AddRange, raising events along the way. Flag getters reload
 * both flag sets when the flag file reports a change, and each flag setter rewrites the whole
 * file. The flag sets hold bare IDs, so clearing or removing records leaves their flags in place.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using fastJSON;

using CU.Core;

namespace DORLABEX.Notifications
{
//=====================================================================================
	public interface INotificationRecord
	{
		int ID { get; }

		NotificationType				Type { get; }
		NotificationSeverity		Severity { get; }
		bool   IsDismissable { get; }
		NotificationExpiry			Expiry { get; }
		NotificationDisplayFrequency  DisplayFrequency { get; }
		System.Drawing.Color  Color { get; }
		string KillSwitchUser { get; }
		string KillSwitchVersion { get; }
		string Subject { get; }
		string Text { get; }
		bool IsDismissed { get; }
		bool IsSeen { get; }
		DateTime   Timestamp { get; }
		TimeSpan?   AutoDismissDelay { get; }
	}

//=====================================================================================
	public interface INotificationRecordSet
	{
		int Count { get; }
		INotificationRecord this [int id] { get; }

		bool Contains( int id );

		IEnumerable<int> IDs { get; }
		IEnumerable<INotificationRecord> Records { get; }
		IEnumerable<INotificationRecord> AllRecords { get; }

		IEnumerable<int> GetActiveIDs();
		IEnumerable<INotificationRecord> GetActiveRecords();
	}

//=====================================================================================
	public class NotificationRecordSet : INotificationRecordSet
	{
		/// <summary>
		/// Set only by a LoadFlags call that parses successfully. LoadFlagsIfNeeded uses it
		/// together with the flag file's state to decide whether to reread.
		/// </summary>
		bool myFlagsLoaded = false;

		//=====================================================================================
		//-- singleton methods
		static volatile NotificationRecordSet ourInstance;
		static readonly object _instanceLock = new object();

		public static NotificationRecordSet Instance
		{
			get { return getInstance(); }
		}
		static NotificationRecordSet getInstance()
		{
			// The outer check skips the lock once the instance exists. The inner check stops two
			// threads that both saw null from each building a set, and the field is volatile so
			// they see the finished instance.
			if ( ourInstance == null )
			{
				lock ( _instanceLock )
				{
					if ( ourInstance == null )
						ourInstance = new NotificationRecordSet();
				}
			}
			return ourInstance;
		}
	
		//=====================================================================================

		Dictionary<int, NotificationRecord> myRecords = new Dictionary<int, NotificationRecord>();

		/// <summary>
		/// These sets can hold IDs that have no record in myRecords. GetActiveIDs and
		/// GetActiveRecords filter records against the dismissed set.
		/// </summary>
		HashSet<int> myDismissedRecordIDs = new HashSet<int>();
		HashSet<int> mySeenRecordIDs = new HashSet<int>();

		/// <summary>
		/// Holds the last non-empty JSON given to SetRecordsFromJson, so a new instance can rebuild
		/// its records from it.
		/// </summary>
		SharedTextFile mySourceNotificationsFile = new SharedTextFile(
				"Notifications.json", 102400, () => { return string.Empty; }, true );
		/// <summary>
		/// Holds the flags as two text lines, written by SaveFlags and read by LoadFlags.
		/// </summary>
		SharedTextFile myNotificationFlagsFile = new SharedTextFile(
				"NotificationFlags.txt", 10240, () => { return string.Empty; }, true );

		public event Action<INotificationRecordSet,  INotificationRecord>  RecordAdded;
		/// <summary>
		/// Raised by Remove, and also by Add when the new record's ID is already present, in both
		/// cases before the old record is dropped.
		/// </summary>
		public event Action<INotificationRecordSet,  INotificationRecord>  RecordRemoving;
		/// <summary>
		/// Raised before the dictionary is emptied, and only when it holds records.
		/// </summary>
		public event Action<INotificationRecordSet>  Clearing;
		/// <summary>
		/// Raised once per AddRange, after all RecordAdded events.
		/// </summary>
		public event Action<INotificationRecordSet>  RecordsLoaded;

	//-------------------------------------------------------------------------------------

		public NotificationRecordSet()
		{
			// Records are loaded at construction, so Instance is populated on first access.
			SetRecordsFromFile();
		}

		public int    Count     { get { return myRecords.Count; } }
		public INotificationRecord   this[int id]
		{
			get
			{
				// An unknown ID yields null rather than an exception.
				NotificationRecord r; myRecords.TryGetValue( id, out r );
				return r;
			}
		}
//-------------------------------------------------------------------------------------

		public bool   Contains( int id )   { return myRecords.ContainsKey( id ); }
		/// <summary>
		/// Both properties return the live dictionary values without filtering dismissed records.
		/// Adding or removing while a caller enumerates them makes the enumeration throw.
		/// </summary>
		public IEnumerable<INotificationRecord>   Records { get { return myRecords.Values; } }
		public IEnumerable<INotificationRecord> AllRecords    { get { return myRecords.Values; } }

		public IEnumerable<int>   IDs    { get { return myRecords.Keys; } }

		public IEnumerable<int> GetActiveIDs()
		{
			// The result is copied into a list, so later changes to the set do not alter it. The
			// flags are refreshed first.
			LoadFlagsIfNeeded();
			var list = new List<int>();
			foreach ( var id in myRecords.Keys )
				if ( !myDismissedRecordIDs.Contains( id ) )
					list.Add( id );
			return list;
		}
		public IEnumerable<INotificationRecord> GetActiveRecords()
		{
			LoadFlagsIfNeeded();
			var list = new List<INotificationRecord>();
			foreach ( var r in myRecords.Values )
				if ( !myDismissedRecordIDs.Contains( r.ID ) )
					list.Add( r );
			return list;
		}

	//-------------------------------------------------------------------------------------

		public void   Clear()
		{
			// An empty set returns without raising Clearing. The flag sets are never cleared here.
			if ( myRecords.Count == 0 )
				return;

			Clearing?.Invoke( this );
			myRecords.Clear();
		}
		public void   Add( NotificationRecord record )
		{
			if ( record == null )
				throw new ArgumentNullException( nameof( record ) );

			// ID 0 is rejected further down, so for ID 0 this check is skipped and no event is
			// raised before the throw.
			if ( (record.ID != 0) && Contains( record.ID ) )
			{
				INotificationRecord r = this [record.ID];
				RecordRemoving?.Invoke( this, r );
			}

			if ( record.ID != 0 )
			{
				record.ParentSet = this;
				// Indexer assignment replaces a record with the same ID instead of throwing, as
				// Dictionary.Add would.
				myRecords[record.ID] = record;
			}
			else
				throw new ArgumentException( "NotificationRecord.ID must have a value.", nameof(record) );

			RecordAdded?.Invoke( this, record );
		}
		public void   AddRange( IEnumerable<NotificationRecord> records )
		{
			if ( records == null )
				throw new ArgumentNullException( nameof( records ) );

			foreach ( var r in records )
				Add( r );

			// Raised even for an empty sequence. If an Add throws midway, the earlier records stay
			// and this event is not raised.
			RecordsLoaded?.Invoke( this );
		}

		public bool   Remove( int id )
		{
			if (!myRecords.ContainsKey(id))
				return false;

			var record = myRecords[id];
			RecordRemoving?.Invoke( this, record );

			myRecords.Remove( id );
			return true;
		}

	//-------------------------------------------------------------------------------------

		public void   SetRecords( IEnumerable<NotificationRecord> records )
		{
			// Events fire in this order: Clearing, then RecordAdded for each record, then
			// RecordsLoaded.
			Clear();
			AddRange( records );
		}

		public void SetTestRecords()
		{
			Clear();
			AddRange( NotificationRecord.CreateTestRecords() );
		}

		public void SetRecordsFromJson( string jsonString )
		{
			// Null or empty input clears the records but leaves the stored file text as it was.
			if ( string.IsNullOrEmpty( jsonString ) )
			{
				Clear();
				return;
			}

			// The text is stored before it is parsed, so JSON that fails to parse is still saved
			// and read again by SetRecordsFromFile.
			mySourceNotificationsFile.SetText( jsonString );
			var nRecs = parseNotificationRecords( jsonString );
			// JSON that cannot be parsed yields an empty list, which still clears the set. Null
			// comes only when converting a message throws, and the current records are then kept.
			if ( nRecs != null )
				SetRecords( nRecs );
		}

		public void SetRecordsFromFile()
		{
			if ( !mySourceNotificationsFile.ExistsOnDisk() )
			{
				Clear();
				return;
			}

			string jsonString = mySourceNotificationsFile.GetText();
			SetRecordsFromJson( jsonString );
		}

		/// <summary>
		/// For example, dismissed {3, 7} and seen {3} produce "Dismissed IDs: 3, 7" and "Seen IDs:
		/// 3", with IDs in HashSet enumeration order. An empty set leaves nothing after the colon.
		/// </summary>
		void SaveFlags()
		{
			var strBld = new StringBuilder();
			strBld.Append( "Dismissed IDs: " );
			strBld.AppendLine( string.Join( ", ", myDismissedRecordIDs ) );
			strBld.Append( "Seen IDs: " );
			strBld.AppendLine( string.Join( ", ", mySeenRecordIDs ) );

			string fileString = strBld.ToString();
			myNotificationFlagsFile.SetText( fileString );
		}
		bool LoadFlags()
		{
			// Both sets are emptied before any check. A missing or empty file therefore leaves
			// them empty and returns false without setting myFlagsLoaded, so the next call reads
			// again.
			myDismissedRecordIDs.Clear();
			mySeenRecordIDs.Clear();

			if ( !myNotificationFlagsFile.ExistsOnDisk() )
				return false;

			string fileString = myNotificationFlagsFile.GetText();
			if ( string.IsNullOrEmpty(fileString) )
			{
				// When the shared file is empty, DataFile is read under the same name, and any
				// text found is copied into the shared file.
				fileString = DataFile.Read( "NotificationFlags.txt" );
				if ( !string.IsNullOrEmpty(fileString) )
					myNotificationFlagsFile.SetText( fileString );
			}
			if ( string.IsNullOrEmpty(fileString) )
				return false;

			try
			{
				// Splitting on Environment.NewLine matches the line endings that AppendLine writes
				// in SaveFlags.
				var result = fileString.Split( new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries );

				foreach ( var line in result )
				{
					if ( line.StartsWith( "Dismissed IDs:" ) )
					{
						var idString = line.Substring( "Dismissed IDs:".Length ).Trim();
						// Entries that do not parse are skipped, so "3, x, 7" gives 3 and 7, and
						// repeated IDs collapse in the set.
						foreach ( var id in idString.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries )
							.Select( id => id.Trim() ).Where( id => int.TryParse( id, out _ ) ).Select( int.Parse ) )
						{
							myDismissedRecordIDs.Add( id );
						}
					}
					else if ( line.StartsWith( "Seen IDs:" ) )
					{
						var idString = line.Substring( "Seen IDs:".Length ).Trim();
						foreach ( var id in idString.Split( new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries )
							.Select( id => id.Trim() ).Where( id => int.TryParse( id, out _ ) ).Select( int.Parse ) )
						{
							mySeenRecordIDs.Add( id );
						}
					}
				}
				myFlagsLoaded = true;
				return true;
			}
			catch ( Exception ex )
			{
				// A failure returns false, and the sets may keep the IDs parsed before the error.
				System.Diagnostics.Trace.TraceError( "Error loading notification flags from file: " + ex.Message );
				return false;
			}
		}
		bool LoadFlagsIfNeeded()
		{
			// The file is reread unless flags were loaded before and the file reports itself
			// initialized and unchanged.
			if ( myFlagsLoaded && myNotificationFlagsFile.IsInitialized && !myNotificationFlagsFile.IsChanged )
				return true;

			return LoadFlags();
		}

	//-------------------------------------------------------------------------------------

		public void   SetIsDismissed( int id, bool isDismissed )
		{
			if ( !myRecords.ContainsKey( id ) )
				throw new ArgumentException( $"No record with ID {id} exists.", nameof(id) );

			// GetIsDismissed refreshes the flags first, so the comparison and the change below act
			// on current file contents.
			bool wasDismssed = GetIsDismissed(id);
			// An unchanged value returns early, so the file is not rewritten and no property
			// change is raised.
			if ( wasDismssed == isDismissed )
				return;
			
			if ( isDismissed )
				myDismissedRecordIDs.Add( id );
			else
				myDismissedRecordIDs.Remove( id );
			
			// The whole file is rewritten, seen IDs included, before the record raises its
			// property change.
			SaveFlags();
			myRecords[id].RaisePropertyChanged( nameof(INotificationRecord.IsDismissed) );
		}

		public bool   GetIsDismissed( int id )
		{
			LoadFlagsIfNeeded();
			if ( !myRecords.ContainsKey( id ) )
				throw new ArgumentException( $"No record with ID {id} exists.", nameof(id) );
			
			return myDismissedRecordIDs.Contains( id );
		}

		public void   SetIsSeen( int id, bool isSeen )
		{
			if ( !myRecords.ContainsKey( id ) )
				throw new ArgumentException( $"No record with ID {id} exists.", nameof(id) );

			// Same sequence as SetIsDismissed: refresh, compare, change, save, notify.
			bool wasSeen = GetIsSeen(id);
			if ( wasSeen == isSeen )
				return;
			
			if ( isSeen )
				mySeenRecordIDs.Add( id );
			else
				mySeenRecordIDs.Remove( id );
			
			SaveFlags();
			myRecords[id].RaisePropertyChanged( nameof(INotificationRecord.IsSeen) );
		}
		public bool   GetIsSeen( int id )
		{
			LoadFlagsIfNeeded();
			if ( !myRecords.ContainsKey( id ) )
				throw new ArgumentException( $"No record with ID {id} exists.", nameof(id) );
			
			return mySeenRecordIDs.Contains( id );
		}

		public HashSet<int> GetDismissedRecordIDs()
		{
			LoadFlagsIfNeeded();
			// Returns a copy, so callers cannot change the internal set.
			return new HashSet<int>( myDismissedRecordIDs );
		}
		public HashSet<int> GetSeenRecordIDs()
		{
			LoadFlagsIfNeeded();
			return new HashSet<int>( mySeenRecordIDs );
		}

	//-------------------------------------------------------------------------------------

		static Dictionary<string,object>   parseJsonString( string jsonString )
		{
			if ( string.IsNullOrEmpty(jsonString) )
				return null;

			try
			{
				// The "as" cast yields null when the top-level JSON value is not an object. Parse
				// errors are logged and also yield null.
				return JSON.Instance.Parse( jsonString ) as Dictionary<string, object>;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError( "Error parsing JSON: " + ex.Message );
			}
			return null;
		}

		/// <summary>
		/// Returns null only for null or empty input. Otherwise it returns a list, which is empty
		/// when the JSON is invalid, lacks "adminMessageRecords", or that value is not an array.
		/// Array entries that are not objects are skipped, and a throwing NotificationMsg
		/// constructor ends the loop but keeps the messages already built.
		/// </summary>
		static List<NotificationMsg>   parseNotificationMsgs( string jsonString )
		{
			if ( string.IsNullOrEmpty(jsonString) )
				return null;

			var nMsgs = new List<NotificationMsg>();

			try
			{
				var json = parseJsonString( jsonString );
				if ( json != null && json.ContainsKey( "adminMessageRecords" ) )
				{
					var array = json["adminMessageRecords"] as ArrayList;
					if ( array != null )
					{
						foreach ( var obj in array )
						{
							var dict = obj as Dictionary<string, object>;
							if ( dict != null )
							{
								var nMsg = new NotificationMsg( dict );
								nMsgs.Add( nMsg );
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError( "Error parsing adminMessageRecords: " + ex.Message );
			}
			return nMsgs;
		}

		static List<NotificationRecord>   parseNotificationRecords( string jsonString )
		{
			try
			{
				// Null from empty input makes the foreach below throw, and the catch turns that
				// into null. One failing conversion likewise discards the whole list.
				var nMsgs = parseNotificationMsgs( jsonString );

				var nRecs = new List<NotificationRecord>();
				foreach ( var nMsg in nMsgs )
				{
					var nRec = nMsg.ToNotificationRecord();
					nRecs.Add( nRec );
				}
				return nRecs;
			}
			catch (Exception ex)
			{
				System.Diagnostics.Trace.TraceError( "Error converting NotificationMsgs to NotificationRecords: " + ex.Message );
			}
			return null;
		}
	}
}
