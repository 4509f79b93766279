using System;

using Fpl=DalleZo.Avalanche.KitSupport.Kit;
using CChart=DalleZo.Avalanche.Charts.Expressions.LayerObjectCreator;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.TimeSeriesSuite.Studies;
using Fcol=DalleZo.Avalanche.Expressions.FunctionCollection;
using Ccrssa=DalleZo.Avalanche.Charts.Expressions.ChartDataSourceCreator;
using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.BooleanExpressions;
using CDataSource=DalleZo.Avalanche.Charts.ChartDataSource;
using System.Drawing;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Charts.Expressions
{
	class ExtendedFunctionFinder
	{
		public static FunctionCollection Create(DalleZo.Avalanche.KitSupport.Kit kit, TimeSeriesProperties tsprops)
		{
			FunctionCollection fc = new FunctionCollection();
			// All sixteen functions share the same kit and properties. The last argument picks
			// which argument shape each name accepts.
			fc.Add(new ExtendedFunction(kit, tsprops, "SUGARARB", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTMYOPTMY));
			fc.Add(new ExtendedFunction(kit, tsprops, "COFFEEARB", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTMYOPTMY));
			fc.Add(new ExtendedFunction(kit, tsprops, "COCOAARB", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTMYOPTMY));
			fc.Add(new ExtendedFunction(kit, tsprops, "HEATCRACK", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTMYOPTMY));
			fc.Add(new ExtendedFunction(kit, tsprops, "GASCRACK", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTMYOPTMY));
			fc.Add(new ExtendedFunction(kit, tsprops, "GASOILCRACK", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTMYOPTMY));
			fc.Add(new ExtendedFunction(kit, tsprops, "HOGO", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTMYOPTMY));
			fc.Add(new ExtendedFunction(kit, tsprops, "BRENTWTI", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTMYOPTMY));
			fc.Add(new ExtendedFunction(kit, tsprops, "SPREAD", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTSYMSYM));
			fc.Add(new ExtendedFunction(kit, tsprops, "RATIO", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTSYMSYM));
			fc.Add(new ExtendedFunction(kit, tsprops, "STRIP", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTROOTMYList));
			fc.Add(new ExtendedFunction(kit, tsprops, "AVG", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTSYMList));
			fc.Add(new ExtendedFunction(kit, tsprops, "OILSHARE", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTSYMSYM));
			fc.Add(new ExtendedFunction(kit, tsprops, "SOYCRUSH", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTSYMSYMSYM));
			fc.Add(new ExtendedFunction(kit, tsprops, "CORNCRUSH", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTSYMSYM));
			fc.Add(new ExtendedFunction(kit, tsprops, "BTUSPREAD", DalleZo.Avalanche.ExtendedFunctionsCommon.EFCommon.EERFParamTypes.EERFPTSYMSYM));
			return fc;
		}
	}

	public class TestSymbolWithAnalyticsValidityChecker : SymbolValidityChecker
	{
		private const string regex = @"(|%|@)[a-zA-Z]+[a-zA-Z0-9;!_]*(\[[^\]]*\])?$";
		private const string regexIncomplete = @"(|%|@)[a-zA-Z]+[a-zA-Z0-9;!_]*(\[[^\]]*\]?)?$";

		public bool IsValidSymbol(string s)
		{
			return System.Text.RegularExpressions.Regex.IsMatch(s, regex);
		}

		public bool IsValidSymbolBeginning(string s)
		{
			// A lone prefix has no letter yet, so the pattern would not accept it. It is allowed
			// here as the start of a symbol.
			if (s == "%" || s == "@")
			{
				return true;
			}
			return System.Text.RegularExpressions.Regex.IsMatch(s, regexIncomplete);
		}
	}

	/// <summary>
	/// This is an extension of the ChartDataSourceCreator that can create
	/// layer objects from expressions.
	/// </summary>
    public class LayerObjectCreator : ChartDataSourceCreator
	{
		/// <summary>
		/// This is kind of a mirror of the Create function, except
		/// it stops short after it parses and executes the expression
		/// </summary>
		/// <param name="collection"></param>
		/// <param name="expression"></param>
		/// <param name="kit"></param>
		/// <param name="timeSeriesProperties"></param>
		/// <returns></returns>
		public static CDataSource CompileExpressionIntoChartDataSource(FunctionCollection collection,
			string expression,
			DalleZo.Avalanche.KitSupport.Kit kit,
			TimeSeriesProperties timeSeriesProperties)
		{
			// If it doesn't start with an '=' we can't parse it as an expression
			if (!expression.StartsWith("="))
			{
				// For example, "CLZ3-CLF4" becomes "=CLZ3-CLF4". A string that already starts with
				// '=' is left unchanged.
				expression = "=" + expression;
			}
			SymbolValidityChecker svc = SymbolValidityCheckerUtility.CreateFrom(kit as SymbolValidityCheckerFactory);
			object estb = ExpressionParser.GetExpressionResult(true, expression, svc, collection, new FreeObjectFunction(FreeObject));
			if (estb is ChartDataSource)
			{
				ChartDataSource rslt = (ChartDataSource)estb;
                // Okay, we got a data source.  If its type is expression, there could be several symbols total in it.
                // So we have to see if there are any arithmetic results, that we need to insert expression aggregation into
                if (timeSeriesProperties is ExpressionTimeSeriesPropertiesProxy &&
                    rslt is ArithmeticResultChartDataSource &&
                    ((rslt as ArithmeticResultChartDataSource).Fields.Length == 4) &&
                    ((rslt as ArithmeticResultChartDataSource).GetSymbolDependancies().Length > 1))
                {
                    // Replace any arithmetic chart data sources now that we need to resolve
                    ExpressionAggregationChartDataSource eacds = new ExpressionAggregationChartDataSource(
                        rslt as ArithmeticResultChartDataSource,
                        timeSeriesProperties as ExpressionTimeSeriesPropertiesProxy);
                    // Releases the local reference to the arithmetic source once the aggregating
                    // source has been built on top of it.
                    rslt.DecrementRefCount();
                    rslt = eacds;
                }
				return rslt;
			}
			else if (estb is ChartDataSourceAndField) 
			{
				ChartDataSourceAndField cdsf = (ChartDataSourceAndField)estb;
				ChartDataSource rslt = cdsf.GetDataSource();
				cdsf.DecrementRefCount();
				return rslt;
			}
			// Only the data source branches are handled here. Any other result type ends in this
			// exception.
			throw new ArgumentException("The expression compiled into a type I couldn't understand");
		}

		/// <summary>
		/// This creates a layerobject from an expression
		/// </summary>
		/// <param name="collection"></param>
		/// <param name="renderingContext"></param>
		/// <param name="s"></param>
		/// <param name="kit"></param>
		/// <param name="timeSeriesProperties"></param>
		/// <param name="suggestedColorWithAlternate"></param>
        /// <param name="isStretched"></param>
		/// <returns></returns>
		public static LayerObject Create(FunctionCollection collection, 
			RenderingContext renderingContext, 
			string s, 
			DalleZo.Avalanche.KitSupport.Kit kit, 
			TimeSeriesProperties timeSeriesProperties, 
			Color[] suggestedColorWithAlternate,
            bool isStretched,
            bool fullCreate)
		{
			// Finally check to see if the type is legal...
			SymbolValidityChecker svc = SymbolValidityCheckerUtility.CreateFrom(kit as SymbolValidityCheckerFactory);
			// Checks the type before evaluating, so an expression of the wrong type fails before
			// any data source is built.
			Type secondStage = ExpressionParser.GetExpressionType(s, svc, collection);
			if (!typeof(LayerObject).IsAssignableFrom(secondStage) &&
				!typeof(SymbolToken).IsAssignableFrom(secondStage) &&
				!typeof(ChartDataSource).IsAssignableFrom(secondStage) &&
                !typeof(ChartDataSourceAndField).IsAssignableFrom(secondStage) &&
                !typeof(double).IsAssignableFrom(secondStage) &&
                !typeof(int).IsAssignableFrom(secondStage))
            {
				throw new ExpressionException("This expression evaluates to type " + secondStage.Name + ". That cannot be added to a chart.", new InputPosition(0,0));
            }
			// fullCreate is passed straight to the parser, while
			// CompileExpressionIntoChartDataSource always passes true.
			object ebt = ExpressionParser.GetExpressionResult(fullCreate, s, svc, collection, new FreeObjectFunction(FreeObject));
			if (ebt is LayerObject)
			{
				return (LayerObject)ebt;
			}
			if (ebt is DalleZo.Avalanche.TimeSeriesSuite.Studies.StudyChartDataSource)
			{
				DalleZo.Avalanche.TimeSeriesSuite.Studies.StudyChartDataSource sds = 
					(DalleZo.Avalanche.TimeSeriesSuite.Studies.StudyChartDataSource) ebt;
				// A study result is wrapped in a Study layer, not in a plain series layer.
				return new DalleZo.Avalanche.TimeSeriesSuite.Studies.Study(renderingContext,
					sds, kit, timeSeriesProperties);
			}
			if (ebt is ChartDataSource)
			{
				ChartDataSource cds = (ChartDataSource)ebt;
                // The same rule as in CompileExpressionIntoChartDataSource: multi-symbol
                // four-field arithmetic is wrapped only under the expression properties proxy.
                if (timeSeriesProperties is ExpressionTimeSeriesPropertiesProxy &&
                    cds is ArithmeticResultChartDataSource &&
                    ((cds as ArithmeticResultChartDataSource).Fields.Length == 4) &&
                    ((cds as ArithmeticResultChartDataSource).GetSymbolDependancies().Length > 1))
                {
                    // Replace any arithmetic chart data sources now that we need to resolve
                    ExpressionAggregationChartDataSource eacds = new ExpressionAggregationChartDataSource(
                        cds as ArithmeticResultChartDataSource,
                        timeSeriesProperties as ExpressionTimeSeriesPropertiesProxy);
                    cds.DecrementRefCount();
                    cds = eacds;
                }
				ChartDataSource cds0 = new ExpressionChartDataSource(cds, s, timeSeriesProperties);
				ChartDataSourceLayerObject edt = new ChartDataSourceLayerObject(
					renderingContext, cds0, StandardFields.DefaultDoubleField, suggestedColorWithAlternate, s);
				// Both local references are released after the layer object is built. The layer
				// object is what gets returned.
				cds0.DecrementRefCount();
				cds.DecrementRefCount();
				return edt;
			}
			if (ebt is ChartDataSourceAndField)
			{
				ChartDataSourceAndField cdsf = (ChartDataSourceAndField)ebt;
				ChartDataSource cds = cdsf.GetDataSource();
				ChartDataSource cds0 = new ExpressionChartDataSource(cds, s, timeSeriesProperties);

				ChartDataSourceLayerObject edt = new ChartDataSourceLayerObject(
					renderingContext, cds0, cdsf.GetField(), suggestedColorWithAlternate, s);
				cds0.DecrementRefCount();
				cds.DecrementRefCount();
				// The pair returned by the parser is released as well as the source taken from it.
				// Otherwise the pair would stay counted.
				cdsf.DecrementRefCount();

				return edt;
			}
			if (ebt is double)
			{
				double d = (double)ebt;
				ChartDataSource cds = new ConstDoubleChartDataSource(kit, d, timeSeriesProperties);
				ChartDataSourceLayerObject edt = new ChartDataSourceLayerObject(
					renderingContext, cds, StandardFields.DefaultDoubleField, suggestedColorWithAlternate, s);
				cds.DecrementRefCount();

				return edt;
			}
			if (ebt is int)
			{
				int d = (int)ebt;
				// An int result is widened to double and plotted as a constant series, just like a
				// double result.
				ChartDataSource cds = new ConstDoubleChartDataSource(kit, d, timeSeriesProperties);
				ChartDataSourceLayerObject edt = new ChartDataSourceLayerObject(
					renderingContext, cds, StandardFields.DefaultDoubleField, suggestedColorWithAlternate, s);
				cds.DecrementRefCount();

				return edt;
			}
			// No accepted type matched, so the parse result is disposed or released before the
			// throw.
			FreeObject(ebt);
			throw new ExpressionException("An unexpected error occured trying to parse this expression", new InputPosition(0, 0));
		}
	}
	
	/// <summary>
	/// Allows you to parse expressions used in generating data sources and/or layedobjects for charts.
	/// </summary>
	public class ChartDataSourceCreator
	{
		private class KitAndTimeSeriesPropertiesPair
		{
			DalleZo.Avalanche.KitSupport.Kit myKit;
			DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesProperties myTimeSeriesProperties;

			internal KitAndTimeSeriesPropertiesPair(DalleZo.Avalanche.KitSupport.Kit kit, DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesProperties timeSeriesProperties)
			{
				myKit = kit;
				myTimeSeriesProperties = timeSeriesProperties;
			}

			public TimeSeriesProperties TimeSeriesProperties
			{
				get
				{
					return myTimeSeriesProperties;
				}
			}

			public DalleZo.Avalanche.KitSupport.Kit Kit
			{
				get
				{
					return myKit;
				}
			}

			/// <summary>
			/// The cache key matches only the very same Kit and TimeSeriesProperties objects. A new
			/// properties object with an identical aggregation gets its own cached collection.
			/// </summary>
			public override bool Equals(object obj)
			{
				if (!(obj is KitAndTimeSeriesPropertiesPair)) { return false; }
				KitAndTimeSeriesPropertiesPair kpp = (KitAndTimeSeriesPropertiesPair)obj;
				return (myKit == kpp.myKit && myTimeSeriesProperties == kpp.myTimeSeriesProperties);
			}

			/// <summary>
			/// Equals compares kit and properties by reference, so two pairs that are equal always
			/// give the same sum here. Pairs that only share an aggregation fall into the same
			/// bucket but still miss each other.
			/// </summary>
			public override int GetHashCode()
			{
				return myKit.GetHashCode() + myTimeSeriesProperties.Aggregation.GetHashCode();
			}
		}

		private static System.Collections.Hashtable myCachedFunctionCollections = new System.Collections.Hashtable();
		// Per kit, the proxy properties built for each changed aggregation, so the same proxy is reused.
		private static System.Collections.Hashtable myAggregationProxies = new System.Collections.Hashtable();
		/// <summary>
		/// Disposal takes precedence. An object that is both IDisposable and RefCounted is disposed
		/// and its count is not decremented.
		/// </summary>
		internal static void FreeObject(object o)
		{
			if (o is IDisposable)
			{
				((IDisposable)o).Dispose();
			}
			else if (o is DalleZo.Utility.RefCounted)
			{
				((DalleZo.Utility.RefCounted)o).DecrementRefCount();
			}
		}

		/// <summary>
		/// This takes a kit and a TimeSeriesProperties, and converts 
		/// it into a FunctionCollection that you figure out how to interpret.
		///
		/// The user can specify COUNT(@ESU3) for example in a formula box
		/// </summary>
		/// <param name="kit"></param>
		/// <param name="timeSeriesProperties"></param>
		/// <returns></returns>
		public static FunctionCollection GetLayerObjectExpressionFunctions(DalleZo.Avalanche.KitSupport.Kit kit, TimeSeriesProperties timeSeriesProperties)
		{
			// This does a little caching to try to avoid creating tons of FunctionCollections
			// for the same combination.  The Function Collections seem pretty cheap to create
			// so this caching might not have been worth it.

			KitAndTimeSeriesPropertiesPair kitAndTSP = new KitAndTimeSeriesPropertiesPair(kit, timeSeriesProperties);
			// Lookup and insert are two separate steps on a shared static Hashtable. Any caller
			// that can run on more than one thread has to lock around this.
			if (myCachedFunctionCollections.ContainsKey(kitAndTSP)) { return (FunctionCollection)myCachedFunctionCollections[kitAndTSP]; }
			FunctionCollection rslt = GetLayerObjectExpressionFunctionsInternal(kit, timeSeriesProperties);
			myCachedFunctionCollections[kitAndTSP] = rslt;
			return rslt;
		}

		private static FunctionCollection GetLayerObjectExpressionFunctionsInternal(DalleZo.Avalanche.KitSupport.Kit kit, TimeSeriesProperties timeSeriesProperties)
		{
			// We need to create a function collection where we can designate symbols
			FunctionCollection fc = new FunctionCollection(DalleZo.Avalanche.Expressions.StandardIntAndDoubleFunctionsAndConversions.Collection); fc.IsAggregationModifiable = true;
			fc.Add(ReflectionBasedFunctionFinder.CreateFrom(typeof(System.Math)));
			fc.Add(ReflectionBasedFunctionFinder.CreateFrom(new DataSourceFunctions(kit, timeSeriesProperties)));
			StudyTemplateCollection col = StandardStudyTemplates.StudyTemplates;
			// Create a FunctionCollection out of the study templates...
			fc.Add(StudyTemplateBasedFunctionFinder.CreateFrom(col, kit, timeSeriesProperties));
			fc.Add(SeasonAverageFunctionFinder.Create(kit, timeSeriesProperties));
			fc.Add(ExtendedFunctionFinder.Create(kit, timeSeriesProperties));

			return fc;
		}

		/// <summary>
		/// This returns the function collection to use for a changed aggregation,
		/// based on the cached FunctionCollection.  That makes functions like Count(@PRS[AG=Q])
		/// or Count(@PRS[AG=Q,TA=F,TC=1100]) work.
		/// </summary>
		/// <param name="collection"></param>
		/// <param name="newAggregation"></param>
		/// <returns></returns>
		public static FunctionCollection GetAggregationModifierExpressionFunctions(FunctionCollection collection, Aggregation newAggregation)
		{
			// Finds the cached entry whose value is this very collection, to recover the kit and
			// properties it was built for. A collection that did not come from the cache gives
			// null.
			foreach (System.Collections.DictionaryEntry de in myCachedFunctionCollections)
			{
				FunctionCollection fc = (FunctionCollection)de.Value;
				if (fc == collection)
				{
					KitAndTimeSeriesPropertiesPair kp = (KitAndTimeSeriesPropertiesPair)de.Key;
					// The same collection is reused only when the aggregation is unchanged and is
					// not BestEffort. Every other case gets a collection built on expression-style
					// time alignment.
					if (newAggregation == kp.TimeSeriesProperties.Aggregation && newAggregation.AggregationType != AggregationType.BestEffort)
					{
						return collection;
					}
					else
					{
						// The proxy makes the new collection line up time like an expression, and
						// it is cached like any other pair. Each distinct new aggregation
						// therefore adds one lasting cache entry.
						System.Collections.Hashtable proxies = (System.Collections.Hashtable)myAggregationProxies[kp.Kit];
						if (proxies == null)
						{
							proxies = new System.Collections.Hashtable();
							myAggregationProxies[kp.Kit] = proxies;
						}
						TimeSeriesProperties tsps = (TimeSeriesProperties)proxies[newAggregation];
						if (tsps == null)
						{
							tsps = new ExpressionTimeSeriesPropertiesProxy(new SimpleTimeSeriesProperties(newAggregation));
							proxies[newAggregation] = tsps;
						}
						return GetLayerObjectExpressionFunctions(kp.Kit, tsps);
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Given a Kit, TimeSeriesProperties and formula, generate a data source
		/// </summary>
		/// <param name="collection">Our function collection</param>
		/// <param name="s"></param>
		/// <param name="kit"></param>
		/// <param name="timeSeriesProperties"></param>
		/// <param name="fullCreate"></param>
		/// <returns></returns>
		public static CDataSource Create(FunctionCollection collection, string s, DalleZo.Avalanche.KitSupport.Kit kit, TimeSeriesProperties timeSeriesProperties, bool fullCreate)
		{
			return Create(collection, s, kit, timeSeriesProperties, fullCreate, null);
		}

		// When we're comparing two charts, if they have aggregations that are two different compression types
		// (say, daily and month and day), then we're going to need to compare on an intersection of the aggregations,
		// in this case, month.  So what we do is replace TimeSeriesProperties, if needed, to be a new type that works
		// like expressions with respect to time alignment, generate a CompositeChartDataSource, and break in that
		// to replace the DataSources as necessary.
		public static CDataSource Create(FunctionCollection collection, string s, DalleZo.Avalanche.KitSupport.Kit kit, TimeSeriesProperties timeSeriesProperties, bool fullCreate, FunctionCollection originalTspCollection)
		{
			SymbolValidityChecker svc = SymbolValidityCheckerUtility.CreateFrom(kit as SymbolValidityCheckerFactory);
			// Same set of accepted result types as LayerObjectCreator.Create, but the error text
			// speaks of a data source.
			Type ClassType = ExpressionParser.GetExpressionType(s, svc, collection);

			if (!typeof(LayerObject).IsAssignableFrom(ClassType) &&
				!typeof(SymbolToken).IsAssignableFrom(ClassType) &&
				!typeof(CDataSource).IsAssignableFrom(ClassType) &&
                !typeof(ChartDataSourceAndField).IsAssignableFrom(ClassType) &&
                !typeof(double).IsAssignableFrom(ClassType) &&
                !typeof(int).IsAssignableFrom(ClassType))
            {
				throw new ExpressionException("This expression evaluates to type " + ClassType.Name + " that cannot be used here.", new InputPosition(0, 0));
            }
			object ebt = ExpressionParser.GetExpressionResult(fullCreate, s, svc, collection, new FreeObjectFunction(FreeObject));
			if (ebt is SymbolToken)
			{
				// A bare symbol becomes a data source for that symbol under the given properties.
				return new SymbolChartDataSource(new DalleZo.Avalanche.SymbolName(((SymbolToken)ebt).Value), timeSeriesProperties, kit);
			}
			else if (ebt is StudyChartDataSource)
			{
				// A study source is returned as it is, with no expression wrapper and no
				// aggregation handling.
				return (StudyChartDataSource)ebt;
			}
			else if (ebt is CDataSource)
			{
				CDataSource cds = (CDataSource)ebt;
				
				// Check to see if we should be a special type of compare
				if (timeSeriesProperties is ExpressionTimeSeriesPropertiesProxy)
				{
					if (cds is CompositeChartDataSource)
					{
                        // flag to see if we need to do any processing
                        bool didFix = false;
                        // Walks the tree of composites breadth first. Each composite is taken to
                        // hold exactly two sources, so indexes 0 and 1 are read.
                        System.Collections.Generic.List<CompositeChartDataSource> current = new System.Collections.Generic.List<CompositeChartDataSource>();
                        current.Add(cds as CompositeChartDataSource);
                        while (current.Count > 0)
                        {
                            System.Collections.Generic.List<CompositeChartDataSource> holder = current;
                            current = new System.Collections.Generic.List<CompositeChartDataSource>();
                            foreach (CompositeChartDataSource ccds in holder)
                            {
                                CDataSource[] sources = ccds.GetDataSources();
                                for (int i = 0; i < 2; i ++)
                                {
                                    // We can free this, because the Composite Chart data source incremented the ref count
                                    sources[i].DecrementRefCount(); 
                                    // Nested composites are queued for the next round instead of
                                    // being handled here.
                                    if (sources[i]  is CompositeChartDataSource)
                                    {
                                        current.Add(sources[i] as CompositeChartDataSource);
                                    }
                                    else if (sources[i] is ArithmeticResultChartDataSource &&
                                        ((sources[i] as ArithmeticResultChartDataSource).Fields.Length == 4))
                                    {
                                        // Only a four-field arithmetic result that depends on more
                                        // than one symbol is swapped for an aggregating source,
                                        // inside its parent.
                                        if ((sources[i] as ArithmeticResultChartDataSource).GetSymbolDependancies().Length > 1)
                                        {
                                            // Replace any arithmetic chart data sources now that we need to resolve
                                            ExpressionAggregationChartDataSource eacds = new ExpressionAggregationChartDataSource(
                                                sources[i] as ArithmeticResultChartDataSource,
                                                timeSeriesProperties as ExpressionTimeSeriesPropertiesProxy);
                                            ccds.ReplaceDataSource(
                                                sources[i],
                                                eacds);
                                        }
                                        else
                                        {
                                            // A single-symbol arithmetic leaf, or any other leaf,
                                            // cannot be resolved in place. This marks that the
                                            // expression must be compiled again.
                                            didFix = true;
                                        }
                                    }
                                    else
                                    {
                                        didFix = true;
                                    }
                                }
                            }
                        }
                        if (didFix)
                        {
                            // Compile the expression again, this time without converting to our expression time series
                            // string constructor and with filling in our data sources
                            CompositeChartDataSource icds = ExpressionParser.GetExpressionResult(
                                fullCreate, s, svc, originalTspCollection, new FreeObjectFunction(FreeObject)) as CompositeChartDataSource;
                            current = new System.Collections.Generic.List<CompositeChartDataSource>();
                            current.Add(cds as CompositeChartDataSource);
                            System.Collections.Generic.List<CompositeChartDataSource> copycurr = new System.Collections.Generic.List<CompositeChartDataSource>();
                            copycurr.Add(icds);
                            // Walks cds and the recompiled tree in step, matching by position.
                            // This depends on both compiles giving identical tree shapes.
                            while (current.Count > 0)
                            {
                                System.Collections.Generic.List<CompositeChartDataSource> holder = current;
                                current = new System.Collections.Generic.List<CompositeChartDataSource>();
                                System.Collections.Generic.List<CompositeChartDataSource> copycurr2 = copycurr;
                                copycurr = new System.Collections.Generic.List<CompositeChartDataSource>();
                                for (int j = 0; j < holder.Count; j++)
                                {
                                    CDataSource[] sources = holder[j].GetDataSources();
                                    CDataSource[] newsources = copycurr2[j].GetDataSources();
                                    for (int i = 0; i < 2; i ++)
                                    {
                                        // We can free this, because the Composite Chart data source incremented the ref count
                                        sources[i].DecrementRefCount();
                                        newsources[i].DecrementRefCount();
                                        // Leaves already replaced by an aggregating source in the
                                        // first pass are kept. Every other leaf is taken from the
                                        // recompiled tree.
                                        if (sources[i] is CompositeChartDataSource)
                                        {
                                            // By the way, these are guaranteed to be CompositeDataSources
                                            current.Add(sources[i] as CompositeChartDataSource);
                                            copycurr.Add(newsources[i] as CompositeChartDataSource);
                                        }
                                        else if (!(sources[i] is ExpressionAggregationChartDataSource))
                                        {
                                            // Replace any ArithmeticResultChartDataSources that we need to
                                            holder[j].ReplaceDataSource(sources[i], newsources[i]);
                                        }
                                    }
                                }
                            }
                            // Drops the local reference to the recompiled root once its leaves
                            // have been moved into cds.
                            icds.DecrementRefCount();
                        }
					}
                    else if (cds is ArithmeticResultChartDataSource &&
                        ((cds as ArithmeticResultChartDataSource).Fields.Length == 4) &&
                        ((cds as ArithmeticResultChartDataSource).GetSymbolDependancies().Length > 1))
                    {
                        // Replace any arithmetic chart data sources now that we need to resolve
                        ExpressionAggregationChartDataSource eacds = new ExpressionAggregationChartDataSource(
                            cds as ArithmeticResultChartDataSource,
                            timeSeriesProperties as ExpressionTimeSeriesPropertiesProxy);
                        cds.DecrementRefCount();
                        cds = eacds;
                    }
				}


				// The local reference is released after wrapping, so the returned wrapper is the
				// caller's to release.
				ExpressionChartDataSource edt = new ExpressionChartDataSource(cds, s, timeSeriesProperties);
				cds.DecrementRefCount();
				return edt;
			}
			else if (ebt is ChartDataSourceAndField)
			{
				ChartDataSourceAndField aaf = (ChartDataSourceAndField)ebt;
				ChartDataSource cds = aaf.GetDataSource();

                if (timeSeriesProperties is ExpressionTimeSeriesPropertiesProxy &&
                    cds is ArithmeticResultChartDataSource &&
                    ((cds as ArithmeticResultChartDataSource).Fields.Length == 4) &&
                    ((cds as ArithmeticResultChartDataSource).GetSymbolDependancies().Length > 1))
                {
                    // Replace any arithmetic chart data sources now that we need to resolve
                    ExpressionAggregationChartDataSource eacds = new ExpressionAggregationChartDataSource(
                        cds as ArithmeticResultChartDataSource,
                        timeSeriesProperties as ExpressionTimeSeriesPropertiesProxy);
                    cds.DecrementRefCount();
                    cds = eacds;
                }

				ExpressionChartDataSource edt = new ExpressionChartDataSource(cds, s, timeSeriesProperties);
				cds.DecrementRefCount();
				// Both the extracted source and the pair are released. Only the wrapper survives.
				aaf.DecrementRefCount();
				return edt;
			}
			else if (ebt is double)
			{
				double d = (double)ebt;
				ChartDataSource cds = new ConstDoubleChartDataSource(kit, d, timeSeriesProperties);
				ExpressionChartDataSource edt = new ExpressionChartDataSource(cds, s, timeSeriesProperties);
				cds.DecrementRefCount();
				return edt;
			}
			else if (ebt is int)
			{
				int d = (int)ebt;
				ChartDataSource cds = new ConstDoubleChartDataSource(kit, d, timeSeriesProperties);
				ExpressionChartDataSource edt = new ExpressionChartDataSource(cds, s, timeSeriesProperties);
				cds.DecrementRefCount();
				return edt;
			}
			FreeObject(ebt);
			throw new ExpressionException("An unexpected error occured trying to parse this expression", new InputPosition(0, 0));
		}

		/// <summary>
		/// This takes a kit and a TimeSeriesProperties, and converts 
		/// it into a FunctionCollection that you figure out how to interpret.  You can call this n times to make
		/// a boolean data source from n symbols.
		/// 
		/// The user can specify COUNT(@ESU3) for example in a formula box
		/// </summary>
		/// <param name="chartFunctions"></param>
		/// <param name="kit"></param>
		/// <param name="tsProps"></param>
		/// <returns></returns>
		public static BooleanDataSource CreateBooleanDataSource(FunctionCollection chartFunctions, 
			string chartExpression, 
			DalleZo.Avalanche.KitSupport.Kit kit,
			TimeSeriesProperties tsProps,
			bool fullCreate)
		{
			SymbolValidityChecker svc = SymbolValidityCheckerUtility.CreateFrom(kit as SymbolValidityCheckerFactory);
			Type ClassType = ExpressionParser.GetExpressionType(chartExpression, svc, chartFunctions);

			// Only bool or BooleanDataSource results can serve as a true/false filter.
			if (!typeof(bool).IsAssignableFrom(ClassType) &&
				!typeof(BooleanDataSource).IsAssignableFrom(ClassType))
			{
				throw new ExpressionException("This expression evaluates to type " + ClassType.Name + ". Expected a Boolean expression.", new InputPosition(0, 0));
			}
			object ouputExpression = ExpressionParser.GetExpressionResult(fullCreate, chartExpression, svc, chartFunctions, new FreeObjectFunction(FreeObject));
				
			// generate a filter from a constant
			if(ouputExpression.GetType() == typeof(bool))
				return new BooleanConstantDataSource((bool)ouputExpression);		
			else if(ouputExpression is BooleanDataSource)
				return (BooleanDataSource)ouputExpression;
					
			// Any other result is freed before the throw, so nothing stays counted.
			FreeObject(ouputExpression);
			throw new ExpressionException("An unexpected error occured trying to parse this expression", new InputPosition(0, 0));
		}
	}
}
