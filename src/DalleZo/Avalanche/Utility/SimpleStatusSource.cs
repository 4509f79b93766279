using System;
using CommonUtility.Logger;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Utility
{
	/// <summary>
	/// Very simple implementation of StatusSource.
	/// </summary>
	/// <remarks>
	/// This class allows to change StatusCode and StatusDescription via public methods.
	/// </remarks>
	[Serializable]
	public class SimpleStatusSource : StatusSource
	{
		/// <summary>
		/// Creates new SimpleStatusSource
		/// </summary>
		public SimpleStatusSource(StatusCode status, StatusDescription statusDescription)
		{
			// Only Ok, Error and Downloading are allowed, and a description is required.
			CommonUtility.Param.check(status == StatusCode.Ok || status == StatusCode.Error || status == StatusCode.Downloading);
			CommonUtility.Param.check(statusDescription != null);
			myStatus = status;
			myDescription = statusDescription;
		}

		public event StatusChanged StatusChangedEvent;

		/// <summary>
		/// Changes current StatusCode and StatusDescription
		/// </summary>
		/// <param name="newStatus">New StatusCode</param>
		/// <param name="statusDescription">New StatusDescription</param>
		public virtual void SetStatus(StatusCode newStatus, StatusDescription statusDescription)
		{
			CommonUtility.Param.check(newStatus == StatusCode.Ok || newStatus == StatusCode.Error || newStatus == StatusCode.Downloading);
			CommonUtility.Param.check(statusDescription != null);
			// Both fields are set before the event is raised, so handlers read the new pair.
			myDescription = statusDescription;
			myStatus = newStatus;

			if (StatusChangedEvent != null) StatusChangedEvent(this);
		}

		/// <summary>
		/// Changes current StatusCode and StatusDescription asynchronously (if calling thread is not Message queue thread).
		/// </summary>
		/// <param name="newStatus">New StatusCode</param>
		/// <param name="statusDescription">New StatusDescription</param>
		public virtual void SetStatusAsync(StatusCode newStatus, StatusDescription statusDescription)
		{
			// On the posting thread the change is applied at once. Otherwise it is posted and
			// applied later on that thread, so StatusCode can still read the old value right after
			// this returns.
			if (MessageQueuePoster.IsPostingThread)
			{
				this.SetStatus(newStatus, statusDescription);
			}
			else
			{
				MessageQueuePoster.Post(new SetStatusAsyncDelegate(this.SetStatus), new object[] { newStatus, statusDescription });
			}
		}

		#region StatusSource Members

		/// <summary>
		/// Gets current StatusCode
		/// </summary>
		[LoggableState]
		public StatusCode StatusCode
		{
			get
			{
				return myStatus;
			}
		}

		/// <summary>
		/// Gets current StatusDescription
		/// </summary>
		[LoggableState]
		public StatusDescription StatusDescription
		{
			get
			{
				return myDescription;
			}
			set
			{
				// Setting the description directly raises no StatusChangedEvent and skips the null
				// check.
				myDescription = value;
			}
		}

		#endregion

		#region Private data members

		/// <summary>
		/// Volatile, so reads on other threads see the latest status.
		/// </summary>
		private volatile StatusCode myStatus;
		private StatusDescription myDescription;

		#endregion

		delegate void SetStatusAsyncDelegate(StatusCode newStatus, StatusDescription statusDescription);
	}
}
