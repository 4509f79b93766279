/*
 * Collects request data into stored contexts and runs them in one batch. AddRequest wraps each
 * request in a context and lets any stored context that can consume it absorb its data; only
 * requests that no stored context accepts are kept. ExecuteFunctionalContexts then runs the stored
 * callbacks and empties the set, and subclasses decide in ApplyRequest when that happens.
 */
using System;
using System.Collections.Generic;

namespace com.dallezo.jmafkit.marketcenter.requestscheduler
{
    public abstract class DefaultRequestScheduler : IRequestScheduler, IDisposable
    {
        /// <summary>
        /// Contexts waiting for the next run; as a HashSet, it does not keep insertion order when
        /// enumerated.
        /// </summary>
        private readonly HashSet<DefaultFunctionalContext> myTSRequestsData;

        protected internal DefaultRequestScheduler()
        {
            myTSRequestsData = new HashSet<DefaultFunctionalContext>();
        }

        public abstract IRequestScheduler_FunctionalContext ApplyRequest(IRequestScheduler_IData requestData);

        public virtual void Dispose()
        {
            myTSRequestsData.Clear();
        }

        protected internal IRequestScheduler_FunctionalContext AddRequest(IRequestScheduler_IData requestData)
        {
            DefaultFunctionalContext newContext = CreateNewContext(requestData);

            bool isProcessed = false;

            // The loop does not stop at the first match, so every stored context that can consume
            // the new request merges it.
            foreach (DefaultFunctionalContext defaultFunctionalContext in myTSRequestsData)
            {
                if (defaultFunctionalContext.RequestData.CanConsume(newContext.RequestData))
                {
                    defaultFunctionalContext.RequestData.Consume(newContext.RequestData);
                    isProcessed = true;
                }
            }

            // A consumed request is not stored, so the context returned to the caller never runs
            // its own callback; its data reaches the callback of the context that absorbed it.
            if (!isProcessed)
            {
                myTSRequestsData.Add(newContext);
            }

            return newContext;
        }

        /// <summary>
        /// Subclasses can override this to return a derived context type.
        /// </summary>
        protected internal virtual DefaultFunctionalContext CreateNewContext(IRequestScheduler_IData requestData)
        {
            return new DefaultFunctionalContext(requestData);
        }

        protected internal virtual void ExecuteFunctionalContexts()
        {
            // Every stored context must have had InvokeLater called before this runs. Otherwise
            // the null callback throws, and the contexts after it do not run.
            // The set is cleared before the loop, so a callback that adds a new request stores it
            // for the next run instead of changing the set being enumerated.
            List<DefaultFunctionalContext> pendingContexts = new List<DefaultFunctionalContext>(myTSRequestsData);
            myTSRequestsData.Clear();

            foreach (DefaultFunctionalContext functionalContext in pendingContexts)
            {
                functionalContext.ExecuteInvokeLaterFunction();
            }
        }

        protected internal class DefaultFunctionalContext : IRequestScheduler_FunctionalContext
        {
            internal Action<IRequestScheduler_IData> myInvokeLaterFunction;
            internal readonly IRequestScheduler_IData myRequestData;

            public DefaultFunctionalContext(IRequestScheduler_IData requestData)
            {
                myInvokeLaterFunction = null;
                myRequestData = requestData;
            }

            public virtual IRequestScheduler_IData RequestData
            {
                get
                {
                    return myRequestData;
                }
            }

            /// <summary>
            /// Only the first callback is kept; later calls on the same context are ignored.
            /// </summary>
            public virtual void InvokeLater(Action<IRequestScheduler_IData> consumeFunc)
            {
                if (myInvokeLaterFunction != null)
                {
                    return;
                }
                myInvokeLaterFunction = consumeFunc;
            }

            protected internal virtual void ExecuteInvokeLaterFunction()
            {
                myInvokeLaterFunction(myRequestData);
            }
        }
    }
}
