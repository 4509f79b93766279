/*
 * Lets one field hold either an Action<TParam> or a plain Action, chosen through the implicit
 * conversions, and calls it through a single Invoke that passes the parameter only to the
 * one-argument form.
 */
using System;

namespace CU.Core
{
    public struct DOptionalParamAction<TParam>
    {
        private Action<TParam> myParamAction;
        private Action myVoidAction;

        public static implicit operator DOptionalParamAction<TParam>(Action<TParam> dParamAction)
        {
            return new DOptionalParamAction<TParam>(dParamAction);
        }
        public static implicit operator DOptionalParamAction<TParam>(Action dVoidAction)
        {
            return new DOptionalParamAction<TParam>(dVoidAction);
        }

        /// <summary>
        /// The default struct holds neither action, so IsNull is true and Invoke does nothing.
        /// </summary>
        public static DOptionalParamAction<TParam> Null
        {
            get { return default(DOptionalParamAction<TParam>); }
        }

        public DOptionalParamAction(Action<TParam> dParamAction)
        {
            myParamAction = dParamAction;
            myVoidAction = null;
        }
        public DOptionalParamAction(Action dAction)
        {
            myParamAction = null;
            myVoidAction = dAction;
        }

        /// <summary>
        /// Gets whether this optional-param-action is null, in other words it has no target-action assigned.
        /// </summary>
        public bool IsNull
        {
            get
            {
                return (myParamAction == null) && (myVoidAction == null);
            }
        }
        /// <summary>
        /// Gets whether this optional-param-action has an assigned target-action.
        /// </summary>
        public bool NotNull
        {
            get
            {
                return (myParamAction != null) || (myVoidAction != null);
            }
        }
        /// <summary>
        /// Each constructor sets only one field, so normally one branch runs. Both fields are
        /// checked, so a default instance does nothing instead of failing.
        /// </summary>
        public void Invoke(TParam p)
        {
            if(myParamAction != null)
            {
                myParamAction(p);
            }
            if(myVoidAction != null)
            {
                myVoidAction();
            }
        }
        /// <summary>
        /// Because this is a struct, Clear affects only this copy; copies made earlier keep their
        /// actions.
        /// </summary>
        public void Clear()
        {
            myParamAction = null;
            myVoidAction = null;
        }
    }
}
