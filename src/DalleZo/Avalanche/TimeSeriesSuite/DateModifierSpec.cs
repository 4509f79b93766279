namespace DalleZo.Avalanche.TimeSeriesSuite {
  // types of date spec
  // BOD, EOD, BOW, EOW, BOM, EOM, BOY, EOY
  public enum DateModifierSpec {
    /// <summary>
    /// Begin and end of day, week, month and year, in that pairwise order.
    /// </summary>
    BOD,
    EOD,
    BOW,
    EOW,
    BOM,
    EOM,
    BOY,
    EOY
  }

}
