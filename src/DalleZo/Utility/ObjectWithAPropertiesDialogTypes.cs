namespace DalleZo.Utility {
  /// <summary>
  /// What ObjectWithAPropertiesDialog.ShowPropertiesDialog hands to the dialog; objects that need
  /// more derive from it.
  /// </summary>
  public class ObjectWithAPropertiesDialogArgument  {
  }

  /// <summary>
  /// How the properties dialog was closed.
  /// </summary>
  public enum ObjectWithAPropertiesDialogResult  {
    OK,
    Cancel
  }
}
