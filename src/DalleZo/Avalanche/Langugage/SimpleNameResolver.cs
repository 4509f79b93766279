/*
 * Maps one fixed name to one fixed object. An Identifier whose text matches the name, ignoring
 * letter case, converts to that object.
 */
using System;

namespace DalleZo.Avalanche.Langugage
{
    public class SimpleNameResolver : ImplicitConvertFunction
    {
        private string myName;
        private object myResolveTarget;

        public SimpleNameResolver(string name, object resolveTo)
        {
            myName = name;
            myResolveTarget = resolveTo;
        }

        #region ImplicitConvertFunction Members

        public Type argumentType
        {
            get { return typeof(Identifier); }
        }

        public Type returnType
        {
            get { return myResolveTarget.GetType(); }
        }

        public bool canConvert(object o)
        {
            // Both sides are lowercased, so a resolver named "Foo" accepts "FOO" and "foo"; the
            // argument's ToString supplies its text.
            return o.ToString().ToLower().Equals(myName.ToLower());
        }

        public object invoke(object o)
        {
            // The argument is ignored: every matched name yields the same object.
            return myResolveTarget;
        }

        public bool shouldCallerTryToDisposeOfArgument
        {
            get { return false; }
        }

        #endregion
    }
}
