/*
 * Callback delegate type that takes one PublisherDisplayInfo and returns nothing.
 */
namespace LanriLia {

    public delegate void PublisherDisplayInfoUpdated(PublisherDisplayInfo info);
}
