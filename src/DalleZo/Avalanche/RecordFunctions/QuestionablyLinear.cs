namespace DalleZo.Avalanche.RecordFunctions
{
    /// <summary>
    /// Reports back whether method itself is considered to be linear or not - if so it can be pushed
    /// over to time series functions for evaluation
    /// </summary>
    interface QuestionablyLinear
    {
        /// <summary>
        /// When true, the record function may be handed to time series functions for evaluation
        /// instead.
        /// </summary>
        bool IsLinear { get; }
    }
}
