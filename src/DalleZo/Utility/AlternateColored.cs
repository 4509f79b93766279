/*
 * A settable alternate color, a flag for whether it applies, and a change event.
 */
using System.Drawing;

namespace DalleZo.Utility {
  public interface AlternateColored {
    Color AlternateColor { get; set; }
    bool IsAlternateColored { get; }
    event AlternateColoredChanged AlternateColoredChanged;
  }
}
