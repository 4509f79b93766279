/*
 * Routes a flat handle to a typed handler method according to the user type ID stored in the
 * handle. UserTypeDispatcher wraps the handle in the view that matches its type and calls the
 * matching OnDispatch overload. TUserTypeHandlerBase supplies a default for every overload, so a
 * subclass overrides only the types it handles.
 */
using CU.ShMem;

namespace DORLABEX.Base
{
    public static class UserTypeDispatcher
    {
        public static bool Dispatch(IUserTypeHandler target, FlatHandle h)
        {
            // The ID is cast straight to EUserType. Any value outside the six cases below,
            // including other enum members, falls through to OnDispatchUnknown.
            switch ((EUserType)h.UserID)
            {                
                case EUserType.Field: return target.OnDispatch(new TFieldView(h));
                case EUserType.XLBaseParams: return target.OnDispatch(new XLBaseParamsView(h));
                case EUserType.XLDataPointParams: return target.OnDispatch(new XLDataPointParamsView(h));
                case EUserType.XLQuoteTableParams: return target.OnDispatch(new XLQuoteTableParamsView(h));
                case EUserType.XLTimeSeriesPeriod: return target.OnDispatch(new XLTimeSeriesPeriodView(h));
                case EUserType.XLTimeSeriesParams: return target.OnDispatch(new XLTimeSeriesParamsView(h));

            }

            // An unmatched type gets a generic TVarView built from the handle, so the handler can
            // still inspect the data.
            return target.OnDispatchUnknown(TVarView.FromHandle(h));
        }
    }

    public class TUserTypeHandlerBase : IUserTypeHandler
    {
        private readonly bool myFailOnNotImplemented;

        public TUserTypeHandlerBase(bool failOnNotImplemented = false)
        {
            myFailOnNotImplemented = failOnNotImplemented;
        }

        #region IUserTypeHandler

        /// <summary>
        /// Passes this as the target, so a subclass's overrides are the methods the dispatcher ends
        /// up calling.
        /// </summary>
        public bool Dispatch(FlatHandle h)
        {
            return UserTypeDispatcher.Dispatch(this, h);
        }

        /// <summary>
        /// Each overload defaults to OnDispatchNotImplemented, and its result becomes the value
        /// Dispatch returns for that type.
        /// </summary>
        public virtual bool OnDispatch(TFieldView view) { return OnDispatchNotImplemented(); }
        public virtual bool OnDispatch(XLBaseParamsView view) { return OnDispatchNotImplemented(); }
        public virtual bool OnDispatch(XLDataPointParamsView view) { return OnDispatchNotImplemented(); }
        public virtual bool OnDispatch(XLQuoteTableParamsView view) { return OnDispatchNotImplemented(); }
        public virtual bool OnDispatch(XLTimeSeriesPeriodView view) { return OnDispatchNotImplemented(); }
        public virtual bool OnDispatch(XLTimeSeriesParamsView view) { return OnDispatchNotImplemented(); }
        public virtual bool OnDispatchUnknown(TVarView view) { return OnDispatchNotImplemented(); }

        protected virtual bool OnDispatchNotImplemented()
        {
            var r = myFailOnNotImplemented ? false : false;

            return r;
        }
        #endregion
    }
}
