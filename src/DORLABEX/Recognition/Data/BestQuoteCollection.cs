using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace DORLABEX.Recognition.Data
{
  /// <summary>
  /// This class is used to collect top of book information in best to worst order.
  /// </summary>
  internal class BestQuoteCollection : IDisposable
  {
    /// <summary>
    /// The value, in milliseconds, of the quote expiration period.
    /// </summary>
    public const int EXPIRATION_PERIOD = 10 * 60 * 1000;
    /// <summary>
    /// The value, in milliseconds, of the interval at which the expiration timer ticks.
    /// </summary>
    public const int EXPIRATION_TICK = 10 * 1000;

    /// <summary>
    /// This event notifies listeners when the best quote changes because of addition or expiration.
    /// </summary>
    public event Action FieldsChangedEvent;
    private readonly object _syncObj = new object();
    /// <summary>
    /// Quotes are kept ordered by the given comparer, so Min is the best one. A quote the comparer
    /// ranks equal to one already held is not added, since a SortedSet holds no duplicates.
    /// </summary>
    private readonly SortedSet<Quote> _quotes;
    /// <summary>
    /// Holds one quote per sender; it is how a sender's previous quote is found and taken out of
    /// the set.
    /// </summary>
    private readonly IDictionary<string, Quote> _quotesMap = new Dictionary<string, Quote>();
    private readonly Timer _expirationTimer;

    //To detect redundant calls
    private volatile bool _disposedValue = false;

    public BestQuoteCollection(IComparer<Quote> comparer)
    {
      _quotes = new SortedSet<Quote>(comparer);
      // The first tick comes after 10000 ms and later ticks follow every 10000 ms.
      _expirationTimer = new Timer(OnExpirationTimerTick, null, EXPIRATION_TICK, EXPIRATION_TICK);
    }

    private void OnExpirationTimerTick(object state)
    {
      // If Add holds the lock, this tick is skipped rather than waiting; the next tick tries again
      // 10 s later.
      if(Monitor.TryEnter(_syncObj))
      {
        try
        {
          RemoveExpired();
        }
        finally
        {
          Monitor.Exit(_syncObj);
        }
      }
    }

    private bool IsExpired(Quote quote, DateTime now)
    {
      // A quote expires exactly 600000 ms (10 minutes) after SentDate, because the check uses <=.
      return quote.SentDate.AddMilliseconds(EXPIRATION_PERIOD) <= now;
    }

    private void RemoveExpired(DateTime now)
    {
      var initialBest = GetBest();

      // Loops over a copy, since removing from a SortedSet while enumerating it throws.
      foreach(var it in _quotes.ToList())
      {
        if(_disposedValue)
        {
          break;
        }

        if(it != null && IsExpired(it, now))
          _quotes.Remove(it);
      }

      var finalBest = GetBest();
      // This compares references, so the event fires only when a different quote object is now
      // best.
      if(initialBest != finalBest)
        FieldsChangedEvent?.Invoke();
    }

    private void RemoveExpired() => RemoveExpired(DateTime.UtcNow);

    /// <summary>
    /// Adds a quote to our collection.
    /// </summary>
    public void Add(double quote, int size, string sender, DateTime sentDate)
    {
      lock(_syncObj)
      {
        var initialBest = GetBest();
        if(_quotesMap.TryGetValue(sender, out var old))
        {
          // The old quote must leave the set before its replacement goes in, so each sender has at
          // most one quote ranked.
          _quotes.Remove(old);
        }

        _quotesMap[sender] = old = new Quote
        {
          Value = quote,
          Size = size,
          SentDate = sentDate
        };

        _quotes.Add(old);

        var now = DateTime.UtcNow;
        var newBest = GetBest();
        // If the new best is already expired, a full sweep runs instead; the sweep raises the
        // event itself when the best changes.
        if(newBest != null && IsExpired(newBest, now))
        {
          RemoveExpired(now);

        }
        else if(newBest != initialBest)
        {
          // Fires only when the best quote differs from the one before this add.
          FieldsChangedEvent?.Invoke();
        }
      }
    }

    /// <summary>
    /// Gets the current best quote.
    /// </summary>
    public Quote GetBest() => _quotes.Min;

    /// <summary>
    /// This class encapsulates quote values that were sent at a specific UTC date and time.
    /// </summary>
    public class Quote
    {
      public double Value { get; set; }
      public int Size { get; set; }
      /// <summary>
      /// The UTC date that the quote was sent.
      /// </summary>
      public DateTime SentDate { get; set; }
    }


    #region IDisposable Support

    protected virtual void Dispose(bool disposing)
    {
      if(!_disposedValue)
      {
        if(disposing)
        {
          _expirationTimer?.Dispose();
        }

        _disposedValue = true;
      }
    }

    // override a finalizer only if Dispose(bool disposing) above has code to free unmanaged resources.
    ~BestQuoteCollection()
    {
      // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
      Dispose(false);
    }

    // This code added to correctly implement the disposable pattern.
    public void Dispose()
    {
      // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
      Dispose(true);
    }
    #endregion
  }
}
