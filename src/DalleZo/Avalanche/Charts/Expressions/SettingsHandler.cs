namespace DalleZo.Avalanche.Charts.Expressions
{
	/// <summary>
	/// Base of the classes that keep a share of the workspace settings (ExpressionMacros: the
	/// workspace macros) in their static SaveSettings, LoadSettings and ResetSettings methods.
	/// </summary>
	public abstract class SettingsHandler
	{
	}
}
