using System;
using System.Collections;
using CommonUtility;
using DalleZo.Serialization;

namespace DalleZo.Avalanche.Utility {
	/// <summary>
	/// A StatusSource whose status is the worst status of one of its
	/// constituent StatusSources.
	/// </summary>
	[Serializable]
	public class CompositeStatus: StatusSource, System.Runtime.Serialization.IDeserializationCallback {
		/// <summary>
		/// Add a status source: the status of the composite will henceforth
		/// be affected by it.
		/// </summary>
		/// <param name="s"></param>
		public void Add(StatusSource s) {
			// A composite must not contain itself, since it would then receive its own change
			// events.
			Param.check(!ReferenceEquals(s, this));
			myCachedStatusCodeValid = false;
			// Subscribes before adding to the list, and the cache is cleared before both and again
			// after the add, so a status change during the call still invalidates it.
			s.StatusChangedEvent += new StatusChanged(OnStatusChanged);
			lock (padlock) {
				mySources.Add(s);
				myCachedStatusCodeValid = false;
			}
		}

		/// <summary>
		/// To remain backward compatible
		/// </summary>
		protected virtual void OnDeserializationImpl() {
			// Event subscriptions are not serialized, so they are restored here for every source
			// that was.
			lock (padlock) {
				foreach (StatusSource s in mySources) {
					s.StatusChangedEvent += new StatusChanged(OnStatusChanged);
				}
			}
		}

		void System.Runtime.Serialization.IDeserializationCallback.OnDeserialization(object sender) {
			myCachedStatusCodeValid = false;
			OnDeserializationImpl();
		}

		/// <summary>
		/// Remove a StatusSource, i.e. future changes in its status no longer affect
		/// the composite status.
		/// </summary>
		/// <param name="s"></param>
		public void Remove(StatusSource s) {
			Param.check(!ReferenceEquals(s, this));
			myCachedStatusCodeValid = false;
			s.StatusChangedEvent -= new StatusChanged(OnStatusChanged);
			lock (padlock) {
				mySources.Remove(s);
			}
		}

		/// <summary>
		/// Add 2 source at once
		/// </summary>
		public void Add(StatusSource s1, StatusSource s2) {
			Add(s1);  Add(s2);
		}

		/// <summary>
		/// Remove two sources at once
		/// </summary>
		public void Remove(StatusSource s1, StatusSource s2) {
			Remove(s1);  Remove(s2);
		}

		/// <summary>
		/// Add 3 source at once
		/// </summary>
		public void Add(StatusSource s1, StatusSource s2, StatusSource s3) {
			Add(s1);  Add(s2);  Add(s3);
		}

		/// <summary>
		/// Remove three sources at once
		/// </summary>
		public void Remove(StatusSource s1, StatusSource s2, StatusSource s3) {
			Remove(s1);  Remove(s2);  Remove(s3);
		}

		/// <summary>
		/// Add 4 source at once
		/// </summary>
		public void Add(StatusSource s1, StatusSource s2, StatusSource s3, StatusSource s4) {
			Add(s1);  Add(s2);  Add(s3);  Add(s4);
		}

		/// <summary>
		/// Remove four sources at once
		/// </summary>
		public void Remove(StatusSource s1, StatusSource s2, StatusSource s3, StatusSource s4) {
			Remove(s1);  Remove(s2);  Remove(s3);  Remove(s4);
		}

		/// <summary>
		/// Add 5 source at once
		/// </summary>
		public void Add(StatusSource s1, StatusSource s2, StatusSource s3, StatusSource s4, StatusSource s5) {
			Add(s1);  Add(s2);  Add(s3);  Add(s4);  Add(s5);
		}

		/// <summary>
		/// Remove five sources at once
		/// </summary>
		public void Remove(StatusSource s1, StatusSource s2, StatusSource s3, StatusSource s4, StatusSource s5) {
			Remove(s1);  Remove(s2);  Remove(s3);  Remove(s4);  Remove(s5);
		}
		/// <summary>
		/// Add 6 source at once
		/// </summary>
		public void Add(StatusSource s1, StatusSource s2, StatusSource s3, StatusSource s4, StatusSource s5, StatusSource s6) {
			Add(s1);  Add(s2);  Add(s3);  Add(s4);  Add(s5);  Add(s6);
		}

		/// <summary>
		/// Remove six sources at once
		/// </summary>
		public void Remove(StatusSource s1, StatusSource s2, StatusSource s3, StatusSource s4, StatusSource s5, StatusSource s6) {
			Remove(s1);  Remove(s2);  Remove(s3);  Remove(s4);  Remove(s5);  Remove(s6);
		}

		/// <summary>
		/// Remove all sources.
		/// </summary>
		public void RemoveAll() {
			lock (padlock) {
				foreach (StatusSource s in (StatusSource[]) mySources.ToArray(typeof(StatusSource))) {
					s.StatusChangedEvent -= new StatusChanged(OnStatusChanged);
				}
				mySources.Clear();
			}
			myCachedStatusCodeValid = false;
		}

		/// <summary>
		/// Return the current worst status of all the sources.
		/// </summary>
		/// <returns></returns>
		private StatusCode GetStatusCode() {
			bool downloading = false;
			lock (padlock) {
				foreach (StatusSource s in mySources) {
					// Error outranks Downloading, which outranks Ok. The first Error returns at
					// once, and an empty composite reports Ok.
					if (s.StatusCode == StatusCode.Error) return StatusCode.Error;
					if (s.StatusCode == StatusCode.Downloading) downloading = true;
				}
			}
			if (downloading) return StatusCode.Downloading;
			return StatusCode.Ok;
		}

		/// <summary>
		/// Return whether any of the sources are downloading.
		/// </summary>
		/// <returns></returns>
		public bool IsAnyDownloading {
			get {
				bool res = false;
				lock (padlock) {
					foreach (StatusSource s in mySources.ToArray()) {
						if (s.StatusCode == StatusCode.Downloading) { res = true; break; }
					}
				}
				return res;
			}
		}

		/// <summary>
		/// Return the current status of all the sources, or a cached status.
		/// </summary>
		public StatusCode StatusCode {
			get {
				lock (padlock) {
					if (!myCachedStatusCodeValid) {
						myCachedStatusCodeValid = true;
						myCachedStatusCode = GetStatusCode();
					}
					return myCachedStatusCode;
				}
			}
		}

		/// <summary>
		/// Return a status description of one of the sources whose status
		/// matches the worst status.
		/// </summary>
		/// <returns></returns>
		public StatusDescription StatusDescription {
			get {
				StatusCode sc = StatusCode;
				lock (padlock) {
					foreach (StatusSource s in mySources) {
						if (s.StatusCode == sc)
							return s.StatusDescription;
					}
				}
				// the above was a try to avoid a re-calculation of
				// StatusCode.  However, something sneaky could go
				// under this function, e.g. a status downgrade
				// notification immediately posted after the above lock
				// has been obtained.  No locks would have prevented this.
				// So, as a safety net, we
				// do the whole thing again.  Here it is safe because if a
				// change happens under the function all calculations to
				// follow would properly change, without leaving the
				// calculations in a mess.
				myCachedStatusCodeValid = false;
				sc = StatusCode;
				// This second pass also runs under the lock.
				lock (padlock) {
					foreach (StatusSource s in mySources) {
						if (s.StatusCode == sc)
							return s.StatusDescription;
					}
				}
			
				return null;
			}
		}

		/// <summary>
		/// Check whether this composite status source is found to have at least one inner input
		/// with the given status.  A status of Downloading is not considered to be error.  This method
		/// can match a leaf status source (not a CompositeStatus) or a CompositeStatus.  No recursion is
		/// employed when the given status source is a CompositeStatus; instead, Contains is used recursively
		/// to check for status source, which is an optimization.
		/// </summary>
		/// <param name="statusCode">The status whose existence in the inputs tree is to be checked</param>
		/// <returns>true if an error was found, false if all statuses are OK (possibly with some downloading).</returns>
		public bool Contains(StatusCode statusCode) {
			// A nested composite is searched by its own Contains, so the leaf statuses decide, not
			// its worst-of summary.
			lock (padlock) {
				foreach (StatusSource s in mySources) {
					CompositeStatus c = s as CompositeStatus;
					if (c != null) {
						if (!c.Contains(statusCode)) continue;
						return true;
					}
					if (s.StatusCode == statusCode) return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Notification channel
		/// </summary>
		public event StatusChanged StatusChangedEvent;

		/// <summary>
		/// Respond to events from inner status sources; cascade them.
		/// </summary>
		/// <param name="s"></param>
		public void OnStatusChanged(StatusSource s) {
			myCachedStatusCodeValid = false;
			if (StatusChangedEvent != null) StatusChangedEvent(this);
		}

		// thread context
		private volatile StatusCode myCachedStatusCode;
		private volatile bool myCachedStatusCodeValid;

		// constituents
		private ArrayList mySources = new ArrayList();
		/// <summary>
		/// The lock is static, so all CompositeStatus instances share one lock.
		/// </summary>
		private static readonly object padlock = new object();
	}
}
