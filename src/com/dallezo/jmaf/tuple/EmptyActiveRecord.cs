/*
 * Provides a record that holds no fields: every read returns 0 or null, flag and value queries
 * return false, and record listeners, Refresh and Dispose do nothing. Only its status is live. It
 * is held in one SimpleStatusSource that the constructor creates and SetStatus replaces, and
 * status listeners and the Status and StatusDescription properties all go through whichever source
 * is current.
 */
namespace com.dallezo.jmaf.tuple
{
	using System;
	using SimpleStatusSource = com.dallezo.jmaf.util.SimpleStatusSource;
	using SimpleStatusDescription = com.dallezo.jmaf.util.SimpleStatusDescription;
	
	public class EmptyActiveRecord:ActiveRecord
	{
		private bool InstanceFieldsInitialized = false;

		private void  InitializeInstanceFields()
		{
			// A new record reports status 0 with the description "OK".
			myStatus = new SimpleStatusSource(this, 0, new SimpleStatusDescription("OK"));
		}

		/// <summary>
		/// Always empty, so this record never exposes any fields.
		/// </summary>
		private ActiveField[] ourFields = new ActiveField[0];
		private SimpleStatusSource myStatus;

		public EmptyActiveRecord()
		{
			if (!InstanceFieldsInitialized)
			{
				InitializeInstanceFields();
				InstanceFieldsInitialized = true;
			}
		}
		
		/// <summary>
		/// This builds a new status source instead of updating the old one. Listeners added through
		/// AddStatusListener before this call stay on the old source and are not carried over.
		/// </summary>
		protected void  SetStatus(int statusCode, string statusDescription)
		{
			myStatus = new SimpleStatusSource(this, statusCode, new SimpleStatusDescription(statusDescription));
		}
		
		public virtual ActiveField[] Fields => ourFields;

		/// <summary>
		/// Every field reads as 0, not as the FieldValueMap unbound marker, whatever field is asked
		/// for.
		/// </summary>
		public virtual int ReadIntField(ActiveField field)
		{
			return 0;
		}
		
		public virtual double ReadDoubleField(ActiveField field)
		{
			return 0;
		}
		
		public virtual object ReadField(ActiveField field)
		{
			return null;
		}
		
		public virtual bool HasGlobalFlag(ActiveField field, ActiveFieldFlag activeFieldFlag)
		{
			return false;
		}
		
		public virtual void  ClearGlobalFlag(ActiveField field, ActiveFieldFlag activeFieldFlag)
		{
		}
		
		public virtual bool HasValue(ActiveField field)
		{
			return false;
		}
		
		/// <summary>
		/// Record listeners are not stored, since the record has no field data that could change
		/// and be reported.
		/// </summary>
		public virtual void  AddActiveRecordListener(ActiveRecordListener listener)
		{
		}
		
		public virtual void  RemoveActiveRecordListener(ActiveRecordListener listener)
		{
		}
		
		public virtual void  AddStatusListener(StatusListener statusListener)
		{
			myStatus.AddStatusListener(statusListener);
		}
		
		public virtual void  RemoveStatusListener(StatusListener statusListener)
		{
			myStatus.RemoveStatusListener(statusListener);
		}
		
		public virtual int Status => myStatus.Status;

        public virtual StatusDescription StatusDescription => myStatus.StatusDescription;

        public virtual System.Object Clone()
		{
			// Returns the same instance instead of a copy, since the record holds no field data.
			return this;
		}
		
		public virtual bool AmISnapshotRecord()
		{
			// Always reports itself as a snapshot.
			return true;
		}
		
		public virtual void  Refresh()
		{
			//no op
		}
		
		public virtual void  Dispose()
		{
		}
	}
}
