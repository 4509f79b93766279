/*
 * Builds a study data series from an expression call and returns it as a chart data source value.
 * The factory hands out a new StudyCalculator. Its CalculateValue reads the study name, output
 * field and aggregation string from the first three parameters and treats the rest as study
 * arguments. It adjusts those arguments with IchimokuFix, finds the matching study template and
 * turns each argument into a named property according to the template field's type. It then
 * creates the study data source and picks the requested output field. The last successful result
 * is kept and disposed on the next calculation or on Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche.Charts;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.TimeSeriesSuite.Studies;
using JaltaZa.Interfaces;
using JaltaZa.Implementation.Values;

namespace DalleZo.Avalanche.Utility
{
    public class StudyCalculatorFactory : IFunctionValueCalculatorFactory
    {
        #region IFunctionValueCalculatorFactory Members

        public IFunctionValueCalculator Create()
        {
            return new StudyCalculator();
        }

        #endregion
    }

    public class StudyCalculator : BaseFunctionCalculator, IDisposable
    {
        /// <summary>
        /// Holds the last value fired as a result; it is cleared at the start of each calculation,
        /// so it stays null after any failed one.
        /// </summary>
        private ExpValueChartDataSource myCDSvalue;

        public override void CalculateValue(List<IExpValue> parameters)
        {
            if (this.myCDSvalue != null)
            {
                this.myCDSvalue.Dispose();
                this.myCDSvalue = null;
            }

            // The first error parameter is returned unchanged, before not-calculated parameters
            // are looked at.
            foreach (var parameter in parameters)
            {
                if (parameter.IsError)
                {
                    this.FireValueCalculated(this, parameter);
                    return;
                }
            }

            if (parameters.Any(p => p.IsNotCalculated()))
            {
                this.FireValueCalculated(this, ExpValue.NotCalculatedValue);
                return;
            }
            // At least three parameters are needed. An empty study name or aggregation gives an
            // empty value, while an empty field is allowed and checked later.
            var studyName = parameters[0];
            var field = parameters[1];
            var aggregationString = parameters[2];
            if (studyName.IsEmpty() || aggregationString.IsEmpty())
            {
                this.FireValueCalculated(this, ExpValue.EmptyValue);
                return;
            }
            var studyArgs = parameters.Skip(3).ToArray();

            // Runs before the arguments are read, so the template sees the rewritten last
            // argument.
            IchimokuFix.FixArgsIfNeeded(studyName, field, studyArgs);

            StudyTemplate actualTemplate = null;
            var templateVersion5 = new StudyTemplate5();
            Aggregation aggregation;
            EFillOption? fill;
            string[] errors;
            if (!ValueLinkSource.parseAggregation(aggregationString.AsString, out aggregation, out fill, out errors))
            {
                this.FireValueCalculated(this, ExpValue.CreateError("Invalid aggregation string"));
                return;
            }
            // The first template whose ShortName equals the study name, ignoring case, is used.
            foreach (StudyTemplate template in StandardStudyTemplates.StudyTemplates)
            {
                if (string.Equals(template.ShortName, studyName.AsString, StringComparison.InvariantCultureIgnoreCase))
                {
                    actualTemplate = template;
                    break;
                }
            }

            // An unknown study name gives an error.
            if (actualTemplate is null)
            {
                this.FireValueCalculated(this, ExpValue.CreateError("Invalid Parameter"));
                return;
            }

            Dictionary<string, object> properties = new Dictionary<string, object>();
         
            // NonEnterable int fields are not counted, so this is the number of arguments expected
            // when no field names are passed.
            int studyTemplateFieldsCountWithoutNotEnterable = actualTemplate.Fields.Count;
            foreach (StudyTemplateField studyTemplateField in actualTemplate.Fields)
            {
                if (studyTemplateField.Value is IntProperty && ((IntProperty)studyTemplateField.Value).NonEnterable)
                {
                    studyTemplateFieldsCountWithoutNotEnterable--;
                }
            }

            // Any other argument count means field names follow each series argument. For example,
            // a template with a series property holding one field plus an int period expects 2
            // arguments: [series, 14] takes the field name from the series, while [series,
            // "Close", 14] uses "Close" and then 14.
            bool fieldsGivenExplicitly = studyTemplateFieldsCountWithoutNotEnterable != studyArgs.Length;

            int argIndex = 0;
            // Arguments are consumed in template field order. Arguments left over after the last
            // field are ignored, and one taken by a field of any other property type is dropped.
            foreach (StudyTemplateField actualField in actualTemplate.Fields)
            {
                if (argIndex < studyArgs.Length)
                {
                    IExpValue val = studyArgs[argIndex++];
                    if (actualField.Value is DataSourceAndFieldsProperty)
                    {
                        DataSourceAndFieldsProperty sourceField = actualField.Value as DataSourceAndFieldsProperty;
                        if (val is ExpValueChartDataSource)
                        {
                            
                            // The series' inner value is stored under the property's name.
                            properties.Add(actualField.Value.Name, (val as ExpValueChartDataSource).GetInnerExpValue());

                            if (fieldsGivenExplicitly)
                            {
                                // Each field property takes the next argument. An empty argument
                                // falls back to the property default, and running out of arguments
                                // is an error.
                                foreach (FieldProperty fieldProperty in sourceField.Fields)
                                {
                                    if (argIndex < studyArgs.Length)
                                    {
                                        val = studyArgs[argIndex++];
                                        if (val.IsEmpty())
                                        {
                                            properties.Add(fieldProperty.Name, fieldProperty.DefaultValue);
                                        }
                                        else
                                        {
                                            properties.Add(fieldProperty.Name, val.AsString);
                                        }
                                    }
                                    else
                                    {
                                        this.FireValueCalculated(this, ExpValue.CreateError("Invalid Parameter"));
                                        DecrementStudyParameters(properties);
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                // Each field property gets the series' preferred field name, using
                                // the forex-aware name when the field has one; without a preferred
                                // field nothing is added.
                                foreach (FieldProperty fieldProperty in sourceField.Fields)
                                {
                                    if ((val as ExpValueChartDataSource).PreferredField != null)
                                    {
                                        TimeSeriesFieldWithForex timeSeriesFieldWithForex =
                                            (val as ExpValueChartDataSource).PreferredField as TimeSeriesFieldWithForex;
                                        if (timeSeriesFieldWithForex != null)
                                        {
                                            properties.Add(fieldProperty.Name, timeSeriesFieldWithForex.NameWithForex);
                                        }
                                        else
                                        {
                                            properties.Add(fieldProperty.Name, (val as ExpValueChartDataSource).PreferredField.Name);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A non-series argument for a series property gives an empty value,
                            // not an error.
                            this.FireValueCalculated(this, ExpValue.EmptyValue);
                            DecrementStudyParameters(properties);
                            return;
                        }
                    }
                    else if (actualField.Value is DoubleProperty)
                    {
                        DoubleProperty doubleProperty = actualField.Value as DoubleProperty;
                        if (val.IsDouble)
                        {
                            double dVal = val.AsDouble;
                            // Bounds are inclusive: with 1 to 100, 100 passes and 100.5 fails.
                            if (dVal < doubleProperty.MinimumValue || dVal > doubleProperty.MaximumValue)
                            {
                                this.FireValueCalculated(this, ExpValue.CreateError("Invalid Parameter"));
                                DecrementStudyParameters(properties);
                                return;
                            }
                            properties.Add(doubleProperty.Name, val.AsDouble);
                        }
                        else if (val.IsEmpty())
                        {
                            // An empty argument takes the property default.
                            properties.Add(doubleProperty.Name, doubleProperty.DefaultValue.Value);
                        }
                        else
                        {
                            this.FireValueCalculated(this, ExpValue.CreateError("Invalid Parameter"));
                            DecrementStudyParameters(properties);
                            return;
                        }
                    }
                    else if (actualField.Value is IntProperty)
                    {
                        IntProperty intProperty = actualField.Value as IntProperty;
                        if (val.IsLong)
                        {
                            // Convert.ToInt32 throws OverflowException for a long outside the int
                            // range.
                            properties.Add(intProperty.Name, Convert.ToInt32(val.AsLong));
                        }
                        else if (val.IsEmpty())
                        {
                            properties.Add(intProperty.Name, intProperty.DefaultValue.Value);
                        }
                        else
                        {
                            this.FireValueCalculated(this, ExpValue.CreateError("Invalid Parameter"));
                            DecrementStudyParameters(properties);
                            return;
                        }
                    }
                    else if (actualField.Value is EnumProperty)
                    {
                        EnumProperty enumProperty = actualField.Value as EnumProperty;
                        if (val.IsString)
                        {
                            // The string becomes an EnumValue paired with the default value's
                            // Name.
                            object newValue = new EnumValue((actualField.Value as EnumProperty).DefaultValue.Name, val.AsString);
                            properties.Add(enumProperty.Name, newValue);
                        }
                        else if (val.IsEmpty())
                        {
                            properties.Add(enumProperty.Name, enumProperty.DefaultValue);
                        }
                        else
                        {
                            this.FireValueCalculated(this, ExpValue.CreateError("Invalid Parameter"));
                            DecrementStudyParameters(properties);
                            return;
                        }
                    }
                }
                else
                {
                    // Once the arguments run out, only NonEnterable int fields may stay unset; any
                    // other field is an error.
                    if (actualField.Value is IntProperty && ((IntProperty)actualField.Value).NonEnterable)
                    {
                        continue;
                    }
                    this.FireValueCalculated(this, ExpValue.CreateError("Invalid Parameter"));
                    DecrementStudyParameters(properties);
                    return;
                }
            }
            var prop = new SimpleTimeSeriesProperties(aggregation);
            // The template is copied into the StudyTemplate5 form that the general data source
            // constructor takes.
            templateVersion5.SetTo(actualTemplate);
            // The study with long name "Historic Volatility" is built by its own factory; every
            // other study is built through StudyChartDataSource.
            StudyChartDataSource cds = actualTemplate.LongName == "Historic Volatility" ?
                HistoricVolatility.CreateDataSource(properties, CommonExpressionEngineValueLinkFactory.CurrentKit, prop) :
                new StudyChartDataSource(templateVersion5, properties, CommonExpressionEngineValueLinkFactory.CurrentKit, prop);
            TimeSeriesField preferredField = null;
            // The field argument is matched against the new source's field names without regard to
            // case.
            foreach (TimeSeriesField tmpField in cds.Fields)
            {
                if (string.Equals(field.AsString, tmpField.Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    preferredField = tmpField;
                    break;
                }
            }
            if (preferredField is null)
            {

                // A null preferred field is kept only when the field argument is empty and the
                // source has at most one field. For example, an empty field with two output fields
                // is an error.
                if (!string.IsNullOrEmpty(field.AsString) || (cds.Fields != null && cds.Fields.Length > 1))
                {
                    this.FireValueCalculated(this, ExpValue.CreateError("Unknown field"));
                    // Error exits release the new source and the collected properties just as the
                    // success path does.
                    cds.DecrementRefCount();
                    DecrementStudyParameters(properties);
                    return;
                }
            }
            var result = new ExpValueChartDataSource(cds, preferredField);
            this.myCDSvalue = result;
            // The result is stored and fired before the creation reference on cds and the property
            // references are released.
            this.FireValueCalculated(this, this.myCDSvalue);
            cds.DecrementRefCount();
            DecrementStudyParameters(properties);
        }

        /// <summary>
        /// Releases one reference on each ChartDataSource among the property values; it is called
        /// on every exit after properties start being collected.
        /// </summary>
        private static void DecrementStudyParameters(Dictionary<string, object> properties)
        {
            foreach (var v in properties.Values.OfType<ChartDataSource>())
            {
                v?.DecrementRefCount();
            }
        }

        /// <summary>
        /// Disposes the last result, if there is one; calling it again does nothing.
        /// </summary>
        public void Dispose()
        {
            if (this.myCDSvalue != null)
            {
                this.myCDSvalue.Dispose();
                this.myCDSvalue = null;
            }
        }
    }
}
