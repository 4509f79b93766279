/*
 * Lazily builds and caches one shared collection of study templates. On first access it reads
 * Studies.xml beside the assembly if that file exists, or else an embedded stream. It deserializes
 * the XML, upper-cases each plot name and appends the historic volatility template; later calls
 * return the cached collection.
 */
using DalleZo.Avalanche;
using System;
using System.IO;
using System.Xml.Serialization;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies
{
    /// <summary>
    /// This class holds all of our standard study templates.  If we ever need to get them
    /// they're stored in here.
    /// </summary>
    public class StandardStudyTemplates
    {
        /// <summary>
        /// Null until the first read of StudyTemplates, then holds the built collection.
        /// </summary>
        private static StudyTemplateCollection ourTemplates;

        static public StudyTemplateCollection StudyTemplates
        {
            get
            {
                if (ourTemplates == null)
                {
                    var location = typeof(StandardStudyTemplates).Assembly.Location;
                    var folder = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(location), "Studies.xml");
                    Stream stream = null;
                    // A Studies.xml file next to the assembly is preferred over the embedded
                    // definitions.
                    if (new FileInfo(folder).Exists)
                    {
                        stream = File.OpenRead(folder);
                    }
                    else
                    {
                        stream = AvalancheXMLs.StudiesDefinitions;
                    }

                    XmlSerializer xmlSerializer = new XmlSerializer(typeof(StudyTemplateCollection));
                    var data = (StudyTemplateCollection)xmlSerializer.Deserialize(stream);

                    foreach (StudyTemplate5 template in data)
                    {
                        foreach (PlotDefinition plotDef in ((StudyTemplate)template).Plots)
                        {
                            // Plot names are upper-cased in place, so "sma" becomes "SMA".
                            plotDef.Name = plotDef.Name.ToUpper();
                        }
                    }

                    stream.Dispose();
                    // This template is added after the loop, so its plot names are not
                    // upper-cased.
                    data.Add(HistoricVolatility.GetStudyTemplate());

                    // Assigned only once the collection is complete.
                    ourTemplates = data;
                }

                return ourTemplates;
            }
        }
     
    }
}
