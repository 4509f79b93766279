using System.Xml.Linq;

namespace UI.Common.Data
{
    /// <summary>One field of a data-source parameter, with the field chosen by default.</summary>
    public class StudyParameterField
    {
        public string Name { get; set; }

        public string DefaultValue { get; set; }

        /// <summary>Reads &lt;... name="..."&gt;&lt;Default&gt;...&lt;/Default&gt;&lt;/...&gt;; the default may be absent.</summary>
        public static StudyParameterField Deserialize(XElement node)
        {
            return new StudyParameterField
            {
                Name = node.Attribute("name")?.Value,
                DefaultValue = node.Element("Default")?.Value
            };
        }
    }
}
