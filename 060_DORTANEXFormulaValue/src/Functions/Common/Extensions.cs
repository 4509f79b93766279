using ExpressionEngine;
using ExpressionEngine.Interfaces;
using ExpressionEngine.Functions;
using ExpressionEngine.Parameters;

using System;
using System.Linq;

using DORTANEX.FormulaValue.Parameters;
using DORTANEX.FormulaValue.ArithmeticTree;

using String = ExpressionEngine.Parameters.String;
using DateTime = System.DateTime;
using Double = ExpressionEngine.Parameters.Double;

namespace DORTANEX.FormulaValue.Functions.Common
{
    /// <summary>
    /// Various extensions for EE
    /// </summary>
    internal static class Extensions
    {
        public static int TotalCount(this TimeSeriesColumnParameter ts)
        {
            if (ts.ExtensionValues == null)
            {
                return ts.Count;
            }
            else
            {
                return ts.Count + ts.ExtensionValues.Count - 1;
            }
        }

        public static TimeSeriesRecord Get(this TimeSeriesColumnParameter ts, int index)
        {
            if (index >= ts.Count)
            {
                return ts.ExtensionValues[index - ts.Count + 1];
            }
            else
            {
                return ts[index];
            }
        }

        public static void Set(this TimeSeriesColumnParameter ts, int index, IParameter value)
        {
            var last = ts.Count - 1;

            if (index < last)
            {
                ts[index].Value = value;
            }
            else if (index == last)
            {
                ts[index].Value = value;

                if (ts.ExtensionValues != null)
                {
                    ts.ExtensionValues[index - ts.Count + 1].Value = value;
                }
            }
            else
            {
                ts.ExtensionValues[index - ts.Count + 1].Value = value;
            }
        }

        internal static void Append(this TimeSeriesColumnParameter ts, DateTime? dateTime, IParameter value)
        {
            if (ts.ExtensionValues != null)
            {
                ts.ExtensionValues.Add(new TimeSeriesRecord(dateTime, value));
            }
            else
            {
                ts.Items.Add(new TimeSeriesRecord(dateTime, value));
            }
        }

        public static void SetTime(this TimeSeriesColumnParameter ts, int index, DateTime? time)
        {
            var last = ts.Count - 1;

            if (index < last)
            {
                ts[index].Time = time;
            }
            else if (index == last)
            {
                ts[index].Time = time;

                if (ts.ExtensionValues != null)
                {
                    ts.ExtensionValues[index - ts.Count + 1].Time = time;
                }
            }
            else
            {
                ts.ExtensionValues[index - ts.Count + 1].Time = time;
            }
        }

        public static bool IsNull(this IParameter param) => param == null || param.Equals(NULL.Instance);

        public static bool IsTimeSeries(this INode node) => node.This is ITimeSeriesNode;

        public static bool IsString(this INode node) => node.GetValue()?.TryCast<String>(out _) ?? false;

        public static bool IsInteger(this INode node) => node.GetValue()?.TryCast<Integer>(out _) ?? false;

        public static bool IsDouble(this INode node) => node.GetValue()?.TryCast<Double>(out _) ?? false;

        public static bool IsNULL(this INode node) => node.GetValue().IsNull();
    }
}
