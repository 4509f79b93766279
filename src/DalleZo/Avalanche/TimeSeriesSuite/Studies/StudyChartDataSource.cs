/*
 * Builds a chart data source whose values come from a compiled study. Template parameters are
 * bound from a caller dictionary or from defaults, input data sources are collected, and the study
 * code and plot expressions are parsed and compiled into an application domain. The constructor
 * has to run BuildMySources, BuildMyFields, BuildPlotExpressions and CommonInit in that order,
 * because each step reads fields the earlier ones fill. CommonInit wraps the input series in a
 * proxy and hands it to a StudyTimeSeries, and GetFieldAndFunctionPairs later builds one vector
 * function per plot from the bound properties. Reference counts are balanced by hand, and compiled
 * expressions are shared through a static cache keyed by template Guid.
 */
using System;
using System.Text;
using System.Globalization;

using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.ProxyKitSupport;
using DalleZo.Avalanche.TimeSeriesSuite.Utilities;
using DalleZo.Avalanche.Charts;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageCompilerSuite;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageParserSuite;

using MyGuid=System.Guid;
using Pair=System.Web.UI.Pair;

using CommonUtility;
using System.Runtime.Serialization;
using System.Linq;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using DalleZo.Utility.Marshaling;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies
{
	/// <summary>
	/// The data sources, composite input, code domain and compiled expression handles are
	/// NonSerialized, so serialization does not carry them.
	/// </summary>
	[Serializable]
	public class StudyChartDataSource: ChartDataSourceBase, StudyTimeSeriesDataSource, ISerializable, DomObjectContainer
	{
		public StudyChartDataSource(
			StudyTemplate5 template,
			System.Collections.IDictionary parameters,
			Kit kit,
	        TimeSeriesProperties timeSeriesProperties
		)
		{
		  // The template is stored first because every Build step and CommonInit reads myTemplate.
		  myTemplate = template;

		  // BuildMySources fills myProperties and myDataSources. BuildPlotExpressions turns
		  // myProperties into compiled parameter lists, and CommonInit reads myDataSources to
		  // assemble the input series.
		  BuildMySources(parameters, kit, timeSeriesProperties);
		  BuildMyFields();
		  BuildPlotExpressions();
	      CommonInit();
		}

		public StudyTemplate5 StudyTemplate5
		{ get{return myTemplate;} }

		/// <summary>
		/// Recomputes the name, format and time zone from the current sources and reapplies them
		/// with the existing inner series. GetInnerTimeSeries hands back a counted reference, which
		/// is released after SetAll together with the other locals.
		/// </summary>
		internal void ReInit()
		{
			ErgonomicName name=CreateErgonomicName(myTemplate, myDataSources);
			LiveFormatDef formatDef=ExtractFormatDef(myTemplate, myDataSources);
			// The time zone comes only from the first source-bound property;
			// FindFirstChartDataSource fails Param.Check when there is no such property.
			TimeZoneOffset tzOffset=FindFirstChartDataSource().GetTimeZoneOffset();

			TimeSeries inner=GetInnerTimeSeries();

		    SetAll(
			  inner,
			  formatDef,
			  name,
			  tzOffset
		    );
		
			name.DecrementRefCount();
			formatDef.DecrementRefCount();
			tzOffset.DecrementRefCount();
			inner.DecrementRefCount();
		}


		/// <summary>
		/// Override point for the series built on the proxied input; the default StudyTimeSeries
		/// also receives this data source.
		/// </summary>
		protected virtual TimeSeries CreateTimeSeries(TimeSeries input)
		{
			return new StudyTimeSeries(input, this);
		}
		
		private void CommonInit()
		{
			TimeSeries inputTimeSeries=GetInputTimeSeries();

			int disp=GetDisplacement();

			// A displacement of zero leaves the input unwrapped. For example, a bound
			// "Displacement" of 3 wraps the input in DisplacedTimeSeries(input, 3), the local
			// reference to the unwrapped series is released, and the variable now refers to the
			// wrapper.
			if (disp != 0) {
			  TimeSeries dtimeSeries=new DisplacedTimeSeries(inputTimeSeries, disp);

			  inputTimeSeries.DecrementRefCount();
			  inputTimeSeries=dtimeSeries;		
			}

			// Going through a proxy lets InputsChanged swap the inner series later without
			// replacing the study series that reads from it.
			myInputSeries=new TimeSeriesProxy(inputTimeSeries);
			ErgonomicName name=CreateErgonomicName(myTemplate, myDataSources);
			LiveFormatDef formatDef=ExtractFormatDef(myTemplate, myDataSources);
			TimeZoneOffset tzOffset=FindFirstChartDataSource().GetTimeZoneOffset();
			TimeSeries timeSeries=CreateTimeSeries(myInputSeries);

		    SetAll(
			  timeSeries,
			  formatDef,
			  name,
			  tzOffset
		    );

			// The locals are released only after SetAll has taken them; releasing earlier would
			// drop objects the chart data source still needs.
			myInputSeries.DecrementRefCount();
			inputTimeSeries.DecrementRefCount();
			timeSeries.DecrementRefCount();
			name.DecrementRefCount();
			formatDef.DecrementRefCount();
			tzOffset.DecrementRefCount();
		}
		
		/// <summary>
		/// Binds each template field in order. Int, double and enum properties take the caller's
		/// value or the default, and throw ArgumentException when neither exists. Data-source
		/// properties take a ChartDataSource plus one DataSourceAndField per field property.
		/// </summary>
		private void BuildMySources(
			System.Collections.IDictionary
			parameters,
			Kit kit,
			TimeSeriesProperties timeSeriesProperties
		)
		{
		  myDataSources=new System.Collections.Specialized.ListDictionary();
		  myProperties=new System.Collections.Specialized.ListDictionary();

		  foreach (StudyTemplateField fld in myTemplate.Fields) {
			if (fld.Value is IntProperty) {
			  IntProperty prop=fld.Value as IntProperty;
			  // The parameter value is cast directly, so a boxed value of another type, such as a
			  // long for an int property, throws InvalidCastException.
			  object paramObj=parameters[prop.Name];
			  if (paramObj != null) {
				myProperties[prop.Name]=(int)paramObj;
			  }
			  else {
			    if (prop.DefaultValue != null) {
				  myProperties[prop.Name]=prop.DefaultValue.Value;
			    }
			    else {
				  throw new System.ArgumentException("No value can be bound to parameter " + prop.Name);
			    }
			  }
			}
			else if (fld.Value is DoubleProperty) {
			  DoubleProperty prop=fld.Value as DoubleProperty;
			  object paramObj=parameters[prop.Name];
			  if (paramObj != null) {
				myProperties[prop.Name]=(double)paramObj;
			  }
			  else {
			    if (prop.DefaultValue != null) {
				  myProperties[prop.Name]=(double)prop.DefaultValue.Value;
			    }
			    else {
				  throw new System.ArgumentException("No value can be bound to parameter " + prop.Name);
			    }
			  }
			}
			else if (fld.Value is EnumProperty) {
				EnumProperty prop=fld.Value as EnumProperty;
				object paramObj=parameters[prop.Name];
				if (paramObj != null) {
					myProperties[prop.Name]=(EnumValue)paramObj;
				}
				else {
					if (prop.DefaultValue != null) {
						myProperties[prop.Name]=prop.DefaultValue;
					}
					else {
						throw new System.ArgumentException("No value can be bound to parameter " + prop.Name);
					}
				}
			}
			else if (fld.Value is DataSourceAndFieldsProperty) {
			  DataSourceAndFieldsProperty prop=fld.Value as DataSourceAndFieldsProperty;
			  ChartDataSource chartDataSource=(ChartDataSource)parameters[prop.Name];
			  if (chartDataSource == null) {
				  if (prop.DefaultValue.ToString() != null) {
					  chartDataSource = new SymbolChartDataSource(prop.DefaultValue, timeSeriesProperties, kit);
				  }
				  if (chartDataSource == null)
				  {
					  throw new System.ArgumentException("No value can be bound to parameter " + prop.Name);
				  }
			  }
			  else {
				// A caller-supplied source is incremented because myDataSources keeps a reference
				// that dispose releases; a SymbolChartDataSource created here is not incremented.
				chartDataSource.IncrementRefCount();
			  }

			  myDataSources.Add(prop.Name, chartDataSource);

			  // Each field name comes from the parameters or the field's default and is
			  // upper-cased invariantly. "OPEN INTEREST" and "SETTLE" are normalized, so "settle"
			  // becomes "SETTLEMENT".
			  foreach (FieldProperty fldProp in prop.Fields) {
				string fieldString=(string)parameters[fldProp.Name];
				if (fieldString == null) {
				  fieldString=fldProp.DefaultValue;
				}
			    if (fieldString == null) {
				  throw new System.ArgumentException("No value can be bound to parameter " + fldProp.Name);
			    }
				DataSourceAndField item=new DataSourceAndField();
				item.DataSource=chartDataSource;
				item.Field=fieldString.ToUpper(CultureInfo.InvariantCulture);
				if (item.Field == "OPEN INTEREST") {
					item.Field="OPENINTEREST";
				}
				else if (item.Field == "SETTLE") {
					item.Field="SETTLEMENT";
				}

				// Runs only when the source lists the field, compared case-insensitively. It walks
				// through proxy layers to the innermost series so that a DynamicFieldsTimeSeries
				// can be asked to request the field.
				if (chartDataSource.Fields.Select(x => x.Name.ToUpperInvariant()).Contains(item.Field)) {
				  // make sure the combination data source and field is registered with the data source
				  TimeSeries timeSeries=chartDataSource.GetTimeSeries();

				  TimeSeries t=timeSeries;
				  while ( t is TimeSeriesProxy || t is ProxyTimeSeries) {
					if (t is TimeSeriesProxy) {
						t=((TimeSeriesProxy)t).PeekInnerSeries();
					}
					else {
					  t=((ProxyTimeSeries)t).BaseObject;
					}
				  }
				  if (t is DynamicFieldsTimeSeries) {
					((DynamicFieldsTimeSeries)t).AddFieldToRequest(item.Field);
				  }

				  timeSeries.DecrementRefCount();
				}
				
				// The DataSourceAndField is stored under the field property's name, so
				// myProperties mixes scalar values with source-field bindings.
				myProperties[fldProp.Name]=item;
			  }
			}
		  }
		}
		
		
		/// <summary>
		/// Creates one double output field per plot, named after the plot. Index i lines up with
		/// myPlotExpressions[i] and the compiled function "Plot.i".
		/// </summary>
		private void BuildMyFields()
		{
		  myFields=new TimeSeriesField[myTemplate.Plots.Count];

		  for (int i=0; i < myFields.Length; i++) {
			myFields[i]=new TimeSeriesField(myTemplate.Plots[i].Name, typeof(double), false, "");
		  }
		}
		
		private void BuildPlotExpressions()
		{
			// A template with an empty Guid gets its own AppDomain named after its LongName, which
			// dispose unloads. Templates with a Guid compile into the current domain and share
			// cached expressions.
			myStudyCodeDomain=
				myTemplate.Guid == MyGuid.Empty ?
				AppDomain.CreateDomain(myTemplate.LongName)
				:
				AppDomain.CurrentDomain;

			if (myTemplate.Guid != MyGuid.Empty) {
				// A cache hit returns before any parsing, so every instance of that template
				// reuses the same compiled handles.
				PlotExpressionsAndDisplacement mapped = (PlotExpressionsAndDisplacement)ourCachedCode[myTemplate.Guid];
				if (mapped != null) {
					myPlotExpressions = mapped.PlotExpressions;
					myDisplacementExpression = mapped.DisplacementExpression;
					return;
				}
			}          

			string decodedCode=StudyCodeObfuscator.Decode(myTemplate.StudyCode);
			ImprovedStringReader textReader=new ImprovedStringReader(decodedCode);
			// The study code is parsed as class MyStudyClass1 and compiled first, so the plot
			// class compiled later can use its members alongside StandardStudyFunctions.
			AbstractSyntaxTree tree=DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageParserSuite.StudyLanguageParser.ParseKnownClass(
				textReader,
				new Identifier("MyStudyClass1", new MySourceLocation()),
				ImprovedStringReader.ExtractLocation
			);
			
			DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageParserSuite.StudyLanguageParser.TransformThis0(tree);
			
			DynamicTypeIdentifier tmpType=StudyLanguageCompiler.CompileToType(
				  tree,
				  myStudyCodeDomain,
				  new DynamicTypeIdentifier[]{new DynamicTypeIdentifier(typeof(StandardStudyFunctions))}
			);
			
			ParameterCollection actualForm=new ParameterCollection();
			ParameterCollection internalForm=new ParameterCollection();
			
			// Enumerates myProperties in insertion order; GetFieldAndFunctionPairs builds its
			// argument array in that same order. For example, {Length=14, Src=binding} produces
			// plot functions (int Length, vector Src) and Displacement(int Length), since vectors
			// are kept out of internalForm.
			System.Collections.IDictionaryEnumerator en=myProperties.GetEnumerator();
			while (en.MoveNext()) { 
			  string nam=(string)en.Key;
			  object v=en.Value;
			  string typ;
			  if (v is int) {
				typ="int";	
			  }
			  else if (v is long) {
				typ="long";	
			  }
			  else if (v is double) {
				typ="double";	
			  }
			  else if (v is EnumValue) {
				typ=(v as EnumValue).Name;
			  }
			  else {
				typ="vector";	
			  }
			  
			  Parameter par=new Parameter(
				new Identifier(typ, new MySourceLocation()),
				new Identifier(nam, new MySourceLocation()),
				null/*expr*/
			  );

			  actualForm.Add(par);
			  
			  if (typ != "vector") {
				internalForm.Add(par);
			  }
			}

			AbstractSyntaxTree tree2=new AbstractSyntaxTree();
			tree2.ClassName=new Identifier("MyStudyClass2", new MySourceLocation());

			// Each plot expression becomes a function named "Plot." plus its index that returns a
			// vector and takes every parameter.
			for (int i=0; i < myFields.Length; i++) {
				string decodedPlotExpression=StudyCodeObfuscator.Decode(myTemplate.Plots[i].Expression);

				ImprovedStringReader textReaderPlot=new ImprovedStringReader(decodedPlotExpression);
				Expression expr=DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageParserSuite.StudyLanguageParser.ParseExpression(
					textReaderPlot,
					ImprovedStringReader.ExtractLocation
				);

				Function fn=new Function(
					new FunctionAttributes(),
					new Identifier("vector", new MySourceLocation()),
					new Identifier("Plot." + i, new MySourceLocation()),
					actualForm,
					expr      
			    );

				tree2.Functions.Add(fn);
			}


			// When the template has no displacement expression, the text "0" is compiled instead.
			ImprovedStringReader textReader2=new ImprovedStringReader(
				myTemplate.Displacement != null ?
				myTemplate.Displacement
				:
				"0"
			);
			Expression expr2=DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageParserSuite.StudyLanguageParser.ParseExpression(
				textReader2,
				ImprovedStringReader.ExtractLocation
			);

			Function fn2=new Function(
				new FunctionAttributes(),
				new Identifier("int", new MySourceLocation()),
				new Identifier("Displacement", new MySourceLocation()),
				internalForm,
				expr2      
			);

			tree2.Functions.Add(fn2);

			
			// The plot class is compiled against the first study type and StandardStudyFunctions.
			DynamicTypeIdentifier tmpType2=StudyLanguageCompiler.CompileToType(
				tree2,
				myStudyCodeDomain,
				new DynamicTypeIdentifier[]{tmpType, new DynamicTypeIdentifier(typeof(StandardStudyFunctions))}
			);
			
			// Each handle is filled by a shim that runs inside the study domain through
			// DoCallBack, so the expression objects are created in that domain.
			myPlotExpressions=new ObjectHandle2[myTemplate.Plots.Count];
			for (int i=0; i < myPlotExpressions.Length; i++) {
				myPlotExpressions[i]=new ObjectHandle2();

				myStudyCodeDomain.DoCallBack(
					new MyGetPlotExpressionShim(
					  tmpType2,
					  "Plot." + i,
					  myPlotExpressions[i]
					).Execute
				);
			}

			myDisplacementExpression=new ObjectHandle2();

			myStudyCodeDomain.DoCallBack(
				new MyGetPlotExpressionShim(
				  tmpType2,
				  "Displacement",
				  myDisplacementExpression
				).Execute
			);

			// Only templates with a Guid are cached, which matches the check before compilation.
			if (myTemplate.Guid != MyGuid.Empty) {
				PlotExpressionsAndDisplacement mapped = new PlotExpressionsAndDisplacement();
				mapped.PlotExpressions = myPlotExpressions;
				mapped.DisplacementExpression = myDisplacementExpression;
				ourCachedCode[myTemplate.Guid] = mapped;
			}

		}

		
		/// <summary>
		/// Returns the source of the first DataSourceAndField in property order. When there is
		/// none, Param.Check(false) is reached before the null return.
		/// </summary>
		private ChartDataSource FindFirstChartDataSource()
		{
			foreach (object o in myProperties.Values) {
			  if (o is DataSourceAndField) {
				DataSourceAndField tmp=o as DataSourceAndField;
				return tmp.DataSource;
			  } 
			}

			Param.Check(false);
			return null;
		}

		/// <summary>
		/// With exactly one source, its series is returned directly. Otherwise the sources become
		/// columns of a CompositeSeries, numbered in myDataSourceNumbers and kept in
		/// myCompositeInput for field mapping. Zero sources also take this branch, with an empty
		/// array. The caller owns the returned reference.
		/// </summary>
		protected TimeSeries GetInputTimeSeries()
		{
		  if (myDataSources.Count == 1) {
			return FindFirstChartDataSource().GetTimeSeries();
		  }
		  else {
			TimeSeries[] subseries=new TimeSeries[myDataSources.Count];

			int i=0;
			myDataSourceNumbers=new System.Collections.Specialized.ListDictionary();

			foreach (ChartDataSource cds in myDataSources.Values) {
			  myDataSourceNumbers[cds]=i;

			  subseries[i]=cds.GetTimeSeries();
			  ++i;
			}
			
			CompositeSeries comp=new CompositeSeries(subseries);
			myCompositeInput=comp;
			
			// The subseries are released after the composite has been built, so the local
			// references from GetTimeSeries are not kept.
			foreach (TimeSeries ts in subseries) {
			  ts.DecrementRefCount();
			}
			
			return comp;
		  }
		}
		
		/// <summary>
		/// The "as entered" kinds use CreateName, with the long form prefixed by "="; the displayed
		/// kinds use GetNameAsDisplayed, and every other kind yields an empty string.
		/// </summary>
		public override string GetName(KindOfName kind)
		{
			switch (kind) {
				case KindOfName.ShortAsEntered:
					return CreateName();
				case KindOfName.LongAsEntered:
					return "="+CreateName();
				case KindOfName.ShortAsDisplayed:
				case KindOfName.LongAsDisplayed:
					return GetNameAsDisplayed();
				case KindOfName.Common:
				case KindOfName.Individual:
					return "";
				default:
					return "";
			}
		}

		public string GetAbbreviatedName()
		{
			return myTemplate.ShortName;
		}

		public override bool IsAggregationSpecific()
		{
			return true;
		}

		/// <summary>
		/// A single plot can act as the default field.
		/// </summary>
		public override bool IsWithDefaultField()
		{
			return (myTemplate.Plots.Count == 1);
		}

		/// <summary>
		/// Recurses through every bound source, so the result is true for this source itself or any
		/// source reachable through the inputs.
		/// </summary>
		public override bool DependsOn(ChartDataSource chartDataSource)
		{
			if (chartDataSource == this) {
				return true;
			}

			foreach (ChartDataSource dep in myDataSources.Values) {
				if (dep.DependsOn(chartDataSource)) {
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// True only when every bound source has a first time; also true when there are no sources.
		/// </summary>
		public override bool TimeSeriesHasFirstTime
		{
			get {
			  foreach (ChartDataSource chartDataSource in myDataSources.Values) {
				if (!chartDataSource.TimeSeriesHasFirstTime) {
					return false;
				}
			  }
			  return true;
			}
		}

		/// <summary>
		/// Builds the entered-form label. For example, fields Length=14 and a source ABC with field
		/// CLOSE give "MA (14, ABC.CLOSE)". Non-enterable ints are left out along with their
		/// separator, read-only fields are skipped, a lone field named DEFAULT is omitted, and
		/// multiple fields are added as ", NAME".
		/// </summary>
		private string CreateName()
		{
		  StringBuilder resultObj=new StringBuilder();

		  resultObj.Append(myTemplate.ShortName);
		  resultObj.Append(" (");
		  
		  bool first=true;

		  foreach (StudyTemplateField fld in myTemplate.Fields) {
			if (!first) {
				if (!(fld.Value is IntProperty) || !(fld.Value as IntProperty).NonEnterable) {
					resultObj.Append(", ");
				}
			}

			if (fld.Value is IntProperty) {
				IntProperty prop=fld.Value as IntProperty;
				if (!prop.NonEnterable) {
					resultObj.Append(((int)myProperties[prop.Name]).ToString(CultureInfo.InvariantCulture));
				}
			}
			else if (fld.Value is DoubleProperty) {
				DoubleProperty prop=fld.Value as DoubleProperty;
				resultObj.Append(((double)myProperties[prop.Name]).ToString(CultureInfo.InvariantCulture));
			}
			else if (fld.Value is DataSourceAndFieldsProperty) {
				DataSourceAndFieldsProperty prop=fld.Value as DataSourceAndFieldsProperty;
				ChartDataSource chartDataSource=(ChartDataSource)myDataSources[prop.Name];
				string chartDataSourceName=chartDataSource.GetName(KindOfName.ShortAsEntered);
				resultObj.Append(chartDataSourceName);
				if (prop.Fields.Count == 1) {
					if (!prop.Fields[0].ReadOnly) {
						string fieldName=((DataSourceAndField)myProperties[prop.Fields[0].Name]).Field.ToUpper(CultureInfo.InvariantCulture);
						if (fieldName != "DEFAULT") {
							resultObj.Append("."+fieldName.ToUpper(CultureInfo.InvariantCulture));
						}
					}
				}
				else if (prop.Fields.Count > 1) {
					foreach (FieldProperty fl in prop.Fields) {
						if (!fl.ReadOnly) {
							resultObj.Append(", "+((DataSourceAndField)myProperties[fl.Name]).Field.ToUpper(CultureInfo.InvariantCulture));
						}
					}
				}
			}
			else if (fld.Value is EnumProperty) {
				EnumProperty prop=fld.Value as EnumProperty;
				resultObj.Append(myProperties[prop.Name].ToString());
			}

			first=false;
		  }

		  resultObj.Append(")");
		  
		  return resultObj.ToString();
		}	

		/// <summary>
		/// Works like CreateName, but every int is included and source names use their displayed
		/// form.
		/// </summary>
		private string GetNameAsDisplayed()
		{
		  StringBuilder resultObj=new StringBuilder();

		  resultObj.Append(myTemplate.ShortName);
		  resultObj.Append(" (");
		  
		  bool first=true;

		  foreach (StudyTemplateField fld in myTemplate.Fields) {
			if (!first) {
				resultObj.Append(", ");
			}

			if (fld.Value is IntProperty) {
				IntProperty prop=fld.Value as IntProperty;
				resultObj.Append(((int)myProperties[prop.Name]).ToString(CultureInfo.InvariantCulture));
			}
			else if (fld.Value is DoubleProperty) {
				DoubleProperty prop=fld.Value as DoubleProperty;
				resultObj.Append(((double)myProperties[prop.Name]).ToString(CultureInfo.InvariantCulture));
			}
			else if (fld.Value is DataSourceAndFieldsProperty) {
				DataSourceAndFieldsProperty prop=fld.Value as DataSourceAndFieldsProperty;
				ChartDataSource chartDataSource=(ChartDataSource)myDataSources[prop.Name];
				string chartDataSourceName=chartDataSource.GetName(KindOfName.ShortAsDisplayed);
				resultObj.Append(chartDataSourceName);
				if (prop.Fields.Count == 1) {
					if (!prop.Fields[0].ReadOnly) {
						string fieldName=((DataSourceAndField)myProperties[prop.Fields[0].Name]).Field.ToUpper(CultureInfo.InvariantCulture);
						if (fieldName != "DEFAULT") {
							resultObj.Append("."+fieldName.ToUpper(CultureInfo.InvariantCulture));
						}
					}
				}
				else if (prop.Fields.Count > 1) {
					foreach (FieldProperty fl in prop.Fields) {
						if (!fl.ReadOnly) {
							resultObj.Append(", "+((DataSourceAndField)myProperties[fl.Name]).Field.ToUpper(CultureInfo.InvariantCulture));
						}
					}
				}
			}
			else if (fld.Value is EnumProperty) {
				EnumProperty prop=fld.Value as EnumProperty;
				resultObj.Append(myProperties[prop.Name].ToString());
			}

			first=false;
		  }

		  resultObj.Append(")");
		  
		  return resultObj.ToString();
		}	

		/// <summary>
		/// Produces a compound name with short and long headings. Each source's ErgonomicName is
		/// appended and then released, and field suffixes follow the same rules as CreateName.
		/// </summary>
		protected virtual ErgonomicName CreateErgonomicName(StudyTemplate5 template, System.Collections.IDictionary dataSources)
		{
		  CompoundErgonomicName result=new CompoundErgonomicName();
		  
		  result.Append(template.ShortName+" (", template.LongName+" (");

		  bool first=true;

		  foreach (StudyTemplateField fld in template.Fields) {
			if (!first) {
				result.Append(", ");
			}

			if (fld.Value is IntProperty) {
				IntProperty prop=fld.Value as IntProperty;
				result.Append(((int)myProperties[prop.Name]).ToString(CultureInfo.InvariantCulture));
			}
			else if (fld.Value is DoubleProperty) {
				DoubleProperty prop=fld.Value as DoubleProperty;
				result.Append(((double)myProperties[prop.Name]).ToString(CultureInfo.InvariantCulture));
			}
			else if (fld.Value is DataSourceAndFieldsProperty) {
				DataSourceAndFieldsProperty prop=fld.Value as DataSourceAndFieldsProperty;
				ChartDataSource chartDataSource=(ChartDataSource)dataSources[prop.Name];
				ErgonomicName name=chartDataSource.GetErgonomicName();
				result.Append(name);
				name.DecrementRefCount();
				
				if (prop.Fields.Count == 1) {
					if (!prop.Fields[0].ReadOnly) {
						string fieldName=((DataSourceAndField)myProperties[prop.Fields[0].Name]).Field.ToUpper(CultureInfo.InvariantCulture);
						if (fieldName != "DEFAULT") {
							result.Append("."+fieldName.ToUpper(CultureInfo.InvariantCulture));
						}
					}
				}
				else if (prop.Fields.Count > 1) {
					foreach (FieldProperty fl in prop.Fields) {
						if (!fl.ReadOnly) {
							result.Append(", "+((DataSourceAndField)myProperties[fl.Name]).Field.ToUpper(CultureInfo.InvariantCulture));
						}
					}
				}
			}
			else if (fld.Value is EnumProperty) {
				EnumProperty prop=fld.Value as EnumProperty;
				result.Append(myProperties[prop.Name].ToString());
			}

			first=false;
		  }

		  result.Append(")");

		  return result;
		}

		/// <summary>
		/// An int formatting specification means a standard price format with that precision.
		/// Otherwise the value must be a string naming a data-source parameter whose format
		/// definition is reused; Param.NotNull enforces both the string and the source.
		/// </summary>
		private static LiveFormatDef ExtractFormatDef(StudyTemplate5 template, System.Collections.IDictionary dataSources)
		{
			object objFmtDef=template.FormattingSpecification.Value;
			int precision;
			if (objFmtDef is int) {
				precision=(int)template.FormattingSpecification.Value;
				return new SimpleLiveFormatDef(new FormatDefinition(
					PriceFormatType.Standard,
					precision,
					1,
					1,
					1
				), StatusCode.Ok);
			}

			string strFmtDef=objFmtDef as string;

			Param.NotNull(strFmtDef);

			ChartDataSource ds=(ChartDataSource)dataSources[strFmtDef];

			Param.NotNull(ds);

			return ds.GetFormatDef();
		}

		/// <summary>
		/// Rebuilds the name and the input series after the sources change. The new input is set
		/// into the proxy before the study series is told, so OnDataSourceChanged already sees the
		/// new data.
		/// </summary>
		public virtual void InputsChanged()
		{
			ErgonomicName newName=CreateErgonomicName(myTemplate, myDataSources);
			this.SetErgonomicName(newName);
			newName.DecrementRefCount();

			TimeSeries newInputSeries=GetInputTimeSeries();

			int disp=GetDisplacement();

			if (disp != 0) {
			  TimeSeries dispSeries=new DisplacedTimeSeries(newInputSeries, disp);
			  newInputSeries.DecrementRefCount();
			  newInputSeries=dispSeries;		
			}

			myInputSeries.SetInnerTimeSeries(newInputSeries);

			newInputSeries.DecrementRefCount();

			StudyTimeSeries myMySeries=(StudyTimeSeries)GetInnerTimeSeries();

			myMySeries.OnDataSourceChanged();
			myMySeries.DecrementRefCount();
		}

		/// <summary>
		/// Releases the inner series and the one reference per source that BuildMySources holds.
		/// The domain is unloaded only when it is a private one, never the current domain.
		/// </summary>
		protected override void dispose()
		{
			TimeSeries inner=GetInnerTimeSeries();
			inner.DecrementRefCount();

			foreach (ChartDataSource o in myDataSources.Values) {
				o.DecrementRefCount();
			}

			if (myStudyCodeDomain != null && myStudyCodeDomain != AppDomain.CurrentDomain) {
				AppDomain.Unload(myStudyCodeDomain);
			}

			base.dispose();
		}

		
		/// <summary>
		/// Converts a dictionary into Pairs in enumeration order; null returns null.
		/// </summary>
		private static Pair[] FlattenDictionaryContent(
          System.Collections.IDictionary dict
        )
        {
          if (dict == null) {
            return null;
          }

          System.Collections.ArrayList arr=new System.Collections.ArrayList();
		
		  System.Collections.IDictionaryEnumerator en=dict.GetEnumerator();
		  while (en.MoveNext()) {
			arr.Add(new Pair(en.Key, en.Value));
		  }

          return (Pair[])arr.ToArray(typeof(Pair));
        }

        /// <summary>
        /// Rebuilds a ListDictionary from Pairs; a duplicate key makes ListDictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private static System.Collections.IDictionary UnpackDictionaryContent(
          Pair[] content
        )
        {
		  if (content == null) {
            return null;
          }

          System.Collections.Specialized.ListDictionary dict=
            new System.Collections.Specialized.ListDictionary();

          foreach (Pair p in content) {
            dict.Add(p.First, p.Second);
          }

		  return dict;
		}

		/// <summary>
		/// Binds the iterator to one field. In the current domain the value function is constructed
		/// directly; otherwise it is created inside the study domain with the iterator as its
		/// constructor argument, and the unwrapped reference is returned.
		/// </summary>
		private VectorFunction CreateIteratorValueFunctionInSeparateAppDomain(TimeSeriesIterator inputIt, TimeSeriesField fld)
		{
		  FieldBoundTimeSeriesIterator fbinputIt=new FieldBoundTimeSeriesIterator(inputIt, fld);
		  
		  if (myStudyCodeDomain == AppDomain.CurrentDomain) {
			return new FieldBoundIteratorValueFunction(fbinputIt);
		  }
		  else {
			return (VectorFunction)myStudyCodeDomain.CreateInstanceAndUnwrap(
				typeof(FieldBoundIteratorValueFunction).Assembly.FullName,
				typeof(FieldBoundIteratorValueFunction).FullName,
				false,
				System.Reflection.BindingFlags.Default,
				null,
				new object[]{fbinputIt},
				null,
				null
		    );
		  }
		}

		/// <summary>
		/// Standard price names (DEFAULT, HIGH, LOW, CLOSE, OPEN) count as relevant when the
		/// source's default field equals fld. Any other name is rebuilt as a field with fld's type
		/// and compared.
		/// </summary>
		public bool IsRelevantInputField(TimeSeriesField fld)
		{
		  System.Collections.IDictionaryEnumerator en=myProperties.GetEnumerator();
		  while (en.MoveNext()) {
			object value=en.Value;

			DataSourceAndField dataSourceAndField=value as DataSourceAndField;

			if (dataSourceAndField != null) {
				string strFld=dataSourceAndField.Field.ToUpper(CultureInfo.InvariantCulture);
				
				if (
					strFld == "DEFAULT" ||
					strFld == "HIGH" ||
					strFld == "LOW" ||
					strFld == "CLOSE" ||
					strFld == "OPEN"
				) {
					if (dataSourceAndField.DataSource.DefaultField == fld) {
						return true;
					}
				}
				else {
				  TimeSeriesField fldToSearchFor=new TimeSeriesField(strFld, fld.FieldType, false, "");

				  if (fldToSearchFor == fld) {
					  return true;
				  }      
				}
			}
		  }

		  return false;
		}

		/// <summary>
		/// Splits the name into an item and an optional currency postfix using
		/// ItemWithUnitOfMeasure. A field matches by name as double, int or long; with a postfix,
		/// it must also be a TimeSeriesFieldWithForex with that currency code. No match returns
		/// TimeSeriesField.None.
		/// </summary>
		private TimeSeriesField FindTimeSeriesField(
			string strField,
			TimeSeriesField[] fields
		)
		{
			TimeSeriesField res=TimeSeriesField.None;
			
			ItemWithUnitOfMeasure itm=new ItemWithUnitOfMeasure(strField.ToUpper(CultureInfo.InvariantCulture));
			string strFldName=itm.item;
			
			foreach (TimeSeriesField tsf in fields) {
				bool matchesType=
					tsf == new TimeSeriesField(strFldName, typeof(double), false, "") ||
					tsf == new TimeSeriesField(strFldName, typeof(int), false, "") ||
					tsf == new TimeSeriesField(strFldName, typeof(long), false, "")
				;

				if (matchesType) {
					if (!itm.hasPostfixCurrency) {
					  res = tsf;
					  break;
					}
					else {
						if (
						  (tsf is TimeSeriesFieldWithForex) &&
						  (itm.postfixCurrency == (tsf as TimeSeriesFieldWithForex).ForexCode)
						) {
						  res=new TimeSeriesFieldWithForex(tsf, itm.postfixCurrency);					
						  break;
						}
					}

				}
			}
			
			return res;
		}

		/// <summary>
		/// Builds props in myProperties order, which matches the parameter order compiled into
		/// every Plot function. Scalars pass through unchanged, and each source binding becomes an
		/// iterator value function on its field. Each plot is then instantiated in the study
		/// domain, and its input requirements are set.
		/// </summary>
		public FieldAndFunctionPair[] GetFieldAndFunctionPairs(
			TimeSeriesIterator it
		)
		{
		  System.Collections.ArrayList vc=new System.Collections.ArrayList();

		  object[] props=new object[myProperties.Count];

		  int i=0;

		  System.Collections.IDictionaryEnumerator en=myProperties.GetEnumerator();
		  while (en.MoveNext()) {
			object value=en.Value;

			if (value is int) {
			  props[i]=value;
			}
			else if (value is long) {
			  props[i]=value;
			}
			else if (value is double) {
			  props[i]=value;
			}
			else if (value is EnumValue) {
			  props[i]=value;
			}
			else {

			  DataSourceAndField dataSourceAndField=value as DataSourceAndField;

			  TimeSeriesField fld=FindTimeSeriesField(
				  dataSourceAndField.Field,
				  dataSourceAndField.DataSource.Fields
			  );

				// A field that cannot be resolved falls back to the source's default field only
				// for the standard price names; otherwise it stays None.
				if (fld == TimeSeriesField.None) {
					string strFld=dataSourceAndField.Field.ToUpper(CultureInfo.InvariantCulture);
				
					if (
						strFld == "DEFAULT" ||
						strFld == "HIGH" ||
						strFld == "LOW" ||
						strFld == "CLOSE" ||
						strFld == "OPEN"
					) {
						fld=dataSourceAndField.DataSource.DefaultField;
					}
				}

			  VectorFunction iterFunction;

			  // With several sources the field must be translated to its column in the composite
			  // input built by GetInputTimeSeries, whether or not it is wrapped for displacement.
			  if (myDataSources.Count == 1) {
				  iterFunction=CreateIteratorValueFunctionInSeparateAppDomain(it, fld);
			  }
			  else {
				CompositeSeries parent=myCompositeInput;
				TimeSeriesField fld2=parent.MapField((int)myDataSourceNumbers[dataSourceAndField.DataSource], fld);

				iterFunction=CreateIteratorValueFunctionInSeparateAppDomain(it, fld2);
			  }

			  props[i]=iterFunction;
			}	

			++i;
		  }

		  FieldAndFunctionPair[] funcs=new FieldAndFunctionPair[myFields.Length];

		  for (int j=0; j < myFields.Length; j++) {
			ObjectHandle2 container=new ObjectHandle2();
			myStudyCodeDomain.DoCallBack(
				new MyCreatePlotVectorShim(
				  container,
				  myPlotExpressions[j],
				  props,
				  vc
				).Execute
			);
			funcs[j]=new FieldAndFunctionPair(
				myFields[j],
				container
			);
		  }

		  // The visited table and call stack are shared by all plots, so a sub-function reached
		  // from several plots is revisited only when a larger ExternalHistory is required.
		  System.Collections.Hashtable ht=new System.Collections.Hashtable();
		  System.Collections.Stack callStack=new System.Collections.Stack();

		  for (int j=0; j < funcs.Length; j++) {
			myStudyCodeDomain.DoCallBack(
				new MySetInputRequirementsShim(
					funcs[j].Function,
					ht,
					callStack
				).Execute
			);
		  }

		  return funcs;
		}	
		
		/// <summary>
		/// Returns the first property whose key matches "LSDispl" or "Displacement", ignoring case.
		/// An int is returned as is, a double is truncated toward zero (2.7 becomes 2), and any
		/// other type or no match gives 0.
		/// </summary>
		public int GetDisplacement()
		{
      return GetDisplacement_Simplified();
		}

	  private int GetDisplacement_Simplified()
	  {
      System.Collections.IDictionaryEnumerator en=myProperties.GetEnumerator();
      while (en.MoveNext()) {
        if (isDisplacementParameter_Simplified(en)) {
          int d=getIntValue_Simplified(en);
          return d;
        }
      }
      return 0;
    }
    
    private bool isDisplacementParameter_Simplified(System.Collections.IDictionaryEnumerator en)
    {
      string strKey=en.Key as string;

      if (string.Equals(strKey, "LSDispl", StringComparison.OrdinalIgnoreCase)) {
        return true;
      }

      if (string.Equals(strKey, "Displacement", StringComparison.OrdinalIgnoreCase)) {
        return true;
      }

      return false;
    }

    private int getIntValue_Simplified(System.Collections.IDictionaryEnumerator en)
    {
      object tmpObj=en.Value;

			if (tmpObj is int) {
        int tmpInt=(int)tmpObj;
        return tmpInt;
      }
			else if (tmpObj is double) {
        double tmpDbl=(double)tmpObj;
        return (int)tmpDbl;
      }

      return 0;
    }

		private int GetDisplacement_Legacy()
		{
			// copy display parameters to a generic array object
		  System.Collections.ArrayList propsAl=new System.Collections.ArrayList();

		  System.Collections.IDictionaryEnumerator en=myProperties.GetEnumerator();
		  while (en.MoveNext()) {
			if (IsDisplacementParam(en)) {
        object tmpObj=en.Value;

				if (tmpObj is int ){
          propsAl.Add(tmpObj);
        }
				else if (tmpObj is double ) {
          propsAl.Add(tmpObj);
        }
				else if (tmpObj is EnumValue) {
				  EnumValue ev=(EnumValue)tmpObj;

				  Type t=RuntimeEnumSupport.FindEnumType(ev.Name);

    		  object converted=Enum.Parse(t, ev.Value, true);
					propsAl.Add(converted);
        }
      }
		  }
		  object[] props=propsAl.ToArray();

		  // call displacement expression callback
		  ObjectHandle2 container=new ObjectHandle2();
		  MyGetDisplacement c=new MyGetDisplacement(
			  myDisplacementExpression,
			  props,
			  container
		  );
		  myStudyCodeDomain.DoCallBack(c.Execute);
		  int result=(int)container.GetContainedValue();
		  return result;
		}


    protected virtual bool IsDisplacementParam(System.Collections.IDictionaryEnumerator en)
    {
      return true;
    }

		
		private void SetInputRequiements(
			VectorFunction function,
			System.Collections.Hashtable visitedPairs,
			System.Collections.Stack callStack)
		{
			function.SetInputRequirements();
			
			VectorFunction[] iFn=function.InputFunctions;

		if (callStack.Contains(function)) {
			// indicates a circular reference
			return;
		}


		callStack.Push(function);
						
			foreach (VectorFunction other in iFn) {
			  VectorFunctionPair vfp=new VectorFunctionPair(function, other);
			  
			  if (visitedPairs.Contains(vfp)) {
                int val=(int)visitedPairs[vfp];
			    if (val < function.ExternalHistory) {
				  visitedPairs[vfp]=function.ExternalHistory;
				  SetInputRequiements(other, visitedPairs, callStack);
			    }
			  }
			  else {
				visitedPairs[vfp]=function.ExternalHistory;
				  SetInputRequiements(other, visitedPairs, callStack);
			  }
			}

			callStack.Pop();
			
	}
		
		private void ResetMark(VectorFunction function)
		{
		  if (function.Marked) {
			function.Marked=false;
			VectorFunction[] iFn=function.InputFunctions;
			for (int i=0; i < iFn.Length; i++) {
				ResetMark(iFn[i]);
			}
		  }
		}
		
		/// <summary>
		/// Returns true as soon as one binding resolves to a field, or names a standard price field
		/// on a source that has a default field. Returns false when none do, including when there
		/// are no source bindings.
		/// </summary>
		public bool AreInputsValid()
		{
		  foreach (Object o in myProperties.Values) {
			if (o is DataSourceAndField) {
			  DataSourceAndField pair=o as DataSourceAndField;
		
			  TimeSeriesField fld=FindTimeSeriesField(pair.Field, pair.DataSource.Fields);

				if (fld == TimeSeriesField.None) {
					string strFld=pair.Field.ToUpper(CultureInfo.InvariantCulture);
				
					if (
						!(
						strFld == "DEFAULT" ||
						strFld == "HIGH" ||
						strFld == "LOW" ||
						strFld == "CLOSE" ||
						strFld == "OPEN"
						) ||
						pair.DataSource.DefaultField == TimeSeriesField.None
					) {
						continue;
					}
				}

			  return true;
			}
		  }
			
		  return false;
		}

		/// <summary>
		/// Callers that create iterators for this study should use this domain, the same one used
		/// to compile and run the plot expressions.
		/// </summary>
		public AppDomain GetIteratorAppDomain()
		{
			return myStudyCodeDomain;
		}

		public AppDomain StudyCodeDomain
		{
			get{return myStudyCodeDomain;}
		}

		public TimeSeriesField[] GetTimeSeriesFields()
		{
			return myFields;
		}

		public System.Collections.IDictionary GetDataSources()
		{
			return myDataSources;
		}

		public System.Collections.IDictionary GetProperties()
		{
			return myProperties;
		}

		/// <summary>
		/// Cache entry holding the compiled plot handles and the displacement handle for one
		/// template Guid.
		/// </summary>
		class PlotExpressionsAndDisplacement
		{ 
			public ObjectHandle2[] PlotExpressions;
			public ObjectHandle2 DisplacementExpression;
		}
		/// <summary>
		/// Shared by all instances and keyed by template Guid; the shown code only adds entries.
		/// </summary>
		static System.Collections.IDictionary ourCachedCode = new System.Collections.Hashtable();
		public StudyTemplate5 Template
		{
		  get{return myTemplate;}
		  set{myTemplate=value;}
		}
	
		/// <summary>
		/// Exposes each bound source under its parameter name.
		/// </summary>
		public void GetDomSubObjects(DomObjectCollection collection)
        {
          foreach (string name in myDataSources.Keys) {
            ChartDataSource cds=(ChartDataSource)(myDataSources[name]);
            collection.Add(name, cds);
          }
        }

		    private StudyTemplate myTempStudyTemplate;

		    private StudyTemplate5 myTemplate;

        /// <summary>
        /// Maps parameter name to an int, double, EnumValue or DataSourceAndField. Its insertion
        /// order follows the template fields and fixes the argument order of the compiled
        /// functions.
        /// </summary>
        private System.Collections.IDictionary myProperties;
        [NonSerialized]
        private Pair[] myNotYetUnpackedProperties;
	
        private TimeSeriesField[] myFields;
	
        /// <summary>
        /// Maps a data-source parameter name to its source; each entry holds one counted reference
        /// that dispose releases.
        /// </summary>
        [NonSerialized]
        private System.Collections.IDictionary myDataSources;	
        [NonSerialized]
        private Pair[] myNotYetUnpackedDataSources;
	
        /// <summary>
        /// Maps a source to its column in the composite input; it is filled only when there is more
        /// than one source.
        /// </summary>
        private System.Collections.IDictionary myDataSourceNumbers;	
        [NonSerialized]  
        private Pair[] myNotYetUnpackedDataSourceNumbers;

        [NonSerialized]
        private int myVersion;

	    /// <summary>
	    /// Proxy over the possibly displaced input; InputsChanged replaces its inner series.
	    /// </summary>
	    private TimeSeriesProxy myInputSeries;

	    [NonSerialized]
	    private CompositeSeries myCompositeInput;
	
	    [NonSerialized]
	    private AppDomain myStudyCodeDomain;

        /// <summary>
        /// Compiled plot handles, indexed like myFields, that live in myStudyCodeDomain.
        /// </summary>
        [NonSerialized]
	    private ObjectHandle2[] myPlotExpressions;	

        [NonSerialized]
        private ObjectHandle2 myDisplacementExpression;
	}
}
