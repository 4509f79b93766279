/*
 * Supplies a Notifier subclass whose base constructor receives a fixed name string.
 */
using CU.WinForms;

namespace CUPublisher
{
    internal class CUPublisherNotifier : Notifier
    {
        public CUPublisherNotifier() : base("CUPublisherNotifier") { }
    }
}
