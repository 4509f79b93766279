/*
 * Void callback delegate types named by their single parameter, plus ones for publisher info
 * updates and RTD handle/value changes.
 */
namespace WeldeFen
{
    using WeldeFen;

    public delegate void VoidFunctionByteArray(byte[] param);
    public delegate void VoidFunction();
    public delegate void VoidFunctionObject(object param);
    public delegate void VoidFunctionString(string param);
    public delegate void PublisherDisplayInfoUpdated(PublisherDisplayInfo info);
    public delegate void RtdValueChangedEv(uint handle, object value);

}
