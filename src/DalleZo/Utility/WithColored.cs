/*
 * Exposes a Colored object through a single read-only property.
 */
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.Utility {
  public interface WithColored {
    Colored Colored { get; }
  }
}
