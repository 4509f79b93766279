namespace CU.Core.Misc
{
    /// <summary>
    /// Members after EECNone are numbered 1 to 5 in order, so reordering changes their values.
    /// </summary>
    public enum EExternalCommand
    {
        EECNone = 0,

        EECFocusLauncher,
        AutoUpdateStartManually,
        AutoUpdateSettingsChanged,
        ClearIV,
        AutoUpdateCheckForUpdates

    } // end of enum EExternalCommand

    /// <summary>
    /// Receives the commands listed in EExternalCommand.
    /// </summary>
    public interface ExternalCommandReceiver
    {
        void ExecuteCommand(EExternalCommand cmd);

    } // end of interface ExternalCommandReceiver

} // end of namespace CU.Core.Misc
