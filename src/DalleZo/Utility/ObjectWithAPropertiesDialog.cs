/*
 * Object that shows its own properties dialog over a parent window and returns the dialog's
 * result.
 */
using System.Windows.Forms;
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.Utility {
  public interface ObjectWithAPropertiesDialog  {
    ObjectWithAPropertiesDialogResult ShowPropertiesDialog(IWin32Window parent, 
      ObjectWithAPropertiesDialogArgument argument);
  }
}
