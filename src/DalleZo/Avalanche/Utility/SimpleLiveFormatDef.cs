/*
 * Holds a FormatDefinition whose setter raises FormatDefChanged when a different value is
 * assigned. It also subscribes to the static FormatDefinition.Changed event and re-raises it as
 * its own FormatDefChanged. The reference count starts at 1, and reaching 0 only removes that
 * static subscription.
 */
using System;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Utility
{
	/// <summary>
	/// Very simple implementation of LiveFormatDef with no relevance to live content.
	/// </summary>
	[Serializable]
	public class SimpleLiveFormatDef : SimpleStatusSource, LiveFormatDef, RefCounted
	{
		/// <summary>
		/// Creates new SimpleLiveFormatDef
		/// </summary>
		public SimpleLiveFormatDef(FormatDefinition def, StatusCode status) : base(status, new SimpleStatusDescription(status))
		{
			myFormatDefinition = def;
			// The static event keeps this object reachable and notified until the count reaches 0,
			// so every IncrementRefCount needs a matching DecrementRefCount.
			SubscribeToValueDisplayFormatChanges();

			myRefCount = 1;
		}

		#region LiveFormatDef Members

		#region ErgonomicName Members

		public FormatDefinition FormatDef
		{
			get { return myFormatDefinition; }
			set
			{
				// Reassigning the current value raises nothing.
				if(myFormatDefinition != value)
				{
					myFormatDefinition = value;
					if(FormatDefChanged != null) FormatDefChanged(this);
				}
			}
		} 

		#endregion

		#region ChartDataSource Members

		public bool IsSnapshot
		{
			get { return false; }
			set { }
		}

		public void Refresh()
		{
			// nothing to do
		}

		#endregion

		#endregion

		private void OnFormatDefinitionChanged()
		{
			if(this.FormatDefChanged != null) this.FormatDefChanged(this);
		}

		private void SubscribeToValueDisplayFormatChanges()
		{
			FormatDefinition.Changed += new FormatDefinitionChanged(OnFormatDefinitionChanged);
		}

		private void UnsubscribeFromValueDisplayFormatChanges()
		{
			FormatDefinition.Changed -= new FormatDefinitionChanged(OnFormatDefinitionChanged);
		}

		#region RefCounted Members

		public event FormatDefChanged FormatDefChanged;

		public void IncrementRefCount()
		{
			myRefCount++;
		}

		public void DecrementRefCount()
		{
			myRefCount--;
			if(myRefCount == 0)
			{
				UnsubscribeFromValueDisplayFormatChanges();
			}
		}

		#region RefCounted Members

		public int RefCount
		{
			get { return GetRefCount(); }
		}

		#endregion

		public int GetRefCount()
		{
			return myRefCount;
		}

		#endregion

		private FormatDefinition myFormatDefinition;

		/// <summary>
		/// Not serialized; because no constructor runs, a deserialized copy has count 0 and no
		/// static subscription.
		/// </summary>
		[NonSerialized]
		private int myRefCount;
	}
}
