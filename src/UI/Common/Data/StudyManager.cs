using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DalleZo.Avalanche.TimeSeriesSuite.Studies;

namespace UI.Common.Data
{
    /// <summary>
    /// Process-wide list of the studies the editors offer, built on first use from the standard
    /// study templates: each template's inputs become the study's parameters and its plots the
    /// study's outputs.
    /// </summary>
    public class StudyManager
    {
        private static readonly Lazy<StudyManager> ourInstance = new Lazy<StudyManager>(() => new StudyManager());

        public static StudyManager Instance => ourInstance.Value;

        /// <summary>Choices of each enum parameter, by parameter name.</summary>
        private readonly Dictionary<string, List<string>> myEnums = new Dictionary<string, List<string>>(StringComparer.InvariantCultureIgnoreCase);

        /// <summary>Studies by lower-case name.</summary>
        public Dictionary<string, StudyDefinition> Studies { get; } = new Dictionary<string, StudyDefinition>();

        private StudyManager()
        {
            foreach (StudyTemplate template in StandardStudyTemplates.StudyTemplates)
            {
                var study = new StudyDefinition { Name = template.ShortName, LongName = template.LongName };
                foreach (StudyTemplateField field in template.Fields)
                {
                    var parameter = CreateParameter(field.Value);
                    if (parameter != null)
                        study.Parameters.Add(parameter);
                }
                foreach (PlotDefinition plot in template.Plots)
                    study.Plots.Add(new Plot { Name = plot.Name });
                Studies[study.Name.ToLower()] = study;
            }
        }

        private StudyParameter CreateParameter(StudyTemplateProperty property)
        {
            switch (property)
            {
                case IntProperty p:
                    return new IntParameter { Name = p.Name, Default = p.DefaultValue?.Value ?? 0, Min = p.MinimumValue, Max = p.MaximumValue };
                case DoubleProperty p:
                    return new DoubleParameter { Name = p.Name, Default = p.DefaultValue?.Value ?? 0, Min = p.MinimumValue, Max = p.MaximumValue };
                case EnumProperty p:
                    myEnums[p.Name] = GetEnumNames(p.DefaultValue?.Name);
                    return new EnumParameter { Name = p.Name, DefaultValue = p.DefaultValue?.ToString() };
                case DataSourceAndFieldsProperty p:
                    var parameter = new DataSourceAndFieldParameter { Name = p.Name };
                    foreach (FieldProperty f in p.Fields)
                        parameter.Fields.Add(new StudyParameterField { Name = f.Name, DefaultValue = f.DefaultValue });
                    return parameter;
            }
            return null;
        }

        /// <summary>The members of the enum type the template names; none when no such enum is loaded.</summary>
        private static List<string> GetEnumNames(string enumName)
        {
            try
            {
                return Enum.GetNames(RuntimeEnumSupport.FindEnumType(enumName)).ToList();
            }
            catch (ArgumentException)
            {
                return new List<string>();
            }
        }

        public IEnumerable<string> GetEnums(string parameterName)
        {
            return parameterName != null && myEnums.TryGetValue(parameterName, out var names) ? names : Enumerable.Empty<string>();
        }

        /// <summary>
        /// The study's formula: its name with the parameter values in order, for example
        /// "MA(IBM, Close, 9)". Numbers are written with the invariant culture.
        /// </summary>
        public string GenerateStudyCode(StudyDefinition study, List<object> parameterValues)
        {
            var values = parameterValues.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture));
            return string.Format("{0}({1})", study.Name, string.Join(", ", values));
        }
    }
}
