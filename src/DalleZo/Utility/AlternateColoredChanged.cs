using System.Drawing;

// ReSharper disable once CheckNamespace
namespace DalleZo.Utility {
  /// <summary>
  /// Carries the object and its new alternate colour.
  /// </summary>
  public delegate void AlternateColoredChanged(AlternateColored colored, Color newColor);
}
