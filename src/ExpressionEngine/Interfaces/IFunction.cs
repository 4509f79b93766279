/*
 * Contract for the functions behind nodes: a name used in creation strings, the value a node holds
 * before calculation, constancy, node creation and evaluation over argument values.
 */
using System.Collections.Generic;

namespace ExpressionEngine.Interfaces
{
    public interface IFunction
    {
        #region Properties

        string Name { get; }

        IParameter DefaultValue { get; }

        bool IsConstant { get; }

        #endregion Properties

        #region API

        INode CreateNode(string creationString, IList<INode> parameters);

        IParameter Invoke(IEnumerable<IParameter> parameters);

        #endregion API
    }
}
