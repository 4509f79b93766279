/*
 * Wraps one chart operand as a named modification of it. Names are built by prefixing a modifier
 * name and closing with ')', while format, time zone, extended info and linearity all come from
 * the operand. GetTimeSeries builds a one-input function series over the operand's series, with
 * the fields from Fields. The operand is counted up in the constructor and again after
 * deserialization, and it is released in dispose.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

using DalleZo.Avalanche.ExpressionFunctions;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.TimeSeriesSuite.Functions;
using DalleZo.Avalanche.BooleanExpressions;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Charts.Expressions
{
    [Serializable]
    public class ModifierChartDataSource : ArithmeticResultChartDataSource, QuestionablyLinear, IDeserializationCallback
    {
        /// <summary>
        /// The modifier name is used verbatim before the operand's name and only ')' is added, so
        /// 'M(' with operand X gives 'M(X)'.
        /// </summary>
        public ModifierChartDataSource(string modName, ChartDataSourceAndField dsaf)
        {
            myModName = modName;
            myOperand = dsaf;
            myOperand.IncrementRefCount();
        }
        public bool IsLinear
        {
            get { return IsDataSourceLinear(myOperand.ChartDataSource); }
        }
        public override bool IsAggregationSpecific()
        {
            return myOperand.ChartDataSource.IsAggregationSpecific();
        }
        public override bool IsWithDefaultField()
        {
            return true;
        }
        public override ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(System.DateTime d)
        {
            return myOperand.GetExtendedTimeSeriesInfoAtTime(d);
        }
        public override ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(System.DateTime d1, System.DateTime d, System.DateTime d2)
        {
            return myOperand.GetExtendedTimeSeriesInfoAtTime(d1, d, d2);
        }
        public override bool TimeSeriesHasFirstTime
        {
            get { return myOperand.TimeSeriesHasFirstTime; }
        }
        public override string GetNameAsEntered()
        {
            return myModName+myOperand.GetNameAsEntered()+")";
        }
        public override string GetCommonName()
        {
            return myModName+myOperand.GetCommonName()+")";
        }
        public override string GetIndividualName()
        {
            return myOperand.GetIndividualName();
        }
        /// <summary>
        /// Unlike the other names, this omits the modifier and prefixes '=' to the operand's name
        /// as entered, so operand X gives '=X'.
        /// </summary>
        public string GetInnerName()
        {
            return "="+myOperand.GetNameAsEntered();
        }
        /// <summary>
        /// The operand's name is released once it has been appended to the compound name.
        /// </summary>
        public override DalleZo.Avalanche.ErgonomicName GetErgonomicName()
        {
            DalleZo.Avalanche.ErgonomicName otherName = myOperand.GetErgonomicName();
            DalleZo.Avalanche.Utility.CompoundErgonomicName result = new DalleZo.Avalanche.Utility.CompoundErgonomicName();
            result.Append(myModName).Append(otherName).Append(")");
            otherName.DecrementRefCount();
            return result;
        }

        /// <summary>
        /// When the operand uses the placeholder default field, all fields of its data source pass
        /// through; otherwise only the default double field is offered, standing for the operand's
        /// chosen field.
        /// </summary>
        public override TimeSeriesField[] Fields
        {
            get
            { 
                if(myOperand.GetField() == StandardFields.DefaultDoubleField)
                    {
                    return myOperand.ChartDataSource.Fields;
                    }
                return new TimeSeriesField[] { StandardFields.DefaultDoubleField };
            }
        }
        public override TimeZoneOffset GetTimeZoneOffset()
        {
            return myOperand.ChartDataSource.GetTimeZoneOffset();
        }
        public override DalleZo.Avalanche.LiveFormatDef GetFormatDef()
        {
            return myOperand.ChartDataSource.GetFormatDef();
        }

        /// <summary>
        /// The function series takes the operand's series, one field list from Fields and
        /// PlusFunction. The references to the operand's data source and series obtained here are
        /// dropped once it is built, and the caller owns the returned series.
        /// </summary>
        public override TimeSeries GetTimeSeries()
        {
            ChartDataSource csoperand = myOperand.GetDataSource();
            TimeSeries opTimeSeries = csoperand.GetTimeSeries();
            FunctionSeries ts = new FunctionSeries(new TimeSeries[] { opTimeSeries }, new TimeSeriesField[][] { Fields }, DataSourceFunctions.PlusFunction.Instance);
            DecrementRefCounts(opTimeSeries, csoperand);
            return ts;
        }
        /// <summary>
        /// The base class is disposed before the operand reference is dropped.
        /// </summary>
        protected override void dispose()
        {
            base.dispose();
            myOperand.DecrementRefCount();
            myOperand = null;
        }
        public override ChartDataSource[] DependingOn
        {
            get { return new ChartDataSource[] { myOperand.ChartDataSource }; }
        }
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            OnDeserialization();
        }
        /// <summary>
        /// Deserialization does not run the constructor, so the operand count that dispose will
        /// later drop is restored here, after the base class has finished.
        /// </summary>
        protected override void OnDeserialization()
        {
            base.OnDeserialization();
            myOperand.IncrementRefCount();
        }
        private string myModName;
        private ChartDataSourceAndField myOperand;
        }
    }
