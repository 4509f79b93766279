/*
 * Represents a time frame from the flex dictionary and converts it to a chart Aggregation by its
 * name. A static map shared by the whole process renames time frame ids:
 * InitializeFlexTimeFrameMapping fills it from a configuration string and
 * GetMappedTimeFrameIfExist reads it, so lookups return mapped values only after initialization.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.charts;
using RenviRio;


namespace com.dallezo.jmafkit.marketcenter.flexdatadictionary {

    public class FlexTimeFrame {
        private static readonly Logger logger = LoggerFactory.GetLogger(typeof(FlexTimeFrame));
        private static readonly Dictionary<string, string> ourFlexTimeFrameMapping = new Dictionary<string, string>();

        internal int myId = -1;
        internal bool myIsChartable = false;
        internal string myName = "";
        internal char myValue = ' ';
        internal int[] myRange;

        public FlexTimeFrame(int id, bool isChartable, string name, char value, int[] range) {
            myId = id;
            myIsChartable = isChartable;
            myName = name;
            myValue = value;
            myRange = range;
        }

        public virtual int Id {
            get { return myId; }
        }

        public virtual bool Chartable {
            get { return myIsChartable; }
        }

        public virtual string Name {
            get { return myName; }
        }

        public virtual char Value {
            get { return myValue; }
        }

        public virtual int[] Range {
            get { return myRange; }
        }

        public virtual Aggregation ToNativeAggregation() {
            return Aggregation.FromLongName(myName);
        }

        public override string ToString() {
            // A two-element range prints as "[a, b]"; any other length prints only the first
            // element, so a range of {5} gives "[5]".
            return "{ id: " + myId + ", isChartable: " + myIsChartable + ", name: " + myName + ", value: " + myValue + ", range: [" + (myRange.Length == 2 ? myRange[0] + ", " + myRange[1] : "" + myRange[0]) + "] }";
        }

        /// <summary>
        /// Expects "name,timeFrame" pairs separated by semicolons: " a , b ;c,d;e" maps "a" to "b"
        /// and "c" to "d", and logs and skips "e" because it has one part. Entries add to the
        /// existing map, which is never cleared, and a repeated name replaces the earlier value
        /// after a log line.
        /// </summary>
        public static void InitializeFlexTimeFrameMapping(string configuration) {
            string[] mappings = configuration.Trim().Split(new [] { ';' }, StringSplitOptions.RemoveEmptyEntries);

            foreach (string mappingStr in mappings) {
                string[] map = mappingStr.Trim().Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
                if (map.Length != 2) {
                    logger.info("FlexTimeFrame.initializeFlexTimeFrameMapping() -> Length of the map is not 2!!!");
                    continue;
                }

                string name = map[0].Trim();
                string timeFrame = map[1].Trim();
                if (ourFlexTimeFrameMapping.ContainsKey(name)) {
                    logger.info("FlexTimeFrame.initializeFlexTimeFrameMapping() -> Map for time frame set with name: " + name + ", was previously defined, and it will be overwritten.");    
                }

                ourFlexTimeFrameMapping[name] = timeFrame;
            }
        }

        public static string GetMappedTimeFrameIfExist(string timeFrameId) {
            // Keys were trimmed when stored but the lookup id is used as given and compared
            // case-sensitively; an unmapped id comes back unchanged.
            if (ourFlexTimeFrameMapping.ContainsKey(timeFrameId)) {
                return ourFlexTimeFrameMapping[timeFrameId];
            }

            return timeFrameId;
        }
    }

}
