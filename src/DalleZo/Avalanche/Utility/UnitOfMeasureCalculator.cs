/*
 * Turns a symbol's chart data source into a derived series converted to a requested unit of
 * measure. CalculateValue looks for a scale rate in ScaleRateCache, from a cast unit on the symbol
 * name, or from the preferred field's unit code. If none is found, it loads UnitScaleRates for the
 * symbol and finishes in CalculateUnitOfMeasure, either at once or when the rates' status event
 * arrives. CalculateUnitOfMeasure caches the rate it obtains, and CalculateScaledSeries builds the
 * converted series from add, multiply, subtract or divide steps and fires it. cdsv, mySymbol and
 * myUnitOfMeasureString carry the last request to the event path.
 */
using JaltaZa.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche.ExpressionFunctions;
using JaltaZa.Implementation.Values;
using DalleZo.Avalanche.Charts;
using DalleZo.Avalanche.Charts.Expressions;
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.Utility
{
    public class UnitOfMeasureCalculator : BaseFunctionCalculator, IDisposable
    {
        /// <summary>
        /// Rates loaded for mySymbol; holds a reference count and, while downloading, a status
        /// subscription.
        /// </summary>
        private UnitScaleRates myUnitScaleRates;
        private String myUnitOfMeasureString;
        private String mySymbol;
        /// <summary>
        /// Source from the last call; it is set to null after a non-symbol input, so a late rate
        /// event reports an error instead of scaling an old source.
        /// </summary>
        private ExpValueChartDataSource cdsv;
        
        /// <summary>
        /// Uses the first two parameters, series then unit; error parameters are not checked here.
        /// </summary>
        public override void CalculateValue(List<IExpValue> parameters)
        {
            //validate the parameters
            if (parameters.Any(p => p.IsNotCalculated()))
            {
                FireValueCalculated(this, JaltaZa.Implementation.Values.ExpValue.NotCalculatedValue);
                return;
            }
            CalculateValue(parameters[0], parameters[1]);
        }

        public void CalculateValue(IExpValue timeSeriesValue, IExpValue unitOfMeasureValue)
        {
            cdsv = timeSeriesValue as ExpValueChartDataSource;


        // Only a chart data source wrapping a SymbolChartDataSource can be converted; anything
        // else fires an error.
        if(cdsv != null && cdsv.InnerExpValue is SymbolChartDataSource)
            {
                SymbolChartDataSource symbolCDS = cdsv.InnerExpValue as SymbolChartDataSource;


                //Get the UoM
                String un = unitOfMeasureValue.AsString;

                //Parse to split symbol and unit
                String symbol = symbolCDS.SymbolName.Decoded;
                // The parsed symbol, not the full decoded name, keys the cache and the rate
                // lookups.
                KitSymbolNameParser parser = KitSymbolNameParser.Parse(symbol);
                symbol = parser.Symbol;



                myUnitOfMeasureString = un;


                IUnitRate scaleRate = ScaleRateCache.GetScaleRate(symbol, un);

                // A cast unit on the symbol name overrides any cached rate, and conversion then
                // runs from that unit to the requested one.
                if (parser.hasCastUnit)
                {
                    var ForexAndUnitConversionFacet = ((ForexAndUnitConversionFacet)CommonExpressionEngineValueLinkFactory.CurrentKit);
                    var unitconversion = ForexAndUnitConversionFacet.GetUnitConversion();
                    var segmenter = new ESignalSymbolNameSegmenter(symbol, false);

                    scaleRate = unitconversion.GetScaleRate(parser.castUnit, un, false, segmenter.Root);
                }


                // Last fallback before downloading: convert from the preferred field's own unit
                // code.
                if (scaleRate == null && cdsv.PreferredField != null && !string.IsNullOrEmpty(cdsv.PreferredField.UnitCode))
                {
                    scaleRate = ((ForexAndUnitConversionFacet)CommonExpressionEngineValueLinkFactory.CurrentKit).GetUnitConversion().GetScaleRate(cdsv.PreferredField.UnitCode, un, cdsv.PreferredField.IsRelativeUnit, null);
                }

                if (scaleRate == null)
                {
                    // Rates are loaded again only when the symbol changed or none are loaded; a
                    // repeat request for the same symbol reuses them and just re-reads their
                    // status.
                    if (symbol != mySymbol || myUnitScaleRates == null)
                    {
                        mySymbol = symbol;
                        if (myUnitScaleRates != null)
                        {
                            myUnitScaleRates.StatusChangedEvent -= myUnitScaleFactors_StatusChangedEvent;
                            myUnitScaleRates.DecrementRefCount();
                            myUnitScaleRates = null;
                        }
                        myUnitScaleRates = UnitScaleRates.GetUnitScaleRate(CommonExpressionEngineValueLinkFactory.CurrentKit, new List<string> { mySymbol });
                        // Subscribes only while downloading. An Ok or Error status is handled
                        // right away by the call below, and any other status fires nothing until
                        // an event arrives.
                        if (myUnitScaleRates.StatusCode == StatusCode.Downloading)
                        {
                            myUnitScaleRates.StatusChangedEvent += myUnitScaleFactors_StatusChangedEvent;
                        }

                    }

                    CalculateUnitOfMeasure(myUnitScaleRates.StatusCode);
                    return;
                }

                // Dispose releases only the rates, which belong to the old symbol.
                if (symbol != mySymbol)
                {
                    Dispose();
                }
                mySymbol = symbol;
                myUnitOfMeasureString = un;

                CalculateScaledSeries(scaleRate);
            }
            else
            {
                cdsv = null;
                FireValueCalculated(this, JaltaZa.Implementation.Values.ExpValue.CreateError("Can't apply unit of measure"));
            }

        }







        private void myUnitScaleFactors_StatusChangedEvent(StatusSource source)
        {
            CalculateUnitOfMeasure(source.StatusCode);
        }

        /// <summary>
        /// Ok looks up, caches and applies the rate, and Error fires an error; any other code fires
        /// nothing and waits for the next event.
        /// </summary>
        private void CalculateUnitOfMeasure(StatusCode statusCode)
        {
            if(cdsv != null)
            { 
                if (statusCode == StatusCode.Ok)
                { 
                    ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(mySymbol, false);
                    IUnitRate scaleRate = myUnitScaleRates.GetScaleRate(mySymbol, myUnitOfMeasureString, segmenter.Root);

                    // Caching lets the next CalculateValue for the same symbol and unit find the
                    // rate through ScaleRateCache.GetScaleRate and skip loading UnitScaleRates.
                    if (!ScaleRateCache.ContainsScaleRate(mySymbol, myUnitOfMeasureString))
                    {
                        ScaleRateCache.SetScaleRate(mySymbol, myUnitOfMeasureString, scaleRate);
                    }
                    CalculateScaledSeries(scaleRate);
                }
                else if (statusCode == StatusCode.Error)
                {
                    FireValueCalculated(this, JaltaZa.Implementation.Values.ExpValue.CreateError("Can't apply unit of measure"));
                }
            }
            else
            {
                FireValueCalculated(this, JaltaZa.Implementation.Values.ExpValue.CreateError("Can't apply unit of measure"));
            }
        }

        private String GetErrorMessage()
        {

            return String.Empty;
        }



        private void CalculateScaledSeries(IUnitRate scaleRate)
        {
            
            //If we are unable to get the scale rate, show N/A in place of the field on the table study explicitly i.e. both isError = true and SpecialFormatError = true
            if (scaleRate == null)
            {
                ExpValue eval = JaltaZa.Implementation.Values.ExpValue.CreateError("N/A");
                eval.SpecialFormatError = true;
                FireValueCalculated(this, eval);
                return;
            }
            // The arithmetic series are built with the source's aggregation.
            TimeSeriesProperties props = new SimpleTimeSeriesProperties(cdsv.Aggregation);
            DataSourceFunctions dataSourceFunctions = new DataSourceFunctions(CommonExpressionEngineValueLinkFactory.CurrentKit, props);


            ChartDataSourceAndField cdsAndField = null;
            if (cdsv.PreferredField != null)
            {
                cdsAndField = new ChartDataSourceAndField(cdsv.InnerExpValue, cdsv.PreferredField);
            }
            else
            {
                cdsAndField = new ChartDataSourceAndField(cdsv.InnerExpValue, cdsv.InnerExpValue.DefaultField);
            }
           

            ChartDataSource adder = null;
            TimeSeriesField field;

            
            

            // Preferred fields without inverse logic use (x + OffsetFrom) * Rate - OffsetTo.
            // Inverse fields, and sources with no preferred field, use (x - OffsetTo) / Rate +
            // OffsetFrom. With Rate 2, OffsetFrom 1, OffsetTo 3 and x 10, the first gives 19 and
            // the second 4.5.
            if (cdsv.PreferredField != null && !TimeSeriesField.IsFieldInverseUoMLogic(cdsv.PreferredField))
            {
                adder = dataSourceFunctions.Add(cdsAndField , scaleRate.OffsetFrom);
                var cdsAndField2 = new ChartDataSourceAndField(adder, StandardFields.DefaultDoubleField);
                // Each intermediate series is decremented once the next step has been built on it;
                // the final one is decremented after it has been wrapped and fired.
                adder.DecrementRefCount();
                adder = dataSourceFunctions.Multiply(cdsAndField2, scaleRate.Rate);
                var cdsAndField3 = new ChartDataSourceAndField(adder, StandardFields.DefaultDoubleField);
                adder.DecrementRefCount();
                adder = dataSourceFunctions.Subtract(cdsAndField3, scaleRate.OffsetTo);
            }
            else
            {
                adder = dataSourceFunctions.Subtract(cdsAndField, scaleRate.OffsetTo);
                var cdsAndField2 = new ChartDataSourceAndField(adder, StandardFields.DefaultDoubleField);
                adder.DecrementRefCount();
                adder = dataSourceFunctions.Divide(cdsAndField2, scaleRate.Rate);
                var cdsAndField3 = new ChartDataSourceAndField(adder, StandardFields.DefaultDoubleField);
                adder.DecrementRefCount();
                adder = dataSourceFunctions.Add(cdsAndField3, scaleRate.OffsetFrom);
            }
            field = adder.DefaultField;
            ExpValueChartDataSource cds = new ExpValueChartDataSource(adder, field);

            FireValueCalculated(this, cds);
            adder.DecrementRefCount();
        }

        /// <summary>
        /// Unsubscribes before decrementing and sets the field to null, so a second call does
        /// nothing and the next CalculateValue that needs rates loads them again.
        /// </summary>
        public void Dispose()
        {
            if (myUnitScaleRates != null)
            {
                myUnitScaleRates.StatusChangedEvent -= myUnitScaleFactors_StatusChangedEvent;
                myUnitScaleRates.DecrementRefCount();
                myUnitScaleRates = null;
            }
        }


    }
}
