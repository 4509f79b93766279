namespace DORLABEX.Base
{
    /// <summary>
    /// Dispatches user type views to their handlers.
    /// </summary>
    public interface IUserTypeHandler
    {
        /// <summary>
        /// Each overload handles one known view type and returns whether it was handled.
        /// </summary>
        bool OnDispatch(TFieldView view);
        bool OnDispatch(XLBaseParamsView view);
        bool OnDispatch(XLDataPointParamsView view);
        bool OnDispatch(XLQuoteTableParamsView view);
        bool OnDispatch(XLTimeSeriesPeriodView view);
        bool OnDispatch(XLTimeSeriesParamsView view);

        /// <summary>
        /// Dispatches an unknown user type.
        /// </summary>
        /// <param name="view">The view.</param>
        bool OnDispatchUnknown(CU.ShMem.TVarView view);
    }
}
