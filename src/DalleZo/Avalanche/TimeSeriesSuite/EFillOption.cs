/*
 * Fill modes; the first five take the values 0 to 4, and the two calendar modes take 1000 and
 * 1001.
 */
namespace DalleZo.Avalanche.TimeSeriesSuite {
  public enum EFillOption {
    None,
    Forward,
    Backwards,
    Interpolate,
    ForwardEnd,

    ForwardCalendar = 1000,
    ForwardEndCalendar = 1001,
  }
}
