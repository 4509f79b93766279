namespace XL.Common.Enums
{
  /// <summary>
  /// Types of Cell format bahviour
  /// </summary>
  public enum ECellFormatType
  {
    /// <summary>
    /// Values NZ and ZN relate to ZeroFields.VolumeFields. Keep the order when values are persisted
    /// as numbers.
    /// </summary>
    None,
    NA,
    Zero,
    NZ,
    ZN,
    NoZ
  }
}
