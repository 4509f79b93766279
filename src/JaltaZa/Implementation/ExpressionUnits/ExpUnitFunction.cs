/*
 * Function-call unit: a name plus parameter units stored by their Index. ExpUnitParser fills the
 * parameters with roots parsed from each argument. A position lookup descends into the parameter
 * whose text covers the position.
 */
using JaltaZa.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace JaltaZa.Implementation.ExpressionUnits
{
    [DebuggerDisplay("{Definition}")]
    public class ExpUnitFunction : ExpUnit
    {
        public string Name { get; set; }

        public IEnumerable<ExpUnit> Parameters { get { return myParameters.Values; } }

        /// <summary>
        /// A parameter whose Index is already present replaces the old one; otherwise it is added.
        /// In both cases the parameter's Parent becomes this function.
        /// </summary>
        public void SetParameter(ExpUnit parameter)
        {
            if (myParameters.TryGetValue(parameter.Index, out ExpUnit value))
            {
                myParameters[parameter.Index] = parameter;
            }
            else
            {
                myParameters.Add(parameter.Index, parameter);
            }
            parameter.Parent = this;
        }

        /// <summary>
        /// The range is half-open here, unlike GetTokenAtPosition, so a cursor just after a
        /// parameter's text resolves to the function itself.
        /// </summary>
        public override ExpUnit GetExactFormulaAtPosition(int position)
        {
            foreach (var param in Parameters)
            {
                if (position >= param.Position && position < param.Position + param.Definition.Length)
                {
                    return param.GetExactFormulaAtPosition(position);
                }
            }
            return this;
        }

        /// <summary>
        /// The key is the parameter's Index; arguments built by ExpUnitParser take the index of
        /// their first token, so each key is distinct.
        /// </summary>
        protected Dictionary<int, ExpUnit> myParameters = new Dictionary<int, ExpUnit>();
    }
}
