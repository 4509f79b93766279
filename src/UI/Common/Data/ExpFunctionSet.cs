/*
 * Keeps a registry of functions keyed by the lower-cased name, so lookups and duplicate checks
 * ignore case: "Add" and "ADD" are the same entry. Adding a name already present is refused unless
 * isOverride is set, in which case the new function replaces the old one. Merging another set adds
 * each of its functions in turn.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UI.Common.Data.Interfaces;

namespace UI.Common.Data
{
    public class ExpFunctionSet : IExpFunctionSet
    {
        private Dictionary<string, IExpFunction> myFunctions = new Dictionary<string, IExpFunction>();

        public ExpFunctionSet()
        {
        }
        public ExpFunctionSet(IEnumerable<IExpFunction> initialFunctions)
        {
            foreach (var function in initialFunctions) Add(function);
        }

        public int Count
        {
            get { return myFunctions.Count; }
        }

        public IExpFunction Get(string functionName)
        {
            IExpFunction function;
            // Unknown names return null rather than throwing, and the name is lower-cased to match
            // how Add stored it.
            if (myFunctions.TryGetValue(functionName.ToLower(), out function))
                return function;
            return null;
        }

        public bool Add(IExpFunction function, bool isOverride = false)
        {
            string functionName = function.Name.ToLower();
            if (myFunctions.ContainsKey(functionName))
            {
                if (isOverride)
                {
                    myFunctions[functionName] = function;
                    return true;
                }
                else
                    return false;
            }
            else
            {
                myFunctions.Add(functionName, function);
                return true;
            }
        }

        public bool Add(IExpFunctionSet functionSet, bool isOverride = false)
        {
            bool added = true;
            // The &= does not stop at a refusal, so later functions are still added; one refused
            // duplicate makes the overall result false.
            foreach (var function in functionSet) added &= Add(function, isOverride);
            return added;
        }
        public IEnumerator<IExpFunction> GetEnumerator()
        {
            // Functions come out in dictionary order, which is not guaranteed to match the order
            // they were added.
            return (IEnumerator<IExpFunction>)myFunctions.Values.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
