/*
 * Keeps one RecognitionRecord per symbol for a given message provider and context pair, and a
 * static registry allows only one facet per such pair. A record is created lazily, either on
 * lookup, where it is seeded from the latest stored ask, bid and trade for the symbol, or when a
 * message for a new symbol arrives. Each incoming message writes its fields into the symbol's
 * record and is then passed to the context as a bid, ask or trade, chosen by its first field.
 * Dispose detaches the handler, leaves the registry only if this facet is still the one
 * registered, and disposes the records.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using DORLABEX.Recognition.Context.Entities;
using Ask = DORLABEX.Recognition.Context.Entities.Ask;
using VallariaContext = DORLABEX.Recognition.Context.VallariaContext;

namespace DORLABEX.Recognition.Data
{
  /// <summary>
  /// This class provides a container for the records that have arrived via listening to
  /// the given <see cref="MessageProvider"/> instance.
  /// </summary>
  public class RecognitionRecordFacet : IDisposable
  {
    /// <summary>
    /// Registry key; two keys are equal when both members compare equal with ==.
    /// </summary>
    private class Id
    {
      public QuoteMessageProvider MessageProvider { get; }
      public VallariaContext VallariaContext { get; }

      public Id(QuoteMessageProvider messageProvider, VallariaContext vallariaContext)
      {
        MessageProvider = messageProvider;
        VallariaContext = vallariaContext;
      }

      public override bool Equals(object obj)
      {
        var other = (Id)obj;
        return (other.MessageProvider == MessageProvider)
          && (other.VallariaContext == VallariaContext);
      }

      public override int GetHashCode() => MessageProvider.GetHashCode() ^ VallariaContext.GetHashCode();
    }

    /// <summary>
    /// Shared by every facet; the constructor's TryAdd makes a second facet for an equal pair
    /// throw.
    /// </summary>
    private static readonly ConcurrentDictionary<Id, RecognitionRecordFacet> _instances = 
      new ConcurrentDictionary<Id, RecognitionRecordFacet>();

    private readonly Id _id;
    /// <summary>
    /// Keys compare ordinally ignoring case, so "abc" and "ABC" share one record.
    /// </summary>
    private readonly IDictionary<string, RecognitionRecord> _symbols 
      = new Dictionary<string, RecognitionRecord>(
        StringComparer.OrdinalIgnoreCase
        );

    /// <summary>
    /// Creates a new instance of <see cref="RecognitionRecordFacet"/>.
    /// </summary>
    /// <param name="messageProvider">
    /// The instance that provides the quote message that will be parsed.
    /// </param>
    /// <param name="vallariaContext">
    /// The instance that contains the recognition records.
    /// </param>
    public RecognitionRecordFacet(QuoteMessageProvider messageProvider, VallariaContext vallariaContext)
    {
      _id = new Id(messageProvider, vallariaContext);
      // TryAdd fails when an equal Id is already registered, so the constructor throws and this
      // instance is never stored.
      if(!_instances.TryAdd(_id, this))
        throw new Exception($"Unable to create multiple record facets for the same {vallariaContext} and {messageProvider}.");

      messageProvider += OnQuoteMessageReceived;
    }

    public QuoteMessageProvider MessageProvider
    {
      get => _id.MessageProvider;
    }

    public VallariaContext VallariaContext
    {
      get => _id.VallariaContext;
    }

    public event Action FieldsChanged;

    public bool ThrottleRecordUpdates { get; set; }

    /// <summary>
    /// Gets the full list of fields that represent the keys in the data structure.
    /// </summary>
    public RecognitionRecordField[] GetFields() =>
      RecognitionRecordFieldCollection.Fields
        .OrderBy(it => it.Name)
        .ToArray();

    /// <summary>
    /// Gets the record for the given symbol.
    /// </summary>
    public RecognitionRecord GetRecordFor(string symbolName)
    {
      var symbolKey = symbolName;
      RecognitionRecord result;
      // Lookup, seeding and insert happen under one lock, so two callers asking for a new symbol
      // cannot both seed it.
      lock(_symbols)
      {
        if(_symbols.TryGetValue(symbolKey, out result))
          return result;

        var symbolStrName = symbolName;
        // LastOrDefault takes the last match in the collection's enumeration order, or null when
        // the symbol has none.
        var ask = VallariaContext.Instance.Asks
          .LastOrDefault(it => String.Equals(it.Symbol, symbolStrName, StringComparison.OrdinalIgnoreCase));
        var bid = VallariaContext.Instance.Bids
          .LastOrDefault(it => String.Equals(it.Symbol, symbolStrName, StringComparison.OrdinalIgnoreCase));
        var trade = VallariaContext.Instance.Trades
          .LastOrDefault(it => String.Equals(it.Symbol, symbolStrName, StringComparison.OrdinalIgnoreCase));

        result = _symbols[symbolKey] = new RecognitionRecord();
        // Null entries and entries without a message are dropped, and the rest are applied oldest
        // first, so newer values overwrite older ones on shared fields; a bid sent before a trade
        // has its overlapping fields replaced by the trade's.
        foreach(var it in new DORLABEX.Recognition.Context.Entities.Recognition[] { ask, bid, trade } //The order is significant
          .Where(it => it != null && it.Message != null)
          .OrderBy(it => it.SentDate))
        {
          var message = it.Message;
          var fields = message.ToRecognitionRecordFields();
          var values = message.ToFieldValues();
          result[fields] = values;
        }
      }

      return result;
    }

    /// <summary>
    /// Gets the record for the given symbol.
    /// </summary>
    public RecognitionRecord GetRecordFor(string symbol, bool isSnapshot)
    {
      var result = GetRecordFor(symbol);
      // With isSnapshot the record goes through ICloneable.Clone; otherwise the live stored record
      // is returned and keeps changing as messages arrive.
      return isSnapshot ? (RecognitionRecord) ((ICloneable) result).Clone() : result;
    }

    private void OnQuoteMessageReceived(object sender, QuoteMessage message)
    {
      // A null message or a blank symbol is ignored.
      if(string.IsNullOrWhiteSpace(message?.Symbol))
        return;

      RecognitionRecord record;
      // Only find-or-create is locked; the field writes and context calls below run outside the
      // lock.
      lock(_symbols)
      {
        if(!_symbols.TryGetValue(message.Symbol, out record))
        {
          _symbols[message.Symbol] = record = new RecognitionRecord();
        }
      }

      var fields = message.ToRecognitionRecordFields();
      var values = message.ToFieldValues();
      record[fields] = values;

      // The message kind is chosen by its first field: Value.Bid updates the best bid and stores a
      // bid, Value.Ask the same for asks, and anything else, including an empty field list, is
      // stored as a trade.
      var first = fields.FirstOrDefault();
      if(first == RecognitionRecordFieldCollection.GetRecordField("Value.Bid"))
      {
        record.UpdateBestBid();
        VallariaContext.AddBid(message);
      }
      else if(first == RecognitionRecordFieldCollection.GetRecordField("Value.Ask"))
      {
        record.UpdateBestAsk();
        VallariaContext.AddAsk(message);
      }
      else
        VallariaContext.AddTrade(message);
    }

    #region IDisposable Support

    //To detect redundant calls
    private bool _disposedValue = false;

    protected virtual void Dispose(bool disposing)
    {
      if(!_disposedValue)
      {
        if(disposing)
        {
          var provider = MessageProvider;
          if(provider != null)
            provider -= OnQuoteMessageReceived;

          // The entry is removed only if it still points at this instance, so an equal key
          // registered by another facet stays.
          if(_instances.TryGetValue(_id, out var instance)
            && ReferenceEquals(this, instance))
          {
            _instances.TryRemove(_id, out _);
          }

          foreach(var it in _symbols.Values)
          {
            it?.Dispose(false);
          }
        }

        _disposedValue = true;
      }
    }

    /// <summary>
    /// Only Dispose(false) runs here, which sets the flag and leaves the handler, registry entry
    /// and records untouched.
    /// </summary>
    ~RecognitionRecordFacet()
    {
      Dispose(false);
    }

    // This code added to correctly implement the disposable pattern.
    public void Dispose()
    {
      // Do not change this code.  Put cleanup code in Dispose(bool disposing) above.
      Dispose(true);
      // Cleanup has already run, so the finalizer is not needed.
      GC.SuppressFinalize(this);
    }
    #endregion
  }
}
