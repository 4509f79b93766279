/*
 * Combines the connection states of a changing set of sources into one status, one status string
 * and one description for display. Sources are added and removed under a lock on this instance,
 * which also subscribes or unsubscribes its handler. Any change in a source triggers a recompute
 * of the combined status, which is then queued to this object's own subscribers. Two flags set
 * from outside, alternate login and token expired, override every computed result. The string
 * getters read the combined status while already holding the same lock, which works because C#
 * monitor locks are reentrant.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using CommonUtility;
using CU.ShMem;

namespace DradaVo.ConnectionManager {
	/// <summary>
	/// Merges the status of every registered source into one status and text. Reads of the status
	/// and text, and changes to the source list, run under a lock on this instance.
	/// </summary>
	public class ConnectionStatusCombiner : IConnectionStatus {
		/// <summary>
		/// Printed before a dummy kit's status until the prefix of a real kit has been seen.
		/// </summary>
		public const string DUMMY_KIT_STATUS_PREFIX = "Others: ";

		/// <summary>
		/// Both string getters update this from the last non-dummy FSPKit, so dummy kits listed
		/// after it reuse that prefix; for example, a real kit with prefix X followed by a dummy
		/// kit gives "X: " on both lines.
		/// </summary>
		private string myLastKnownKitPrefix = DUMMY_KIT_STATUS_PREFIX;
		/// <summary>
		/// When true, alternate login wins over token expired in all three getters.
		/// </summary>
		public bool myAltLoginState = false;
		public bool myTokenExpiredState = false;

		public void SetAltLoginState(bool val) {
			myAltLoginState = val;
		}

		public void SetTokenExpiredState(bool val) {
			myTokenExpiredState = val;
		}

		private List<IConnectionStatus> mySources = new List<IConnectionStatus>();
		/// <summary>
		/// When true, FSPKit sources reporting Error are left out of the combined status.
		/// </summary>
		public bool IsICERTD = false;

		public void AddConnectionStatus(IConnectionStatus ics) {
			lock (this) {
				// The Contains check keeps a source from being subscribed twice, which would queue
				// two events for each change.
				if (!mySources.Contains(ics)) {
					ics.ConnectionStatusChanged += new ConnectionStatusChangedEvent(OnKitConnectionStatusChanged);
					mySources.Add(ics);
				}
			}
		}

		public void RemoveConnectionStatus(IConnectionStatus ics) {
			lock (this) {
				if (mySources.Contains(ics)) {
					// A new delegate for the same instance method compares equal to the one
					// subscribed, so this does unsubscribe it.
					ics.ConnectionStatusChanged -= new ConnectionStatusChangedEvent(OnKitConnectionStatusChanged);
					mySources.Remove(ics);
				}
			}
		}

		#region IConnectionStatus Members

		public string ConnectionStatusString {
			get {
				lock (this) {
					// A source reporting NotConnectedAltLogin can also lead here through the
					// combined status, not only the flag.
					if (myAltLoginState || ConnectionStatus == EConnectionStatus.NotConnectedAltLogin) {
						return "Logged in from another machine";
					} else if (myTokenExpiredState) {
						return "Token expired";
					}
					StringBuilder builder = new StringBuilder();
					foreach (IConnectionStatus source in mySources) {
						if (source is FSPKit) {
							FSPKit theKit = (FSPKit)source;
							if (theKit.BaseKit is DummyKit) {
								builder.Append(myLastKnownKitPrefix);
							} else {
								myLastKnownKitPrefix = theKit.KitPrefix + ": ";
								builder.Append(myLastKnownKitPrefix);
							}
						}
						// Adds a newline only when the source's text lacks one, so each source
						// ends up on its own line.
						builder.Append(source.ConnectionStatusString + (source.ConnectionStatusString.EndsWith("\n") ? string.Empty : "\n"));
					}
					// With no sources the text falls back to the NotConnected description, or to
					// the enum name when it has none.
					if (!mySources.Any()) {
						builder.Append(EConnectionStatus.NotConnected.TryGetDescription() ?? EConnectionStatus.NotConnected.ToString());
					}
					return builder.ToString();
				}
			}
		}
		public string ConnectionStatusDescription {
			get {
				lock (this) {
					if (myAltLoginState || ConnectionStatus == EConnectionStatus.NotConnectedAltLogin) {
						return "Logged in from another machine";
					} else if (myTokenExpiredState) {
						return "Token expired";
					}
					StringBuilder builder = new StringBuilder();
					foreach (IConnectionStatus source in mySources) {
						if (source is FSPKit) {
							FSPKit theKit = (FSPKit)source;
							if (theKit.BaseKit is DummyKit) {
								builder.Append(myLastKnownKitPrefix);
							} else {
								myLastKnownKitPrefix = theKit.KitPrefix + ": ";
								builder.Append(myLastKnownKitPrefix);
							}
						}
						builder.Append(source.ConnectionStatusDescription + (source.ConnectionStatusDescription.EndsWith("\n") ? string.Empty : "\n"));
					}
					var ret = builder.ToString();
					// Unlike ConnectionStatusString, the single trailing newline is dropped here,
					// and having no sources gives an empty string.
					return ret.EndsWith("\n") ? ret.Substring(0, ret.Length - 1) : ret;
				}
			}
		}
		public EConnectionStatus ConnectionStatus {
			get {
				lock (this) {
					if (myAltLoginState) {
						return EConnectionStatus.NotConnectedAltLogin;
					} else if (myTokenExpiredState) {
						return EConnectionStatus.NotConnectedTokenExpired;
					}
					bool atLeastOneConnected = false;
					bool atLeastOneConnecting = false;
					bool atLeastOneHalfConnected = false;
					bool atLeastOneAltLogin = false;
					bool atLeastOneUnknown = false;
					if (!mySources.Any()) {
						return EConnectionStatus.NotConnected;
					}

					// Holds the status of the most recent FSPKit source; sources that are not kits
					// leave it unchanged.
					var connectionStatus = EConnectionStatus.Connecting;
					var baseKitPrefix = "";

					foreach (var source in mySources) {
						if (source is FSPKit) {
							var theKit = (FSPKit)source;
							if (!(theKit.BaseKit is DummyKit)) {
								baseKitPrefix = theKit.KitPrefix;
							}
							connectionStatus = source.ConnectionStatus;
							if (
								(connectionStatus == EConnectionStatus.Error && IsICERTD) ||
								(connectionStatus == EConnectionStatus.Connected && baseKitPrefix.StartsWith("EJIR", System.StringComparison.OrdinalIgnoreCase))
								) {
								// ignore kits
								continue;
							}
						}
						// Statuses not listed here, such as Error or ShuttingDown, set no flag.
						if (source.ConnectionStatus == EConnectionStatus.Connecting) {
							atLeastOneConnecting = true;
						} else if (source.ConnectionStatus == EConnectionStatus.PartiallyConnected) {
							atLeastOneHalfConnected = true;
						} else if (source.ConnectionStatus == EConnectionStatus.NotConnectedAltLogin) {
							atLeastOneAltLogin = true;
						} else if (source.ConnectionStatus == EConnectionStatus.Initializing) {
							atLeastOneUnknown = true;
						} else if (source.ConnectionStatus == EConnectionStatus.Connected) {
							atLeastOneConnected = true;
						}
					}

					// Any counted source that is connected makes the whole result Connected,
					// whatever the others report.
					if (atLeastOneConnected == true) {
						return EConnectionStatus.Connected;
					}

					var retVal = EConnectionStatus.Connecting;

					foreach (var source in mySources) {
						if (source is FSPKit) {
							if ((connectionStatus == EConnectionStatus.Error && IsICERTD) || (connectionStatus == EConnectionStatus.Connected && baseKitPrefix.StartsWith("EJIR", System.StringComparison.OrdinalIgnoreCase))) {
								// ignore kits
								continue;
							}
						}
						if (source.ConnectionStatus == EConnectionStatus.ShuttingDown) {
							// The first ShuttingDown source ends the scan. The result is
							// PartiallyConnected if another source was connecting or half connected.
							return (atLeastOneConnecting || atLeastOneHalfConnected) ? EConnectionStatus.PartiallyConnected : EConnectionStatus.ShuttingDown;
						} else if (source.ConnectionStatus == EConnectionStatus.Connected || source.ConnectionStatus == EConnectionStatus.NotConnectedAltLogin || source.ConnectionStatus == EConnectionStatus.NotConnected) {
							// A NotConnected source, or one in alternate login, also makes the
							// fallback result Connected.
							retVal = EConnectionStatus.Connected;
						}
					}

					// Order of priority: alternate login, then unknown (only when the fallback is
					// not Connected), then half connected, then connecting mixed with other
					// states.
					if (atLeastOneAltLogin) {
						return EConnectionStatus.NotConnectedAltLogin;
					} else if (atLeastOneUnknown && retVal != EConnectionStatus.Connected) {
						return EConnectionStatus.Initializing;
					} else if (atLeastOneHalfConnected) {
						return EConnectionStatus.PartiallyConnected;
					} else if (atLeastOneConnecting && (retVal != EConnectionStatus.Connecting)) {
						return EConnectionStatus.PartiallyConnected;
					}
					// For example, sources reporting Initializing and NotConnected set only the
					// unknown flag and make the fallback Connected. The Initializing branch is
					// therefore skipped, and Connected is returned here.
					return retVal;
				}
			}
		}

		public event ConnectionStatusChangedEvent ConnectionStatusChanged;
		/// <summary>
		/// The status argument is ignored. The combined status is recomputed and, only if there are
		/// subscribers, handed with this instance to SharedNode.Provider.Enqueue instead of the
		/// handlers being called here.
		/// </summary>
		private void OnKitConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status) {
			if (ConnectionStatusChanged != null) {
				SharedNode.Provider.Enqueue(ConnectionStatusChanged, this, ConnectionStatus);
			}
		}

		#endregion


		// Disconnect from all sources immediately
		public void DisconectAll() {
			// Unsubscribes each source before clearing the list, so their later changes no longer
			// reach this instance.
			lock (this) {
				foreach (var cs in mySources) {
					cs.ConnectionStatusChanged -= OnKitConnectionStatusChanged;
				}
				mySources.Clear();
			}
		}
	}
}
