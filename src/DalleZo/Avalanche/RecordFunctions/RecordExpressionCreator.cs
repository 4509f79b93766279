using System;
using System.Collections;
using System.Text.RegularExpressions;
using System.Globalization;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using DalleZo.Avalanche.Charts;
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.TimeSeriesSuite.Studies;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.BooleanExpressions;
using DalleZo.Avalanche.Charts.Expressions;
using CommonUtility;

namespace DalleZo.Avalanche.RecordFunctions
{
	/// <summary>
	/// Turns formula text into a record or boolean data source, handling the optional bar-period
	/// prefix before the colon.
	/// </summary>
	public class RecordExpressionCreator
	{
		private class TestSymbolWithAnalyticsValidityChecker : SymbolValidityChecker
		{
			//this regex is a combination of our symbol regex and analytics regex
			//analytics regex = (|%|@)[a-zA-Z]+[a-zA-Z0-9;!_]*(\[[^\]]*\])?$
			private const string regex = @"(|%|@)[a-zA-Z]+[a-zA-Z0-9;!_]*(\[[^\]]*\])?$";
			/// <summary>
			/// Same as the complete pattern except the closing bracket is optional, so text typed
			/// up to an open "[" still counts as a valid start.
			/// </summary>
			private const string regexIncomplete = @"(|%|@)[a-zA-Z]+[a-zA-Z0-9;!_]*(\[[^\]]*\]?)?$";

			public bool IsValidSymbol(string s)
			{
				return Regex.IsMatch(s, regex);
			}

			public bool IsValidSymbolBeginning(string s)
			{
                // symbols screening can't have a symbol beginning with a chart symbol
				if (s == "%" || s == "@")
					return true;

				return Regex.IsMatch(s, regexIncomplete);
			}
		}


        /// <summary>
        /// The cache is keyed by kit and never cleared, so each kit's collection lives for the
        /// whole process. It is not locked.
        /// </summary>
        private static Hashtable myCachedFunctionCollections = new Hashtable();


		/// <summary>
		/// Returns the record expression functions for a kit
		/// </summary>
		/// <param name="kit"></param>
		/// <returns></returns>
		public static FunctionCollection GetRecordExpressionFunctions(Kit kit)
		{
            // use a hashtable to store function collections after they are created.  Avoids
            // us having to recreate the list every time we add a chart field
            if (myCachedFunctionCollections.ContainsKey(kit))
                return myCachedFunctionCollections[kit] as FunctionCollection;

            FunctionCollection collection = GetRecordExpressionFunctionsInternal(kit);
            myCachedFunctionCollections[kit] = collection;
            return collection;
		}

        private static FunctionCollection GetRecordExpressionFunctionsInternal(Kit kit)
        {
            // Begins from the standard int and double functions, then adds the math, record,
            // season-average and extended formula sets.
            FunctionCollection collection = new FunctionCollection(StandardIntAndDoubleFunctionsAndConversions.Collection);
            collection.IsAggregationModifiable = true;
            
            //Math functions
            collection.Add(ReflectionBasedFunctionFinder.CreateFrom(typeof(System.Math))); 
            //Record functions
            collection.Add(ReflectionBasedFunctionFinder.CreateFrom(new RecordFunctions(kit))); 
            //Season Average Functions
            collection.Add(SeasonAverageFunctionCollection.Create(kit));
            //Extended Function
            collection.Add(ExtendedFunctionCollection.Create(kit));

            return collection;
        }


		/// <summary>
		/// Creates a list of functions that can be passed into the CreateAggregationModifier function of the ChartDataSourceCreator
		/// </summary>
		/// <param name="collection"> the function collection that is used to create cache functions, </param>
		/// <returns></returns>
		public static FunctionCollection GetAggregationModifierExpressionFunctions(FunctionCollection collection, Aggregation ag)
		{
            foreach (DictionaryEntry entry in myCachedFunctionCollections)
            {
                if (entry.Value == collection)
                {
                    Kit kit = entry.Key as Kit;

                    TimeSeriesProperties props = new SimpleTimeSeriesProperties(ag);
	                return ChartDataSourceCreator.GetLayerObjectExpressionFunctions(kit,props);
                }
            }
            return null;
		}


		/// <summary>
		/// Creates a record data source from an expression.
		/// </summary>
		/// <param name="expression"></param>
		/// <param name="kit"></param>
		/// <param name="fullCreate">Set to false for a partial create, used to see if we can do a partial refresh (xml data points)</param>
		/// <returns></returns>
		public static RecordDataSource Create(string expression, Kit kit, bool fullCreate)
		{
            FunctionCollection collection = GetRecordExpressionFunctions(kit);
            return Create(expression, kit, collection, fullCreate);
		}

		//helper - removes leading "="
		private static string removeEqSign(string expression)
		{
			// Trims first, so " =X" also loses its "=".
			string sExpression = expression.Trim();
		    if (sExpression.StartsWith("="))
                return sExpression.Substring(1);

            return sExpression;
		}
        private static string removeQuotes(string expression)
        {
            string sExpression = expression.Trim();
            // The length check keeps a lone "'" from being treated as both opening and closing
            // quote.
            if (sExpression.Length > 1 && sExpression.StartsWith("'") && sExpression.EndsWith("'"))
                return sExpression.Substring(1, sExpression.Length - 2);

            return sExpression;
        }


		/// <summary>
		/// Creates a record data source from an expression
		/// </summary>
		/// <param name="expression"></param>
        /// <param name="kit"></param>
        /// <param name="collection"></param>
		/// <param name="fullCreate">Set to false for a partial create, used to see if we can do a partial refresh (xml data points)</param>
		/// <returns></returns>
		public static RecordDataSource Create(string expression, Kit kit, FunctionCollection collection, bool fullCreate)
		{
			expression = removeEqSign(expression);

            // could use a regex here, but to we want to guarantee that ther is no whitespace before a the "?" can appear before "a" or the "a"
            // by itself can appear with a symbol expression somewhere else in the expression, and best case that would error and worse case
            // we get an analytics symbol which is not what we are expecting (?a is different than just a)
            int colonIndex = expression.IndexOf(':');
            if (colonIndex != -1)
            {
                // now we need to make sure that the text before the ? is indeed an aggregation.  We could be in the third parameter of an IFF function
                // could call a custom method, but would basically end up with the same logic as parsing an aggregation.  Best just to catch the error
                string agString = expression.Substring(0, colonIndex);
                Aggregation ag = default(Aggregation);
                // If the text before the colon is not a bar period, Parse throws and the catch
                // leaves the expression as it was. That case covers colons that belong to the
                // formula itself.
                try
                {
                    ag = Aggregation.Parse(agString);
                    expression = expression.Substring(colonIndex + 1);

                    // anything after a comma following the last closing bracket stays outside the wrapping function
                    int lastCloseIndex = System.Math.Max(expression.LastIndexOf(')'), expression.LastIndexOf('}'));
                    // When there is no closing bracket, lastCloseIndex is -1, so the search starts
                    // at 0 and finds the first comma.
                    int commaIndex = expression.IndexOf(',', lastCloseIndex + 1);
                    string trailing = "";
                    if (commaIndex != -1)
                    {
                        trailing = expression.Substring(commaIndex);
                        expression = expression.Substring(0, commaIndex);
                    }

					// now all we need to do is wrap the expression after the colon in the corisponding function
					if(ag.AggregationType == AggregationType.Intraday)
					{
						// Minute periods map to INTRADAY with the minute count as the first
						// argument.
						expression = "INTRADAY(" + ag.IntradayMinutes.ToString() + ", " + expression + ")" + trailing;
					}
					else
					{
						// Uses invariant upper case so the generated function name does not change
						// with the user's culture.
						agString = ag.ToString().ToUpper(CultureInfo.InvariantCulture);
						expression = agString + "(" + expression + ")" + trailing;
					}
                }
                catch{}
            }

            // since we always need to do a partial create first (to verify that we don't need to create an XML datapoint), we
            // need to remove this, but if we do it later, our expression index numbers will be off, so do it now
            expression = "=" + expression;

            return create(expression, kit, collection, fullCreate);
		}

		/// <summary>
		/// Creates a record data source from an expression
		/// </summary>
		/// <param name="expression"></param>
        /// <param name="kit"></param>
        /// <param name="collection"></param>
		/// <param name="fullCreate">Set to false for a partial create, used to see if we can do a partial refresh (xml data points)</param>
		/// <returns></returns>
		private static RecordDataSource create(string expression, Kit kit, FunctionCollection collection, bool fullCreate)
		{
            SymbolValidityChecker checker = SymbolValidityCheckerUtility.CreateFrom(kit as SymbolValidityCheckerFactory);

			Type resultType = ExpressionParser.GetExpressionType(expression, checker, collection);
			// Only results that can become a record are accepted. The type is checked before
			// evaluation, so a rejected expression never builds any objects.
			if(!(typeof(SymbolToken).IsAssignableFrom(resultType) //if it is a symbol, we can turn that into a SymbolDataSource
				|| typeof(RecordDataSource).IsAssignableFrom(resultType) // if it is a record data source, great
				|| typeof(double).IsAssignableFrom(resultType) // if it is a number, we can fix that up
				|| typeof(Int32).IsAssignableFrom(resultType) // as above
				|| typeof(Int64).IsAssignableFrom(resultType) // and again
				|| typeof(ChartDataSource).IsAssignableFrom(resultType) // if it is a chart data source, we can display if in a record
				|| typeof(ChartDataSourceAndField).IsAssignableFrom(resultType))) // if it a chart data source and a field, we can display if in a record
			{
				throw new ExpressionException("This expression evaluates to type " + resultType.Name + ". That cannot be added as a record.", new InputPosition(0, 0));
			}

			object result = ExpressionParser.GetExpressionResult(fullCreate, expression, checker, collection, new FreeObjectFunction(FreeObject));
			if(result is SymbolToken)
			{
				SymbolToken symbol = result as SymbolToken;
				// A bare symbol becomes a data source bound to that symbol name.
				return new SymbolBoundRecordDataSource(kit, new SymbolName(symbol.Value));
			}
			else if(result is RecordDataSource)
			{
				return (RecordDataSource)result;
			}
			else if(result is StudyChartDataSource)
			{
				RecordDataSource rrt = new ChartDataSourceBasedRecordDataSource((ChartDataSource)(StudyChartDataSource)result);
                //if result is studychartdatasource we need to free the result first before we do ChartDataSourceBasedRecordDataSource.
                //There's circular referencing otherwise which prevents the parsing from completing 
                ((StudyChartDataSource)result).DecrementRefCount();
				return rrt;
			}
			else if(result is ChartDataSource)
			{
                // free the result here is needed when we try to parse a char symbol.  Parsing of chartsymbol when view it in Record
                // and cuts off the circular referencing which in turn prevent the parsing from completing
                ChartDataSource input = (ChartDataSource)result;
                ChartDataSource source = new ExpressionChartDataSource(input, expression);
				((RefCounted)input).DecrementRefCount();

				RecordDataSource rrt = new ChartDataSourceBasedRecordDataSource(source);
                ((RefCounted)source).DecrementRefCount();
                return rrt;
			}
			else if(result is ChartDataSourceAndField)
			{
				ChartDataSourceAndField input = (ChartDataSourceAndField)result;
				ChartDataSource inputSource = input.GetDataSource();
				ChartDataSource source = new ExpressionChartDataSource(inputSource, expression);
				((RefCounted)inputSource).DecrementRefCount();
				((RefCounted)input).DecrementRefCount();

				RecordDataSource rrt = new ChartDataSourceBasedRecordDataSource(source);
                ((RefCounted)source).DecrementRefCount();
                return rrt;
			}
			else if(result is Int32)
			{
				return new RecordConstantDataSource((Int32)result);
			}
			else if(result is double)
			{
				return new RecordConstantDataSource((double)result);
			}
			else if(result is Int64)
			{
				return new RecordConstantDataSource((double)(Int64)result);
			}

			// Any other result is released before throwing, so nothing parsed leaks.
			FreeObject(result);
			throw new ExpressionException("An unexpected error occured trying to parse this expression", new InputPosition(0, 0));
		}
		

		#region Create Boolean Data Source

		/// <summary>
		/// Creates a record data source from an expression.
		/// </summary>
		/// <param name="expression"></param>
		/// <param name="kit"></param>
		/// <param name="fullCreate">Set to false for a partial create, used to see if we can do a partial refresh (xml data points)</param>
		/// <returns></returns>
		public static BooleanDataSource CreateBooleanDataSource(string expression, Kit kit, bool fullCreate)
		{
            FunctionCollection collection = GetRecordExpressionFunctions(kit);
			return CreateBooleanDataSource(expression, kit, collection, fullCreate);
		}
		
		/// <summary>
		/// Creates a record data source from an expression
		/// </summary>
		/// <param name="expression"></param>
        /// <param name="collection"></param>
		/// <param name="fullCreate">Set to false for a partial create, used to see if we can do a partial refresh (xml data points)</param>
		/// <returns></returns>
		public static BooleanDataSource CreateBooleanDataSource(string expression, Kit kit, FunctionCollection collection, bool fullCreate)
		{
			expression = removeEqSign(expression);

            // could use a regex here, but to we want to guarantee that ther is no whitespace before a the "?" can appear before "a" or the "a"
            // by itself can appear with a symbol expression somewhere else in the expression, and best case that would error and worse case
            // we get an analytics symbol which is not what we are expecting (?a is different than just a)
            int colonIndex = expression.IndexOf(':');
            if (colonIndex != -1)
            {
                // now we need to make sure that the text before the ? is indeed an aggregation.  We could be in the third parameter of an IFF function
                // could call a custom method, but would basically end up with the same logic as parsing an aggregation.  Best just to catch the error
                string agString = expression.Substring(0, colonIndex);
                Aggregation ag = default(Aggregation);
                try
                {
                    ag = Aggregation.Parse(agString);

					
					// now all we need to do is wrap the expression after the colon in the corisponding function
					if(ag.AggregationType == AggregationType.Intraday)
					{
						expression = "INTRADAY(" + ag.IntradayMinutes.ToString() + ", " + expression.Substring(colonIndex + 1) + ")";
					}
					else
					{
						// Unlike the record path, the raw prefix text is reused as the function
						// name. Any text after a final comma is also wrapped.
						expression = agString + "(" + expression.Substring(colonIndex + 1) + ")";
					}
                }
                catch{}
            }

            // since we always need to do a partial create first (to verify that we don't need to create an XML datapoint), we
            // need to remove this, but if we do it later, our expression index numbers will be off, so do it now
            expression = "=" + expression;

            return createBooleanDataSource(expression, kit, collection, fullCreate);
		}
		

		/// <summary>
		/// Creates a record data source from an expression
		/// </summary>
		/// <param name="expression"></param>
        /// <param name="kit"></param>
        /// <param name="collection"></param>
		/// <param name="fullCreate">Set to false for a partial create, used to see if we can do a partial refresh (xml data points)</param>
		/// <returns></returns>
		private static BooleanDataSource createBooleanDataSource(string expression, Kit kit, FunctionCollection collection, bool fullCreate)
		{
            SymbolValidityChecker checker = SymbolValidityCheckerUtility.CreateFrom(kit as SymbolValidityCheckerFactory);

			Type resultType = ExpressionParser.GetExpressionType(expression, checker, collection);
			if(!(typeof(Boolean).IsAssignableFrom(resultType)
				|| typeof(BooleanDataSource).IsAssignableFrom(resultType)))
			{
				throw new ExpressionException("This expression evaluates to type " + resultType.Name
					+ ". Expected a Boolean expression.", new InputPosition(0, 0));
			}

			object result = ExpressionParser.GetExpressionResult(fullCreate, expression, checker, collection, new FreeObjectFunction(FreeObject));
			// Checks the exact type rather than using "is", since the result is boxed.
			if(result.GetType() == typeof(bool))
			{
                return new BooleanConstantDataSource((bool)result);
			}
			else if(result is BooleanDataSource)
			{
				return (BooleanDataSource)result;
			}

			FreeObject(result);
			throw new ExpressionException("An unexpected error occured trying to parse this expression", new InputPosition(0, 0));
		}

		#endregion

		/// <summary>
		/// Dispose is tried before reference counting, so an object that is both only has Dispose
		/// called.
		/// </summary>
		private static void FreeObject(object o)
		{
			if(o is IDisposable)
				((IDisposable)o).Dispose();
			else if(o is RefCounted)
				((RefCounted)o).DecrementRefCount();
		}
	}
}
