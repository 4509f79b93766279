/*
 * Declares two enums, EHPType and EHPCredentials, each listing selectable modes.
 */
namespace CommonUtility
{
    public enum EHPType
    {
        EHPTUseSystem,
        EHPTBypasss,
        EHPTUseSpecific,
        EHPTUseSocks
    }

    public enum EHPCredentials
    {
        EHPCUseDefault,
        EHPCUseNetwork,
        EHPCUseSpecific
    }
}
