using DORLABEX.Notifications;
using RenviRio;

using System.Windows.Forms;

namespace WeldeFen {
/// <summary>
/// Summary description for Notifier.
/// </summary>
public class Notifier : CU.WinForms.Notifier {
  /// <summary>
  /// The fixed name passed to the base is all this subclass adds.
  /// </summary>
  public Notifier()
    : base("CUPublisherNotifier") {
  }
}
}
