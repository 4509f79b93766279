using System;
using System.Collections.Generic;
using System.Text;

namespace com.dallezo.jmaf.util
{
	/// <summary>
	/// This helper class can be used by objects that wish to internally compute their
	/// status from the status of other objects. This calculator will compute a status
	/// of OK, ERROR, DOWNLOADING or DISCONNECTED based on the following rules:
	///
	/// ERROR - If any of the monitored objects is in ERROR status.
	/// DOWNLOADING - If none of the monitored objects is ERROR and at least one of them
	///		is in DOWNLOADING status.
	/// OK - If none of the monitored objects is in ERROR or DOWNLOADING status.
	/// DISCONNECTED - If no monitored object is connected.
	///
	/// A CompositeStatusCalculator does not differentiate its state based on absence
	/// or presence of monitored objects. If no objects are monitored, it will always
	/// claim OK status.
	///
	/// Also, if StatusInfo.getStatus() is a ConstStatus, the calculator will never
	/// claim DISCONNECTED status, based on the CS's assumption that each CS object
	/// must be immediately ready for use. However, such a calculator may still signal
	/// ERROR or DOWNLOADING, if the monitored objects signal these states.
	/// </summary>
	public class CompositeStatus : StatusListener, StatusSource
	{
		/// <summary>
		/// These values must match the status codes used by the sources, as RecountInputs counts
		/// inputs by them.
		/// </summary>
		private const int STATUS_OK = 0;
		private const int STATUS_DOWNLOADING = 1;
		private const int STATUS_ERROR = 2;
		private const int STATUS_DISCONNECTED = 3;

		private string customErrorMessage;
		private int previousStatus;
		private StatusDescription previousStatusDesc;

		private SimpleStatusSource mySource;
		private int myOkCount;
		private int myErrorCount;
		private int myDownloadingCount;
		private int myDisconnectedCount;

		private bool isStatusDescriptionComposite;

		private List<StatusSource> myInputSources = new List<StatusSource>();

		///<summary>
		/// Creates a CompositeStatus with source = this.
		///</summary>
		public CompositeStatus()
		{
			mySource = new SimpleStatusSource(this, STATUS_OK);
		}

		/// <summary>
		/// The only input source, or null if there is not exactly one input.
		/// </summary>
		public StatusSource MainInput
		{
			get
			{
				if (myInputSources.Count != 1)
				{
					return null;
				}
				return myInputSources[0];
			}
		}

		///<param name="source">
		/// Represents the CompositeStatus, i.e. the results of the computation
		/// performed by calling the static <code>compute</code> method.
		/// </param>
		public CompositeStatus(StatusSource source)
		{
			mySource = new SimpleStatusSource(source, STATUS_OK);
		}

		/// <summary>
		/// This method allows the CompositeStatus to monitor objects which
		/// did not have access to it at construction time. Since both the
		/// CompositeStatus and the source implement the StatusSource interface,
		/// they can be bound at ANY time during lifecycle of each other.
		///
		/// It is important for the objects using CompositeStatus that they invoke
		/// the addStatusSource() method as early as possible, usually during the
		/// construction time after invocation of super(). That is because the client
		/// may rely on having stable access to the status object in one branch of
		/// code (inside constructor) and then block on it in another branch (another
		/// thread). It may be difficult to detect table errors like that at development
		/// time. Impossible, if the status source is dynamically allocated itself.
		/// </summary>
		public virtual void OnConnectedToSource(StatusSource source, int sourceStatus)
		{
			// A source is added on every connect notice, so a source that connects twice is
			// counted twice until it disconnects twice.
			myInputSources.Add(source);
			RecountInputs();
			OnInputsChanged();
		}

		public virtual void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
		{
			// Only the first match is removed, mirroring one connect notice each.
			myInputSources.Remove(source);
			RecountInputs();
			OnInputsChanged();
		}

		public virtual void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
		{
			// Notices that report the same old and new status are ignored, so the counts are not
			// rebuilt.
			if (oldStatus != newStatus)
			{
				RecountInputs();
				OnInputsChanged();
			}
		}

		public virtual void AddStatusListener(StatusListener listener)
		{
			mySource.AddStatusListener(listener);
		}

		public virtual void RemoveStatusListener(StatusListener listener)
		{
			mySource.RemoveStatusListener(listener);
		}

		public virtual int Status
		{
			get
			{
				return mySource.Status;
			}
		}

		/// <summary>
		/// If a CompositeStatus has no inputs, it simply delegates to
		/// its internal StatusSource.
		/// Otherwise, it returns the StatusDescription of a
		/// randomly selected input StatusObject whose current status is the
		/// same as the status of the CompositeStatus object.
		/// </summary>
		public virtual StatusDescription StatusDescription
		{
			get
			{
				// With no inputs the description is whatever was last set internally. By default
				// that is the OK description.
				if (myInputSources.Count == 0)
				{
					return mySource.StatusDescription;
				}
				int status = mySource.Status;
				// In composite mode, descriptions of every input with the same status are joined
				// with "<br>". Example: "A" and "B" give "A<br>B". The trailing 4-character
				// separator is cut off.
				if (StatusDescriptionComposite == true)
				{
					List<string> descriptions = new List<string>();
					for (int i = 0; i < myInputSources.Count; i++)
					{
						StatusSource statusSource = myInputSources[i];
						if (statusSource.Status == status)
						{
							StatusDescription description = statusSource.StatusDescription;
							if (description != null && description.ToString() != null)
								descriptions.Add(description.ToString());
						}
					}
					if (descriptions.Count > 0)
					{
						string desc = "";
						foreach (string description in descriptions)
							desc = desc + description + "<br>";
						return new SimpleStatusDescription(desc.Substring(0, desc.Length - 4));
					}
				}
				else
				{
					// An error status gets a merged message from all erroring inputs. Other
					// statuses use the first matching input's description.
					if (status == STATUS_ERROR)
					{
						return new SimpleStatusDescription(GetCompositeStatusMessage(status, "Error", "Not Entitled"));
					}
					else
					{
						foreach (StatusSource statusSource in myInputSources)
						{
							if (statusSource.Status == status)
							{
								return statusSource.StatusDescription;
							}
						}
					}
				}
				// This is reached when no input matches the current status, for example while a
				// custom error is set.
				return mySource.StatusDescription;
			}
		}

		public virtual Boolean StatusDescriptionComposite
		{
			get
			{
				return isStatusDescriptionComposite;
			}
			set
			{
				isStatusDescriptionComposite = value;
			}
		}

		/// <summary>
		/// The counts are rebuilt from scratch on each change rather than adjusted, so they never
		/// drift from the inputs' present state. Status values outside the four known codes are not
		/// counted.
		/// </summary>
		private void RecountInputs()
		{
			myOkCount = 0;
			myDisconnectedCount = 0;
			myDownloadingCount = 0;
			myErrorCount = 0;
			foreach (StatusSource source in myInputSources)
			{
				switch (source.Status)
				{
					case STATUS_OK:
						myOkCount++;
						break;
					case STATUS_ERROR:
						myErrorCount++;
						break;
					case STATUS_DOWNLOADING:
						myDownloadingCount++;
						break;
					case STATUS_DISCONNECTED:
						myDisconnectedCount++;
						break;
				}
			}
		}


		/// <summary>
		/// Defines how the
		/// StatusDescription string should be calculated for a CompositeStatus
		/// that has more than one source. (This method will called only
		/// for CompositeStatus objects that have one or many sources, using
		/// the default implementation of the StatusDescription property that
		/// is documented in the class header comment.)
		/// The method builds a String that includes the "statusCode" and
		/// "commonPrefix" arguments, separated by ":". If the source status matches
		/// the "statusCode" argument and the status description doesn't begin
		/// with the "commonPrefix" argument then the full source status description
		/// is added to the this string. If the status doesn't match the
		/// "statusCode" argument or the status description begins
		/// with the "commonPrefix" argument then only the status description
		/// is added.
		/// </summary>
		private String GetCompositeStatusMessage(int statusCode, String defaultMessage, String commonPrefix)
		{
			StringBuilder sb = new StringBuilder();
			StringBuilder prefixedText = new StringBuilder();
			bool isPrevText = false;
			bool hasSameCommonPrefix = true;
			Boolean scp = false;
			// Each input's StatusDescription must be non-null here, or ToString throws.
			foreach (StatusSource source in myInputSources)
			{
				String status = source.StatusDescription.ToString();
				// The Contains check skips text already present, including text that is only part
				// of an earlier message.
				if (source.Status == statusCode && !sb.ToString().Contains(status))
				{
					if (isPrevText)
						sb.Append("; ");
					sb.Append(status);
					isPrevText = true;
					if (status.StartsWith(commonPrefix))
					{
						if (scp)
							prefixedText.Append(", ");
						prefixedText.Append(status.Substring(commonPrefix.Length));
						scp = true;
					}
					else
					{
						hasSameCommonPrefix = false;
					}
				}
			}
			// If every matching message starts with the prefix, the prefix is written once.
			// Example: "Not EntitledX" and "Not EntitledY" give "Not EntitledX, Y". If any message
			// lacks the prefix, all messages are joined with "; ". With no matches the default is
			// returned.
			if (scp & hasSameCommonPrefix)
				return commonPrefix + prefixedText.ToString();
			else if (isPrevText)
				return sb.ToString();
			else
				return defaultMessage;
		}

		/// -----------------------------------------------------------------------
		/// <summary>
		/// When a source is attached or detached, or monitored sources
		/// change their status, this method is invoked. A subclass may choose to override
		/// it, or override statusChanged() instead. The calling object is the one that
		/// was passed in as a parameter to addStatusSource().
		/// </summary>
		protected internal virtual void OnInputsChanged()
		{
			int newStatus;
			string newStatusDescription;
			// Priority order is error, downloading, disconnected, then OK. So one erroring input
			// outweighs any number of downloading ones. A disconnected status is still described
			// as "OK".
			if (myErrorCount > 0)
			{
				newStatus = STATUS_ERROR;
				newStatusDescription = "Error";
			}
			else if (myDownloadingCount > 0)
			{
				newStatus = STATUS_DOWNLOADING;
				newStatusDescription = "Downloading";
			}
			else if (myDisconnectedCount > 0)
			{
				newStatus = STATUS_DISCONNECTED;
				newStatusDescription = "OK";
			}
			else
			{
				newStatus = STATUS_OK;
				newStatusDescription = "OK";
			}
			// While a custom error is set, the computed status is only remembered.
			// ClearCustomError restores it, so input changes do not overwrite the custom error.
			if (customErrorMessage == null)
			{
				mySource.SetStatus(newStatus, new SimpleStatusDescription(newStatusDescription));
			}
			else
			{
				previousStatus = newStatus;
				previousStatusDesc = new SimpleStatusDescription(newStatusDescription);
			}
		}

		/// <summary>
		/// Set an error message that overrides all of the input statuses.
		/// The status is reported by this ErgonomicStatus until
		/// Clear is called at which point either this status will
		/// be reported, or a status of an input will be reported
		/// (whichever is higher priority).
		/// </summary>
		/// <param name="message">
		/// An error message that overrides all of the input statuses.
		/// The status is reported by this ErgonomicStatus until
		/// Clear is called at which point either this status will
		/// be reported, or a status of an input will be reported
		/// (whichever is higher priority).
		/// </param>
		public virtual string CustomError
		{
			set
			{
				// The status in effect before the override is saved. Setting the error again keeps
				// the status saved before the first custom error.
				if (customErrorMessage == null)
				{
					previousStatus = mySource.Status;
					previousStatusDesc = mySource.StatusDescription;
				}
				customErrorMessage = value;
				// A null value still forces ERROR, but leaves no custom error recorded, so the
				// next input change replaces it.
				mySource.SetStatus(STATUS_ERROR, new SimpleStatusDescription(value));
			}
		}

		/// <summary>
		/// Clear an error message that overrides all of the input statuses.
		/// The status is reported by this ErgonomicStatus until
		/// Clear is called at which point either this status will be reported,
		/// or a status of an input will be reported (whichever is higher priority).
		/// </summary>
		public virtual void ClearCustomError()
		{
			// Does nothing unless a custom error is active and a previous description was
			// recorded.
			if (customErrorMessage != null && previousStatusDesc != null)
			{
                customErrorMessage = null;
				mySource.SetStatus(previousStatus, previousStatusDesc);
				previousStatus = 0;
				previousStatusDesc = null;
			}
		}

		public override String ToString()
		{
			StringBuilder sb = new StringBuilder("CompositeStatus(" + GetType().ToString() + "):");
			sb.Append(" myOkCount=" + myOkCount);
			sb.Append(" myDownloadingCount=" + myDownloadingCount);
			sb.Append(" myErrorCount=" + myErrorCount);
			sb.Append(" myDisconnectedCount=" + myDisconnectedCount);
			return sb.ToString();
		}
	}
}
