/*
 * Wraps one study template as a callable expression function, and adds a converter that turns
 * identifier tokens into enum values. StudyTemplateBasedFunction reports one parameter type per
 * template property. Call then checks the argument values in that same order, builds a property
 * table keyed by property name, and hands the table to a study chart data source. Data sources
 * passed as arguments are released once the study exists. Enum parameters are told apart by their
 * enum type name, the same name EnumValueImplicitConverter reports as its discriminator.
 */
using System;
using System.Collections;
using System.Globalization;

using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.TimeSeriesSuite.Studies;
using DalleZo.Avalanche.Charts;

namespace DalleZo.Avalanche.Charts.Expressions
{
	/// <summary>
	/// Defines a function based on a studytemplate.
	/// </summary>
	public class StudyTemplateBasedFunction : Function
	{
		/// <summary>
		/// Source template; Call copies it into a new instance on each invocation.
		/// </summary>
		readonly StudyTemplate5 myStudyTemplate;
		readonly Kit myKit;
		readonly TimeSeriesProperties myTimeSeriesProperties;
		/// <summary>
		/// Property list in parameter order: index i here matches parameter i in GetParameterTypes,
		/// GetParameterDiscriminators and Call. Unlike the template and kit, it is not
		/// null-checked.
		/// </summary>
		StudyTemplateProperty[] myStudyTemplateProperties;

		public StudyTemplateBasedFunction(StudyTemplate5 studyTemplate, Kit kit, TimeSeriesProperties timeSeriesProperties, StudyTemplateProperty[] studyTemplateProperties)
		{
			CommonUtility.Param.NotNull(studyTemplate);
			CommonUtility.Param.NotNull(kit);

			myStudyTemplate = studyTemplate;
			myKit = kit;
			myTimeSeriesProperties = timeSeriesProperties;
			myStudyTemplateProperties = studyTemplateProperties;
		}

		public Type GetReturnType()
		{
			return typeof(StudyChartDataSource);
		}

		/// <summary>
		/// Maps each property kind to the argument type the expression engine must supply; a
		/// property of none of the five kinds leaves a null entry.
		/// </summary>
		public Type[] GetParameterTypes()
		{
			Type[] result = new Type[myStudyTemplateProperties.Length];

			for ( int i = 0; i < result.Length; i++ )
			{
				StudyTemplateProperty p = myStudyTemplateProperties[i];
				if ( p is IntProperty )
				{
					result[i] = typeof(int);
				}
				else if( p is DoubleProperty )
				{
					result[i] = typeof(double);
				}
				else if ( p is EnumProperty )
				{
					result[i] = typeof(EnumValue);
				}
				else if ( p is DataSourceAndFieldsProperty )
				{
					result[i] = typeof(ChartDataSource);
				}
				else if ( p is FieldProperty )
				{
					result[i] = typeof(string);
				}
			}

			return result;
		}

		/// <summary>
		/// Expects at least one argument per property, in property order.
		/// </summary>
		public object Call(object[] parameters)
		{
			StudyTemplate5 myParamInstantiation = new StudyTemplate5();
			myParamInstantiation.SetTo(myStudyTemplate);
			IDictionary study_properties = new Hashtable();

			for ( int i = 0; i < myStudyTemplateProperties.Length; i++ )
			{
				StudyTemplateProperty property = myStudyTemplateProperties[i];

				// default: take value as is
				study_properties[property.Name] = parameters[i];

				// create required data source instances
				if ( property is DataSourceAndFieldsProperty )
				{
					ChartDataSource cp = (ChartDataSource)parameters[i];
					// An arithmetic result is wrapped in an ExpressionChartDataSource named by its
					// short entered name, and the wrapper replaces it in the table. The original's
					// count is decremented here and the wrapper's in the release loop below.
					if( cp is ArithmeticResultChartDataSource )
					{
						ExpressionChartDataSource new_cp = new ExpressionChartDataSource(cp, cp.GetName(KindOfName.ShortAsEntered), myTimeSeriesProperties);
						study_properties[property.Name] = new_cp;
						cp.DecrementRefCount();
					}
				}
				else if ( property is IntProperty )
				{
					IntProperty p = (IntProperty)property;
					int val = (int)parameters[i];
					// Bounds are inclusive: with MinimumValue 1 and MaximumValue 100, both 1 and
					// 100 pass, while 0 throws "...: Parameter value (0) not within allowed range
					// (1-100)".
					if ( val < p.MinimumValue || val > p.MaximumValue )
					{
						throw new ExpressionException(property.Name + ": Parameter value (" + val + ") not within allowed range (" + p.MinimumValue + "-" + p.MaximumValue + ")",
							new InputPosition(0,0));
					}
				}
				else if( property is DoubleProperty )
				{
					DoubleProperty p = (DoubleProperty)property;
					double val = (double)parameters[i];
					if ( val < p.MinimumValue || val > p.MaximumValue )
					{
						throw new ExpressionException(property.Name + ": Parameter value (" + val + ") not within allowed range (" + p.MinimumValue + "-" + p.MaximumValue + ")",
							new InputPosition(0,0));
					}

				}
				else if ( property is EnumProperty )
				{
					EnumProperty p = (EnumProperty)property;
					// Matching ignores case: the value and every enum name are upper-cased with
					// the invariant culture, so "close" matches a member named "Close". The enum
					// type is found from the name of the property's default value.
					string val = ((EnumValue)parameters[i]).Value.ToUpper(CultureInfo.InvariantCulture);
					string[] enum_values = Enum.GetNames(RuntimeEnumSupport.FindEnumType(p.DefaultValue.Name));

					bool ok_value = false;
					foreach ( string enum_value in enum_values )
					{
						if ( val == enum_value.ToUpper(CultureInfo.InvariantCulture) )
						{
							ok_value = true;
							break;
						}
					}

					if (! ok_value )
					{
						throw new ExpressionException(property.Name + ": Invalid value (" + val + ")",
							new InputPosition(0,0));
					}
				}

			}

			StudyChartDataSource result;
			
			// Historic Volatility is built by its own factory; every other study gets a generic
			// StudyChartDataSource from the copied template.
			if( myParamInstantiation.LongName == "Historic Volatility")
				result = HistoricVolatility.CreateDataSource(study_properties, myKit, myTimeSeriesProperties);
			else
				result = new StudyChartDataSource(myParamInstantiation, study_properties, myKit, myTimeSeriesProperties);

			// Once the result exists, every data source in the table is released, including any
			// wrapper made above, so the references passed in as arguments are consumed by this
			// call.
			foreach(object o in study_properties.Values)
			{
				if( o is ChartDataSource )
					((ChartDataSource)o).DecrementRefCount();
			}
			return result; 
		}

		public string GetName()
		{
			return myStudyTemplate.ShortName;
		}

		/// <summary>
		/// Only enum parameters get a discriminator, their enum type name; all others are null.
		/// </summary>
		public string[] GetParameterDiscriminators()
		{
			string[] result = new string[myStudyTemplateProperties.Length];
			for ( int i = 0; i < myStudyTemplateProperties.Length; i++ )
			{
				StudyTemplateProperty p = myStudyTemplateProperties[i];

				// differentiate by enum type:

				if ( p is EnumProperty )
				{
					EnumProperty p_enum = (EnumProperty)p;
					result[i] = p_enum.DefaultValue.Name;
				}
				else
				{
					result[i] = null;
				}
			}

			return result;
		}
	}

	/// <summary>
	/// Turns an identifier token into an EnumValue tagged with one fixed enum name; the finder
	/// creates one converter per enum type.
	/// </summary>
	public class EnumValueImplicitConverter : ImplicitTypeCoverter
	{
		readonly string myEnumName;
		public EnumValueImplicitConverter(String enumName)
		{
			myEnumName = enumName;
		}

		public Type GetTargetType()
		{
			return typeof(EnumValue);
		}

		public Type GetSourceType()
		{
			return typeof(SymbolOrIdentifierTokenImpl);
		}

		public object Convert(object o)
		{
			SymbolOrIdentifierTokenImpl t = (SymbolOrIdentifierTokenImpl)o;
			// The token text is kept as written; Call later checks that it names a member of the
			// enum.
			return new EnumValue(myEnumName, t.Value);
		}

		public string GetDiscriminator()
		{
			return myEnumName;
		}
	}




}
