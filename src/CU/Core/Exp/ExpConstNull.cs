using CU.Logger;
using System;

namespace CU.Core.Exp
{
    /// <summary>
    /// Representation of constant NULL in expressions
    /// </summary>
    class ExpConstNull : CoreNotRefCounted, IExpValue
    {
        private StrView myText;

        //######################### ctors ##########################
        /// <summary>
        /// Creates a constant null in an expression
        /// </summary>
        /// <param name="text">A position in the expression source text to link to</param>
        public ExpConstNull(StrView text)
        {
            myText = text;
        }

        #region >>>>>>>>>>> IExpValue Members
        /// <summary>
        /// This class never raises the event, because a constant null never changes. Subscribers
        /// are still accepted.
        /// </summary>
        public event Action<IExpValue> Changed;

        /// <summary>
        /// Gets a type of the CU.Core.Exp value for implicit conversions and for final calling the CU.Core.Exp function
        /// </summary>
        public Type ValueType => typeof(object);

        /// <summary>
        /// If object is constant (true if result of applying an unary or binary operation is constant)
        /// </summary>
        public bool IsConst => true;

        /// <summary>
        /// The value is always null while ValueType reports object, so consumers must accept null
        /// under the general object type.
        /// </summary>
        public object ObjValue => null;

        public bool IsError => false;

        /// <summary>
        /// Null because IsError is always false.
        /// </summary>
        public String ErrorText => null;
        #endregion
        #region >>>>>>>>>>> IExpToken Members
        /// <summary>
        /// Text line in expression (from left value)
        /// </summary>
        public StrView Text => myText;
        #endregion
    }
}
