/*
 * Type tags for an expression value, including error and not-yet-calculated states.
 */
using System;

namespace UI.Common.Data
{
    public enum ExpressionValueType { None, LongInteger, Double, String, Bool, Array, Error, NotCalculated };
}
