/*
 * A settable color, a flag telling whether the object is colored, and a change event.
 */
using System.Drawing;

namespace DalleZo.Utility {
  public interface Colored {
    Color Color { get; set; }
    bool IsColored { get; }
    event ColoredChanged ColoredChanged;
  }
}
