using System.Collections.Generic;

namespace JaltaZa.Interfaces
{
    public interface IExpFunctionSet:IEnumerable<IExpFunction>
    {
        int Count { get; }

        /// <summary>
        /// If the function does not exist, returns null.
        /// </summary>
        IExpFunction Get(string functionName);

        /// <summary>
        /// Returns whether the function was added; isOverride controls replacing an existing name.
        /// </summary>
        bool Add(IExpFunction function,bool isOverride=false);
        bool Add(IExpFunctionSet functionSet, bool isOverride=false);
    }
}
