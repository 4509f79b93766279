using JaltaZa.Interfaces;
using System.Collections;
using System.Collections.Generic;

namespace JaltaZa.Implementation.ExpressionNodes
{
    /// <summary>
    /// Stores a list of function with unique names (capitalized)
    /// </summary>
    public class ExpFunctionSet : IExpFunctionSet
    {
        /// <summary>
        /// Keys are stored lower-cased, which makes lookups and duplicate checks case-insensitive.
        /// </summary>
        Dictionary<string, IExpFunction> myFunctions = new Dictionary<string, IExpFunction>();

        /// <summary>
        /// Default constructor
        /// </summary>
        public ExpFunctionSet()
        {
        }

        /// <summary>
        /// Constructor which adds a series of functions
        /// </summary>
        /// <param name="initialFunctions"></param>
        public ExpFunctionSet(IEnumerable<IExpFunction> initialFunctions)
        {
            foreach (var func in initialFunctions)
            {
                Add(func);
            }
        }

        #region IExpFunctionSet Members

        /// <summary>
        /// Returns total count of functions
        /// </summary>
        public int Count
        {
            get { return myFunctions.Count; }
        }

        /// <summary>
        /// Gets a registered function or null if it isn't supported
        /// </summary>
        /// <param name="functionName"></param>
        /// <returns></returns>
        public IExpFunction Get(string functionName)
        {
            IExpFunction result;
            // A null name throws here. An unknown name returns null.
            if (myFunctions.TryGetValue(functionName.ToLower(), out result))
                return result;

            return null;
        }

        /// <summary>
        /// Adds a function to the list (returns false if it already exists and isn't overridden)
        /// </summary>
        /// <param name="function"></param>
        /// <param name="isOverride"></param>
        /// <returns></returns>
        public bool Add(IExpFunction function, bool isOverride = false)
        {
            // Names that differ only in case collide, for example "Add" and "ADD".
            var name = function.Name.ToLower();
            if (myFunctions.ContainsKey(name))
            {
                if (isOverride)
                {
                    myFunctions[name] = function;
                    return true;
                }

                // Without an override, the existing entry is kept and false is returned.
                return false;
            }

            myFunctions.Add(name, function);
            return true;
        }

        /// <summary>
        /// Adds a set of functions from another function set
        /// </summary>
        /// <param name="functionSet"></param>
        /// <param name="isOverride"></param>
        /// <returns></returns>
        public bool Add(IExpFunctionSet functionSet, bool isOverride = false)
        {
            bool result = true;

            foreach (var func in functionSet)
            {
                // Add is called first so every function is attempted even after an earlier
                // failure. The result is true only if all of them were added.
                result = Add(func, isOverride) && result;
            }

            return result;
        }

        public IEnumerator<IExpFunction> GetEnumerator()
        {
            // The order of enumeration follows the dictionary and is not guaranteed to match
            // registration order.
            return myFunctions.Values.GetEnumerator();
        }

        #endregion IExpFunctionSet Members

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion IEnumerable Members
    }
}
