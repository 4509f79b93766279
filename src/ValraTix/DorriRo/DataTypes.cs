// The data types of the DataDirectService contract (XmlSerializer form), with the members that the ZE kit
// reads and fills (ZEParser, the alias downloaders, ZEAutomaticAliasCreation, RalraVel). Types that are
// only passed through the client carry no members yet.
namespace ValraTix.DorriRo {

    public partial class labelValue {
        public string label;
        public string value;
    }

    public partial class labelValues { }

    public partial class labelValueBean {
        public string label;
        public string value;
    }

    public partial class mainData {
        public profileAttribute[] attributes;
        public userProfile[] companyProfilesList;
        public userProfileMV[] companyProfilesListMV;
        public dataSourceHeaderData[] dataSourceList;
        public dsResultSet[] dataSourceResultSet;
        public string groupName;
        public string profileName;
        public profileOptions profileOptions;
        public string[] userProfilesList;
        public profile[] userProfilesListMV;
    }

    public partial class profileAttribute {
        public string attrDataType;
        public string attrDisplayName;
        public string attrName;
        public string attrValue;
        public string profileGroup;
        public string profileName;
        public int userId;
        public string visible;
    }

    public partial class userProfile {
        public string firstName;
        public string lastModifiedBy;
        public string lastName;
        public string[] profileGroupList;
        public string[] profileList;
        public profileInfo[] profiles;
        public string userEmail;
        public int userId;
        public string userName;
    }

    public partial class userProfileMV {
        public string firstName;
        public string lastName;
        public profile[] profileList;
        public string userName;
    }

    public partial class profile {
        public string imgUrl;
        public string name;
        public string url;
    }

    public partial class profileInfo {
        public string accessType;
        public string accessTypeID;
        public string analyticTypeID;
        public string configGroup;
        public string configName;
        public string dateInserted;
        public string dateOption;
        public string dateOptionMenu;
        public string description;
        public string duplicateHourDescription;
        public string endDate;
        public string excludedHoliday;
        public string excludedWeekend;
        public string fullname;
        public string groupName;
        public string interval;
        public string observeDst;
        public string profileName;
        public string profileType;
        public string profileTypeID;
        public string scenario;
        public string selectedTemplate;
        public string startDate;
        public string[] templates;
        public string timeFormat;
        public string timeZone;
        public string version;
        public string lastModifiedBy;
    }

    public partial class profileInfoBean { }

    public partial class profileOptions {
        public string endDate;
        public string interval;
        public int maxResults;
        public string observeDst;
        public int precision;
        public string sortOrder;
        public string startDate;
        public bool suppressNulls;
    }

    public partial class dataSourceHeaderData {
        public string aggregation;
        public attribute[] attribute;
        public string caption;
        public string commodity;
        public string contract;
        public string cumulativeAggregation;
        public string dataReport;
        public string dataSource;
        public string denominator;
        public string extrapolation;
        public string filter;
        public string formula;
        public string forwardAnalysis;
        public string idNumber;
        public string interpolation;
        public string interval;
        public string numerator;
        public string observation;
        public string optionType;
        public string rowAggregation;
        public string series;
        public int seriesId;
        public decimal shift;
        public string strikePrice;
    }

    public partial class dsResultSet {
        public string date;
        public string formattedDateString;
        public string hour;
        public string minute;
        public string[] result;
    }

    public partial class attribute {
        public string caption;
        public int category;
        public string dataType;
        public string dbColumnName;
        public int displayOrder;
        public string label;
        public string[] labels;
        public order sortOrder;
        public string value;
        public string[] values;
    }

    public enum order {
        ASCENDING,
        DESCENDING
    }

    public partial class reportInformation {
        public string commodity;
        public string observationCategory;
        public string timeGranularity;
        public string minDate;
        public string maxDate;
    }

    public partial class reportAttribute {
        public string columnName;
        public string[] values;
    }

    public partial class observation {
        public labelValueBean observation1;
        public labelValueBean observationAttr;
        public string observationDispName;
        public string dataType;
        public string numerator;
        public string denominator;
    }

    public partial class dataSource {
        public string dataSource1;
        public string dataReport;
        public string observation;
        public reportAttribute[] attributes;
    }

    public partial class timeSeriesDataSource {
        public string dataSource1;
        public string dataReport;
        public string observation;
        public aggregationType observationAggregation;
        public bool observationAggregationSpecified;
        public reportAttribute[] attributes;
        public contractRange contractConversion;
    }

    public partial class advancedQueryDataSource {
        public string dataSource1;
        public string dataReport;
        public reportAttribute[] attributes;
        public string observation;
        public aggregationType observationAggregation;
        public bool observationAggregationSpecified;
    }

    public partial class advancedQueryObservation {
        public string observation;
        public aggregationType observationAggregation;
        public bool observationAggregationSpecified;
    }

    public enum aggregationType {
        Average,
        Count,
        Maximum
    }

    /// <summary>The intervals that ZEUtil.IntervalFromString maps the server's names onto.</summary>
    public enum interval {
        Minute,
        Five_Minutes,
        Ten_Minutes,
        Fifteen_Minutes,
        Thirty_Minutes,
        Hourly,
        Daily,
        Weekly,
        Monthly,
        Quarterly,
        Annual
    }

    // The requests the downloaders send as a dataRequest: the serializer must know them to write their xsi:type, and
    // (Mono's serializer) find them in the base type's namespace.
    [System.Xml.Serialization.XmlType(Namespace = "datarequest.datadirect.ze.com")]
    [System.Xml.Serialization.XmlInclude(typeof(advancedQueryRequest))]
    [System.Xml.Serialization.XmlInclude(typeof(timeSeriesRequest))]
    public partial class dataRequest : System.ComponentModel.INotifyPropertyChanged {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        // Ordered, as the derived requests' members are: the serializer takes a hierarchy only when all of it is.
        [System.Xml.Serialization.XmlElement(Order = 0)]
        public options options;
        [System.Xml.Serialization.XmlElement(Order = 1)]
        public weekStartDay weekStart;
        [System.Xml.Serialization.XmlIgnore]
        public bool weekStartSpecified;
    }

    public partial class options {
        public timelineOptions timelineOptions;
        public dataOptions dataOptions;
    }

    public partial class timelineOptions {
        public string startDate;
        public string endDate;
        public interval interval;
        public bool intervalSpecified;
    }

    public partial class dataOptions {
        public order1 sortOrder;
        public bool sortOrderSpecified;
        public bool suppressNulls;
        public bool suppressNullsSpecified;
        public int precision;
        public bool precisionSpecified;
        public int maxResults;
        public bool maxResultsSpecified;
    }

    public enum order1 {
        DESCENDING
    }

    public enum weekStartDay {
        Friday
    }

    public partial class contractRange { }

    public partial class contractNear : contractRange {
        public nearPeriod nearPeriod;
        public bool nearPeriodSpecified;
        public int nearPeriodOffset;
    }

    public enum nearPeriod {
        Month
    }

    public partial class curveBean {
        public string name;
        public string groupName;
        public labelValue[] properties;
    }

    public partial class curveSearchBean {
        public labelValue[] properties;
    }

    public partial class seriesOutputSetting : System.ComponentModel.INotifyPropertyChanged {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName) {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }

    public partial class series { }

    public partial class changeFromPrevious : subAnalytic { }
    public partial class slidingCorrelation : subAnalytic { }
    public partial class correlation : subAnalytic { }
    public partial class fibonacciFan : subAnalytic { }
    public partial class effectiveHeatRate : subAnalytic { }
    public partial class sparkSpread : subAnalytic { }
    public partial class basisDifferential : subAnalytic { }
    public partial class stochasticOscillator : subAnalytic { }
    public partial class macd : subAnalytic { }
    public partial class rsi : subAnalytic { }
    public partial class volatility : subAnalytic { }
    public partial class annualizedVolatility : subAnalytic { }
    public partial class movingAvg : subAnalytic { }
    public partial class trend : subAnalytic { }

    public partial class profileData { }
    public partial class curveDataBean { }
    public partial class curveStatusObject { }
    public partial class insertUpdateCurveDataResult { }
    public partial class resultsetWriteRequest { }
    public partial class resultsetWriteResult { }
    public partial class resultsetWritePermissionResult { }
    public partial class dataSourceFavouriteBean { }
    public partial class curveProperties { }
    public partial class writeRequest { }
    public partial class writeResult { }
    public partial class weekEnd { }
    public partial class filterInterval { }
    public partial class filterItem { }
    public partial class curveFilterName { }
    public partial class curveDataSearchBean { }
    public partial class dvTable { }
    public partial class dvCorrectnessError { }
    public partial class dvCorrectnessCondition { }
    public partial class authInfo { }
    public partial class accessToken { }
    public partial class quoteWeightingMatrix { }
}
