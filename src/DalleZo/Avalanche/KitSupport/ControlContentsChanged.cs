using DalleZo.Utility;
using VoidFunction = DalleZo.Utility.VoidFunction;

namespace DalleZo.Avalanche.KitSupport
{
  /// <summary>
  /// Interface for kit controls whose contents might change asynchronously
  /// </summary>
  public interface ControlContentsChanged
  {
    /// <summary>
    /// Raised when the control's contents change asynchronously, so a listener can refresh.
    /// </summary>
    event VoidFunction ContentsChanged;
  }
}
