/// <summary>
/// Delegate taking three arguments by value and a fourth by reference, returning TResult.
/// </summary>
delegate TResult Applying<T1, T2, T3, T4, TResult>(T1 arg1, T2 arg2, T3 arg3, ref T4 arg4);
