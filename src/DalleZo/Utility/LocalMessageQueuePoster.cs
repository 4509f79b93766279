/*
 * Throttles repeated requests to post one delegate through MessageQueuePoster. The first Post in a
 * quiet period is sent at once and opens a throttling window, and further Posts inside that window
 * are only counted. A single static background loop wakes every 250 ms and calls PeriodicTask on
 * every registered poster. Once the interval has elapsed, PeriodicTask sends one catch-up post if
 * any calls were suppressed, then closes the window. Posters stay registered in a static table
 * keyed by a per-instance ID until Dispose removes them, and the loop ends when the table is
 * empty.
 */
using System;
using System.Collections;
using CommonUtility;
using System.Windows.Forms;
using System.Threading;
using WeldeFen;
namespace DalleZo.Utility
{
	public class LocalMessageQueuePoster : IDisposable
  {
    /// <summary>
    /// A throttleIntervalMs of zero or less turns throttling off, so each Post is sent straight
    /// through.
    /// </summary>
    public LocalMessageQueuePoster( Delegate d, int throttleIntervalMs)
    {
      this.myDelegate = d;
      this.myThrottleIntervalMs = throttleIntervalMs;
      this.myStopWatch = new StopWatch();
      this.myID = getNextID();
      this.myInThrottling = false;
    }
   
    public void Dispose()
    {
      unsubscribe( this);
      this.myDelegate = null;
      this.myThrottleIntervalMs = 0;
      this.myStopWatch = null;
      this.myID = 0;
    }

    /// <summary>
    /// With a 1000 ms interval, a first Post is sent immediately and starts the stopwatch, and
    /// three more Posts within that second only raise myThrottleCount to 3. The first periodic
    /// check after 1000 ms sends one post covering all three, so the added delay can reach the
    /// interval plus one 250 ms poll.
    /// </summary>
    public void Post()
		{
      lock( this)
			{
        ourInPostCount++;
        if ( myThrottleIntervalMs <= 0)
				{
					PostDirect();
					return;
        }
        if ( this.myInThrottling)
				{
					this.myThrottleCount++;
					return; // still in throttling - don't post yet
				}
        PostDirect();
        this.myInThrottling = true;
        this.myThrottleCount = 0;
        this.myStopWatch.Start();
			}
      // This runs after the instance lock is released, because the worker loop takes the type lock
      // first and then each instance lock; taking them in the opposite order here could leave both
      // threads waiting.
      subscribe( this);
    }
    public void PostDirect()
		{
			MessageQueuePoster.Post( this.myDelegate);
			ourOutPostCount++;
		}
    /// <summary>
    /// A window with no suppressed calls ends without posting, so a lone Post is delivered exactly
    /// once.
    /// </summary>
    private void PeriodicTask()
		{
			lock( this)
			{
        if ( !this.myInThrottling)
					return;

				if ( this.myStopWatch.ElapsedMs < this.myThrottleIntervalMs)
					return;
				if ( this.myThrottleCount > 0)
				{
				  PostDirect();
				}	

        this.myInThrottling = false;
				this.myThrottleCount = 0;
			}
    }
    private int myID;
    static private int ourIDCounter = 0;
    /// <summary>
    /// IDs start at 1 and increase under the type lock, so every live poster has its own key in
    /// ourPosters.
    /// </summary>
    static private int getNextID()
		{
			lock( typeof( LocalMessageQueuePoster))
			{
        return ++ourIDCounter;
      }
    }

    /// <summary>
    /// These are the posters the worker loop visits, keyed by myID; an entry is removed only by
    /// Dispose.
    /// </summary>
    static Hashtable ourPosters = new Hashtable();

    static private void subscribe( LocalMessageQueuePoster poster)
    {
      lock( typeof( LocalMessageQueuePoster))
			{
        // Posting again after a window closes re-subscribes the same poster, and this check makes
        // that harmless.
        if ( ourPosters.Contains( poster.myID))
					return;
				ourPosters.Add( poster.myID, poster);
        if ( ourThreadRunning)
          return;
					
				// ourThreadRunning is set and cleared under the same type lock, so at most one
				// worker loop runs at a time.
				ThreadPool.QueueUserWorkItem( new WaitCallback( ThreadProc));
				ourThreadRunning = true;
			}
		}
    static private void unsubscribe( LocalMessageQueuePoster poster)
		{
			lock( typeof( LocalMessageQueuePoster))
			{
        ourPosters.Remove( poster.myID);
			}
		}
    /// <summary>
    /// This runs on a thread-pool thread, and the type lock is held while every poster is visited.
    /// When the registry empties, the loop exits, and the next subscribe starts a fresh one.
    /// </summary>
    static private void ThreadProc( Object notUsed)
		{
			while ( true)
			{
				lock( typeof( LocalMessageQueuePoster))
				{
					if ( ourPosters.Count == 0)
					{ // resource can be cleared - the thread is not needed for now
						ourThreadRunning = false;
						break;
					}

          foreach( LocalMessageQueuePoster poster in ourPosters.Values)
					{
            poster.PeriodicTask();
					}
				}
				Thread.Sleep( 250);
			}
		}
    static private void dbgOut()
		{
			double dbgPcnt = Math.Round( (double) ourOutPostCount / (ourInPostCount + ourOutPostCount), 4);
		}

    /// <summary>
    /// This is true from the Post that opened the window until PeriodicTask closes it.
    /// </summary>
    bool myInThrottling;
    int myThrottleCount;
    static bool ourThreadRunning = false;
    static long ourInPostCount = 0;
    static long ourOutPostCount = 0;
    private StopWatch myStopWatch;
    private Delegate myDelegate;
    private int myThrottleIntervalMs;
  }
}
