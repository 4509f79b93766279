/*
 * Two-valued result kind, OK or Error, with OK as the default value 0.
 */
namespace DradaVo.Utility
{
    public enum MessageType
    {
        OK,
        Error
    };
}
