/*
 * Keeps the most recent server time beacon and the local UTC moment it arrived, so the current
 * server time can be estimated between beacons. OnTimeBeacon stores both values and then notifies
 * the registered listeners. Time and GetTime add the local time elapsed since that arrival, and
 * RefreshTimeBeacon asks the session for a new beacon.
 */
namespace com.dallezo.jmafkit.marketcenter
{
	using System;
	using System.Collections.Generic;
	using com.dallezo.jmaf;
	using com.dallezo.jmaf.timebeacon;

	public class McTimeBeacon : CommunicationEventsAdapter, TimeBeaconProvider, IDisposable
	{
		private DateTime? myBeaconTime;
		private McSession mySession;
		private DateTime myReferenceTime = DateTime.MinValue;
		private IList<TimeBeaconListener> myListeners = new List<TimeBeaconListener>();

		public McTimeBeacon(McSession session)
		{
			this.mySession = session;
		}

		#region CommunicationEventsAdapter Implementation

		public override void OnTimeBeacon(DateTime timeBeacon)
		{
			// The arrival moment is stored next to the beacon so that later reads can add the
			// elapsed time: for a beacon of 12:00:00 read 5 seconds later, Time gives 12:00:05.
			myReferenceTime = DateTime.UtcNow;
			myBeaconTime = timeBeacon;

			// Listeners run synchronously on the caller's thread, and adding or removing a
			// listener from inside a callback changes the list during enumeration, which makes
			// List throw.
			foreach (TimeBeaconListener tbl in myListeners)
			{
				tbl.OnTimeBeaconChanged();
			}
		}

		#endregion

		#region TimeBeaconProvider Implementation
		
		public bool TimeBeaconValid => myBeaconTime != null;

		public DateTime TimeBeacon
		{
			get
			{
				if (myBeaconTime != null)
				{
					return (DateTime) myBeaconTime;
				}
				return DateTime.MinValue;
			}
		}

		/// <summary>
		/// Call this only once TimeBeaconValid is true, because casting an empty beacon throws.
		/// </summary>
		public DateTime Time => (DateTime)myBeaconTime + (DateTime.UtcNow - myReferenceTime);

		/// <summary>
		/// Returns the beacon moved forward by the time since it arrived, converted from UTC to the
		/// given time zone.
		/// </summary>
		public DateTime GetTime(TimeZoneInfo timeZone)
		{
			if (TimeBeaconValid)
			{
				if (myBeaconTime != null)
				{
					return TimeZoneInfo.ConvertTimeFromUtc(Time, timeZone);
				}
				return DateTime.MinValue;
			}
			return DateTime.MinValue;
		}

		public bool RefreshTimeBeacon()
		{
			// Nothing is sent while disconnected. A true result only means the request went out,
			// and the new beacon arrives later through OnTimeBeacon.
			if (mySession.Connected)
			{
				mySession.SendPacketToServer(new byte[] {66,0,0,0,0,0,0,0,0});
				return true;
			}
			return false;
		}

		public void AddTimeBeaconListener(TimeBeaconListener timeBeaconListener)
		{
			myListeners.Add(timeBeaconListener);
		}

		public void RemoveTimeBeaconListener(TimeBeaconListener timeBeaconListener)
		{
			myListeners.Remove(timeBeaconListener);
		}

		public void Dispose()
		{

		}

		#endregion
	}
}
