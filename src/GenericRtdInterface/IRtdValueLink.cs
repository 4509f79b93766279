/*
 * Disposable link that raises Changed when its value changes; ToString gives the link as text.
 */
using System;

namespace GenericRtdInterface {
  public interface IRtdValueLink : IDisposable {
    event EventHandler Changed;

    string ToString();
  }
}
