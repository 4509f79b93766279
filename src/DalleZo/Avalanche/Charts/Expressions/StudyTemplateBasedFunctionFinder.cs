/*
 * Builds the function collection for a set of study templates. Each distinct short name adds the
 * functions from a StudyTemplateBasedFunctionCreator, and each enum type used by that template's
 * fields adds one EnumValueImplicitConverter. A template whose short name was already seen is
 * skipped entirely, so the first one wins. Function names and enum names share one lookup table,
 * so an enum whose name equals an earlier function name gets no converter.
 */
using System.Collections;

using DalleZo.Avalanche.Expressions;
using DalleZo.Avalanche.TimeSeriesSuite.Studies;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DalleZo.Avalanche.Charts.Expressions
{
	public class StudyTemplateBasedFunctionFinder
	{
		public static FunctionCollection CreateFrom(StudyTemplateCollection studyTemplateCollection, Kit kit, TimeSeriesProperties timeSeriesProperties)
		{
			FunctionCollection result = new FunctionCollection();
			Hashtable created_function_names = new Hashtable();

			foreach ( StudyTemplate5 studyTemplate in studyTemplateCollection )
			{
				string function_name = studyTemplate.ShortName;

				// do not create function form study template if a function of same name already exists
				if( ! created_function_names.ContainsKey(function_name) )
				{
					StudyTemplateBasedFunctionCreator function_creator = new StudyTemplateBasedFunctionCreator(studyTemplate, kit, timeSeriesProperties);
					FunctionCollection fc = function_creator.BuildAll();
					result.Add(fc);

					created_function_names[function_name] = studyTemplate;

					foreach( StudyTemplateField f in studyTemplate.Fields )
					{
						StudyTemplateProperty prop = f.Value;
						if ( prop is EnumProperty )
						{
							string enum_name = ((EnumProperty)prop).DefaultValue.Name;
							if ( ! created_function_names.ContainsKey(enum_name) )
							{
								ImplicitTypeCoverter creator = new EnumValueImplicitConverter(enum_name);
								result.Add(creator);
								created_function_names[enum_name] = creator;
							}
						}
					}
				}
			}
				
			return result;
		}
	}
}
