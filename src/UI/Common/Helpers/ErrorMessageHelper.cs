using System.Linq;
using UI.Common.Data;
using UI.Common.Data.Interfaces;

namespace UI.Common.Helpers
{
    /// <summary>Error values that the expression nodes return.</summary>
    public static class ErrorMessageHelper
    {
        /// <summary>An error naming the parameters whose types the operation cannot take.</summary>
        public static ExpValue CreateInvalidParameterTypeError(params IExpValue[] parameters)
        {
            string values = string.Join(", ", (parameters ?? new IExpValue[0]).Select(p => p == null ? string.Empty : p.ToString()));
            return ExpValue.CreateError(string.Format("Invalid parameter type ({0})", values));
        }
    }
}
