/*
 * Where a study is shown: in a separate pane, as an overlay, or as an overlay on a new layer.
 */
namespace DalleZo.Avalanche.TimeSeriesSuite.Studies {
  public enum StudyPlacement  {
    SeparatePane,
    Overlay,
    OverlayNewLayer,
  }
}
