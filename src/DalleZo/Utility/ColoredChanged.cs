using System.Drawing;

// ReSharper disable once CheckNamespace
namespace DalleZo.Utility {
  /// <summary>
  /// Carries the object and its new colour.
  /// </summary>
  public delegate void ColoredChanged(Colored colored, Color newColor);
}
