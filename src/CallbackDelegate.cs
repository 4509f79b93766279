/// <summary>
/// Declares an internal callback type that takes no arguments and returns nothing.
/// </summary>
internal delegate void CallbackDelegate();
