using System;
using CU.ShMem;

namespace XL.Rtd
{
  /// <summary>
  /// Interface from RtdManager perspective
  /// </summary>
  internal interface IRtdTopic : IDisposable
  {
    /// <summary>
    /// Gets the topic ID.
    /// </summary>
    /// <value>The topic ID.</value>
    int TopicID { get; }

    /// <summary>
    /// Gets a value indicating whether this instance is dirty.
    /// </summary>
    /// <value><c>true</c> if this instance is dirty; otherwise, <c>false</c>.</value>
    bool IsDirty { get; }

    /// <summary>
    /// Gets the value.
    /// </summary>
    object GetValue();
    /// <summary>
    /// Returns the value as a shared-memory handle; addRef decides whether the caller receives an
    /// added reference it must release.
    /// </summary>
    FlatHandle GetValueHandle(bool addRef);

    /// <summary>
    /// Gets a value indicating whether this instance is null.
    /// </summary>
    /// <value><c>true</c> if this instance is null; otherwise, <c>false</c>.</value>
    bool IsNull { get; }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is disconnected.
    /// </summary>
    /// <value>
    /// <c>true</c> if this instance is disconnected; otherwise, <c>false</c>.
    /// </value>
    bool IsDisconnected { get; set; }
  }

  #region interface IRtdTopicFactory
  /// <summary>
  /// Builds topics for one RTD identifier; the manager picks the factory whose RtdID matches the
  /// request.
  /// </summary>
  internal interface IRtdTopicFactory
  {
    string RtdID { get; }
    /// <summary>
    /// Returns a topic even for bad arguments in the factories here, with an error topic standing
    /// in for the failed request.
    /// </summary>
    IRtdTopic Construct(IRtdTopicManager parent, Int32 topicID, string[] topicArgs);
  }
  #endregion
}
