/*
 * Wraps a study's StudyChartDataSource in a MarshalByRefObject that charts can hold. Names,
 * fields, properties, format, time zone and the study code AppDomain are read from the data source
 * on each access rather than stored here. A Study either builds a new data source from a copy of a
 * template or adopts one it is given. It then wraps that source in a ChartDataSourceProxy
 * identity, and Dispose releases one reference on each. The nested PropertyDefaultValueChanged
 * types record a named property's old and new defaults. The serializable shims after Study each
 * carry their inputs and an ObjectHandle2 result slot and do their work in Execute, turning config
 * enum values into real enums through RuntimeEnumSupport.
 */
using System;
using System.Collections;
using DalleZo.Avalanche.Charts;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage;
using DalleZo.Avalanche.Utility;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;
using DalleZo.Avalanche.TimeSeriesSuite.StudyLanguageCompilerSuite;
using DalleZo.Utility.Marshaling;
using CommonUtility;

namespace DalleZo.Avalanche.TimeSeriesSuite.Studies
{
    /// <summary>
    /// The base for a study.  Studies are time series - derived objects that signal when
    /// a bar changes or the object is reset.
    /// </summary>
    public class Study : MarshalByRefObject, LayerObject, IDisposable
    {
        /// <summary>
        /// Immutable base record of a default-value change: the Guid it was built with and the name
        /// of the changed property, plot, band or line; subclasses add the old and new values.
        /// </summary>
        public class PropertyDefaultValueChanged
        {
            public readonly Guid Guid;
            public readonly string PropertyName;
            public PropertyDefaultValueChanged(Guid guid, string propertyName)
            {
                Guid = guid;
                PropertyName = propertyName;
            }
        }
        /// <summary>
        /// Groups several changes under one name. Add accepts any PropertyDefaultValueChanged, so a
        /// composite may also contain other composites.
        /// </summary>
        public class CompositePropertyDefaultValueChanged : PropertyDefaultValueChanged
        {
            private ArrayList myContainedPropertyDefaultValueChanges;
            public CompositePropertyDefaultValueChanged(Guid guid, string plotName) :
                base(guid, plotName)
            {
                myContainedPropertyDefaultValueChanges = new ArrayList();
            }
            public void Add(PropertyDefaultValueChanged pdvc)
            {
                myContainedPropertyDefaultValueChanges.Add(pdvc);
            }
            public PropertyDefaultValueChanged[] GetAll()
            {
                // ToArray with an element type builds a typed array, so the cast succeeds; with no
                // changes added it returns an empty array, not null.
                return (PropertyDefaultValueChanged[])
                    myContainedPropertyDefaultValueChanges.ToArray
                    (typeof(PropertyDefaultValueChanged));
            }
            public int Count
            {
                get
                {
                    return myContainedPropertyDefaultValueChanges.Count;
                }
            }
        }
        public class LevelLineValueDefaultValueChanged : PropertyDefaultValueChanged
        {
            public readonly double OldValue;
            public readonly double NewValue;
            public LevelLineValueDefaultValueChanged(Guid guid, string lineName, double oldValue, double newValue) :
                base(guid, lineName)
            {
                OldValue = oldValue;
                NewValue = newValue;
            }
        }
        /// <summary>
        /// Records colour, width and dash style of a level line together, so one record carries all
        /// three old/new pairs even when only one of them changed.
        /// </summary>
        public class LevelLineLooksDefaultValueChanged : PropertyDefaultValueChanged
        {
            public readonly System.Drawing.Color OldColor;
            public readonly System.Drawing.Color NewColor;
            public readonly float OldWidth;
            public readonly float NewWidth;
            public readonly System.Drawing.Drawing2D.DashStyle OldStyle;
            public readonly System.Drawing.Drawing2D.DashStyle NewStyle;
            public LevelLineLooksDefaultValueChanged
                (Guid guid,
                 string lineName,
                 System.Drawing.Color oldColor,
                 System.Drawing.Color newColor,
                 float oldWidth,
                 float newWidth,
                 System.Drawing.Drawing2D.DashStyle oldStyle,
                 System.Drawing.Drawing2D.DashStyle newStyle) :
                base(guid, lineName)
            {
                OldColor = oldColor;
                NewColor = newColor;
                OldWidth = oldWidth;
                NewWidth = newWidth;
                OldStyle = oldStyle;
                NewStyle = newStyle;
            }
        }
        public class LinePlotDashStyleDefaultValueChanged : PropertyDefaultValueChanged
        {
            public readonly System.Drawing.Drawing2D.DashStyle OldValue;
            public readonly System.Drawing.Drawing2D.DashStyle NewValue;
            public LinePlotDashStyleDefaultValueChanged(Guid guid, string plotName, System.Drawing.Drawing2D.DashStyle oldValue, System.Drawing.Drawing2D.DashStyle newValue) :
                base(guid, plotName)
            {
                OldValue = oldValue;
                NewValue = newValue;
            }
        }
        public class LinePlotLineWidthDefaultValueChanged : PropertyDefaultValueChanged
        {
            public readonly float OldValue;
            public readonly float NewValue;
            public LinePlotLineWidthDefaultValueChanged(Guid guid, string plotName, float oldValue, float newValue) :
                base(guid, plotName)
            {
                OldValue = oldValue;
                NewValue = newValue;
            }
        }
        public class PlotColorDefaultValueChanged : PropertyDefaultValueChanged
        {
            public readonly System.Drawing.Color OldValue;
            public readonly System.Drawing.Color NewValue;
            public PlotColorDefaultValueChanged(Guid guid, string plotName, System.Drawing.Color oldValue, System.Drawing.Color newValue) :
                base(guid, plotName)
            {
                OldValue = oldValue;
                NewValue = newValue;
            }
        }
        public class BandColorDefaultValueChanged : PropertyDefaultValueChanged
        {
            public readonly System.Drawing.Color OldValue;
            public readonly System.Drawing.Color NewValue;
            public BandColorDefaultValueChanged(Guid guid, string bandName, System.Drawing.Color oldValue, System.Drawing.Color newValue) :
                base(guid, bandName)
            {
                OldValue = oldValue;
                NewValue = newValue;
            }
        }
        public class EnumPropertyDefaultValueChanged : PropertyDefaultValueChanged
        {
            public readonly EnumValue OldValue;
            public readonly EnumValue NewValue;
            public EnumPropertyDefaultValueChanged(Guid guid, string propertyName, EnumValue oldValue, EnumValue newValue) :
                base(guid, propertyName)
            {
                OldValue = oldValue;
                NewValue = newValue;
            }
        }
        public class IntPropertyDefaultValueChanged : PropertyDefaultValueChanged
        {
            public readonly IntValue OldValue;
            public readonly IntValue NewValue;
            public IntPropertyDefaultValueChanged(Guid guid, string propertyName, IntValue oldValue, IntValue newValue) :
                base(guid, propertyName)
            {
                OldValue = oldValue;
                NewValue = newValue;
            }
        }
        public class DoublePropertyDefaultValueChanged : PropertyDefaultValueChanged
        {
            public readonly DoubleValue OldValue;
            public readonly DoubleValue NewValue;
            public DoublePropertyDefaultValueChanged(Guid guid, string propertyName, DoubleValue oldValue, DoubleValue newValue) :
                base(guid, propertyName)
            {
                OldValue = oldValue;
                NewValue = newValue;
            }
        }
        /// <summary>
        /// Besides the field property's name it carries the name of a data source property; note
        /// the constructor takes dataSourcePropertyName before propertyName.
        /// </summary>
        public class FieldPropertyDefaultValueChanged : PropertyDefaultValueChanged
        {
            public readonly string DataSourcePropertyName;
            public readonly string OldValue;
            public readonly string NewValue;
            public FieldPropertyDefaultValueChanged(Guid guid, string dataSourcePropertyName, string propertyName, string oldValue, string newValue) :
                base(guid, propertyName)
            {
                DataSourcePropertyName = dataSourcePropertyName;
                OldValue = oldValue;
                NewValue = newValue;
            }
        }
        public class DataSourcePropertyDefaultValueChanged : PropertyDefaultValueChanged
        {
            public readonly string OldValue;
            public readonly string NewValue;
            public DataSourcePropertyDefaultValueChanged(Guid guid, string propertyName, string oldValue, string newValue) :
                base(guid, propertyName)
            {
                OldValue = oldValue;
                NewValue = newValue;
            }
        }

        public interface ChartDataSourceContainer
        {
            ChartDataSource GetSource();
        }

        /// <summary>
        /// Cleared by the three time-series and timeline handlers below to mark cached field values
        /// as stale.
        /// </summary>
        bool myFieldValuesAreValid;
        TimeSeriesField[] myTimeSeriesFields;
        /// <summary>
        /// Filled in the constructors with the time series, format definition and time zone offset
        /// read through the data source; volatile, so each read sees the latest reference across
        /// threads.
        /// </summary>
        private volatile CompositeStatus myStatus = new CompositeStatus();
        private RenderingContext myRenderingContext;
        private bool myIsUserEntered;
        private double[] myHorizontalLineValues;
        /// <summary>
        /// Each Study holds one counted reference on this source and one on myImbuedIdentity;
        /// Dispose releases both.
        /// </summary>
        private StudyChartDataSource myChartDataSource;
        private ChartDataSourceProxy myImbuedIdentity;
        private TimeSeriesProperties myTimeSeriesProperties;
        /// <summary>
        /// Excluded from serialization.
        /// </summary>
        [NonSerialized] private Kit myKit;

        /// <summary>
        /// Param.NotNull checks everything except kit, so a Study built here may hold a null Kit,
        /// unlike one built by the other constructor.
        /// </summary>
        public Study(RenderingContext renderingContext, StudyTemplate5 template, IDictionary parameters, Kit kit, TimeSeriesProperties timeSeriesProperties)
        {
            Param.NotNull(renderingContext, template, parameters, timeSeriesProperties);
            myRenderingContext = renderingContext;
            //copy it just in case it got changed from elsewhere...
            StudyTemplate5 copy = new StudyTemplate5();
            // The template is copied through SetTo so later edits to the caller's template do not
            // reach the data source built from it.
            copy.SetTo(template);
            myKit = kit;
            myTimeSeriesProperties = timeSeriesProperties;
            myChartDataSource = new StudyChartDataSource(copy, parameters, kit, timeSeriesProperties);
            myImbuedIdentity = new ChartDataSourceProxy(myChartDataSource);
            // Must run after myChartDataSource is assigned, because myTimeSeries, myFormatDef and
            // myTimeZoneOffset are all read through it.
            myStatus.Add(myTimeSeries, myFormatDef, myTimeZoneOffset);
            // Dispose calls Unbind with the same arguments, so the two calls must stay paired.
            EventBinder.Bind(this, typeof(Study));
        }
        /// <summary>
        /// Adopts an existing data source without calling IncrementRefCount on it, yet Dispose
        /// still decrements it, so the caller hands one counted reference over to this Study.
        /// </summary>
        public Study(RenderingContext renderingContext, StudyChartDataSource studyDataSource, Kit kit, TimeSeriesProperties timeSeriesProperties)
        {
            Param.NotNull(renderingContext, studyDataSource, kit, timeSeriesProperties);
            myRenderingContext = renderingContext;
            myChartDataSource = studyDataSource;
            myKit = kit;
            myTimeSeriesProperties = timeSeriesProperties;
            myImbuedIdentity = new ChartDataSourceProxy(myChartDataSource);
            myStatus.Add(myTimeSeries, myFormatDef, myTimeZoneOffset);
            EventBinder.Bind(this, typeof(Study));
        }

        internal void ReInit()
        {
            myChartDataSource.ReInit();
        }
   

        public string GetShortName()
        {
            return myChartDataSource.GetName(KindOfName.ShortAsEntered);
        }
        public string GetLongName()
        {
            return myChartDataSource.GetName(KindOfName.LongAsEntered);
        }
        public bool HasFirstTime
        {
            get { return myChartDataSource.TimeSeriesHasFirstTime; }
        }
        /// <summary>
        /// The bar-range, timeline and timeline-identity handlers all do the same thing: they only
        /// mark cached field values stale and do no recomputation.
        /// </summary>
        void OnMyBarsInRangeChanged(TimeSeries timeSeries, DateTime from, DateTime to, TimeSeriesField changedField)
        {
            InvalidateCachedPricesAndFieldValueCells();
        }
        void OnMyTimelineChanged(Timeline timeline, DateTime from, DateTime to)
        {
            InvalidateCachedPricesAndFieldValueCells();
        }
        void OnMyTimelineIdentityChanged(Timeline timeline)
        {
            InvalidateCachedPricesAndFieldValueCells();
        }
        void InvalidateCachedPricesAndFieldValueCells()
        {
            myFieldValuesAreValid = false;
        }
        /// <summary>
        /// Unhooks the three handlers from the study's time series; each use of myTimeSeries
        /// fetches the series again from the data source.
        /// </summary>
        public void OnDisconnected()
        {
            myTimeSeries.TimelineIdentityChanged -= OnMyTimelineIdentityChanged;
            myTimeSeries.BarsInRangeChanged -= OnMyBarsInRangeChanged;
            myTimeSeries.TimelineChanged -= OnMyTimelineChanged;
        }

        ComponentHost NewHost()
        {
            return myRenderingContext.CreateNewComponentHost();
        }

        /// <summary>
        /// Unbinds events first, then releases this Study's references on the data source and on
        /// the identity proxy, then unloads the study code domain.
        /// </summary>
        public virtual void Dispose()
        {
            EventBinder.Unbind(this, typeof(Study));
            myChartDataSource.DecrementRefCount();
            myImbuedIdentity.DecrementRefCount();
            // The cast to Object makes this a reference comparison. Unloading the current domain
            // would abort the calling thread, so study code that runs in the host's own domain is
            // left loaded.
            if((Object)myStudyCodeDomain != AppDomain.CurrentDomain)
            {
                AppDomain.Unload(myStudyCodeDomain);
            }
        }

        /// <summary>
        /// Fields come from the inner time series, while the private myFields comes from the data
        /// source's GetTimeSeriesFields.
        /// </summary>
        public TimeSeriesField[] Fields
        {
            get
            {
                return myTimeSeries.Fields;
            }
        }
        public TimeSeriesField DefaultField
        {
            get
            {
                return myTimeSeries.DefaultField;
            }
        }

        public bool IsWithDefaultField()
        {
            return myChartDataSource.IsWithDefaultField();
        }
        protected void InputsChanged()
        {
            myChartDataSource.InputsChanged();
        }

        public string TemplateShortName
        {
            get
            {
                return myChartDataSource.StudyTemplate5.ShortName;
            }
        }


        /// <summary>
        /// Read through the data source on each access, so derived studies always see the current
        /// property dictionary.
        /// </summary>
        protected IDictionary myProperties
        {
            get
            {
                return myChartDataSource.GetProperties();
            }
        }
        TimeSeriesField[] myFields
        {
            get
            {
                return myChartDataSource.GetTimeSeriesFields();
            }
        }
        IDictionary myDataSources
        {
            get
            {
                return myChartDataSource.GetDataSources();
            }
        }

        public bool IsUserEntered
        {
            get
            {
                return myIsUserEntered;
            }
            set
            {
                myIsUserEntered = value;
            }
        }

        /// <summary>
        /// Each read calls DecrementRefCount once on the fetched series before returning it. Code
        /// here must therefore not release the returned series again.
        /// </summary>
        StudyTimeSeries myTimeSeries
        {
            get
            {
                StudyTimeSeries timeSeries = (StudyTimeSeries)myChartDataSource.GetInnerTimeSeries();
                timeSeries.DecrementRefCount();
                return timeSeries;
            }
        }

        LiveFormatDef myFormatDef
        {
            get
            {
                return myChartDataSource.FormatDef;
            }
        }

        ErgonomicName myErgonomicName
        {
            get
            {
                return myChartDataSource.ErgonomicName;
            }
        }

        TimeZoneOffset myTimeZoneOffset
        {
            get
            {
                return myChartDataSource.TimeZoneOffset;
            }
        }
        /// <summary>
        /// Compared with the current domain in Dispose to decide whether to unload it.
        /// </summary>
        AppDomain myStudyCodeDomain
        {
            get
            {
                return myChartDataSource.StudyCodeDomain;
            }
        }

        /// <summary>
        /// Increments before returning, so the caller owns one reference on the proxy and must
        /// release it with DecrementRefCount.
        /// </summary>
        public ChartDataSourceProxy GetImbuedIdentity()
        {
            myImbuedIdentity.IncrementRefCount();
            return myImbuedIdentity;
        }

        /// <summary>
        /// Same contract as GetImbuedIdentity: the caller receives a counted reference it must
        /// release.
        /// </summary>
        public StudyChartDataSource GetStudyChartDataSource()
        {
            myChartDataSource.IncrementRefCount();
            return myChartDataSource;
        }

        /// <summary>
        /// Replaces the proxy this Study holds. It releases the old proxy, takes a reference on the
        /// new one, then points the new one at this Study's data source, so the new identity now
        /// stands for this study.
        /// </summary>
        public void ImbueIdenity(ChartDataSourceProxy identity)
        {
            myImbuedIdentity.DecrementRefCount();
            myImbuedIdentity = identity;
            myImbuedIdentity.IncrementRefCount();
            myImbuedIdentity.SetTo(myChartDataSource);
        }
        protected internal TimeSeriesProperties TimeSeriesProperties
        {
            get
            {
                return myTimeSeriesProperties;
            }
        }
        /// <summary>
        /// Null when the Study was built through the template constructor with a null kit.
        /// </summary>
        protected internal Kit Kit
        {
            get
            {
                return myKit;
            }
        }
    }

    #region Supporting code for dealing with direct invocation of methods on a plot.

    /// <summary>
    /// Key for one edge, function to input, in the visited-edge table of
    /// MySetInputRequirementsShim. Equals compares both functions by reference and in order. The
    /// XOR hash is symmetric, so (A,B) and (B,A) hash alike but are not equal, and a pair whose two
    /// functions are the same object hashes to 0.
    /// </summary>
    internal class VectorFunctionPair
    {
        private readonly object myF1;
        private readonly object myF2;
        public VectorFunctionPair(VectorFunction f1, VectorFunction f2)
        {
            myF1 = f1;
            myF2 = f2;
        }
        public override int GetHashCode()
        {
            return myF1.GetHashCode() ^ myF2.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            VectorFunctionPair pair = obj as VectorFunctionPair;
            return pair != null && myF1 == pair.myF1 && myF2 == pair.myF2;
        }
    }

    [Serializable]
    internal class DataSourceAndField
    {
        public Charts.ChartDataSource DataSource;
        public string Field;
    }

    [Serializable]
    class MySourceLocation : SourceLocation
    {
    }
    /// <summary>
    /// Execute resolves the dynamic type and looks up the public method named after the plot;
    /// GetMethod returns null when there is no such method and throws AmbiguousMatchException for
    /// overloads.
    /// </summary>
    [Serializable]
    class MyGetPlotExpressionShim
    {
        private string myPlotName;
        private ObjectHandle2 myResultSlot;
        private DynamicTypeIdentifier myCode;
        public MyGetPlotExpressionShim(
            DynamicTypeIdentifier code,
            string plotName,
            ObjectHandle2 resultSlot)
        {
            myPlotName = plotName;
            myResultSlot = resultSlot;
            myCode = code;
        }
        public void Execute()
        {
            Type type = myCode.ExtractType();
            System.Reflection.MethodInfo mi = type.GetMethod(myPlotName);
            // The MethodInfo is wrapped in its own handle before going into the result slot, so
            // the slot holds a handle inside a handle. MyCreatePlotVectorShim and
            // MyGetDisplacement unwrap both levels.
            ObjectHandle2 hndMethodInfo = new ObjectHandle2(mi);
            myResultSlot.SetContainedValue(hndMethodInfo);
        }
    }
    /// <summary>
    /// Stores the member names of the enum whose simple name matches, in the order Enum.GetNames
    /// gives, which is sorted by underlying value.
    /// </summary>
    [Serializable]
    class MyDescribeEnumShim
    {
        private string myEnumName;
        private ObjectHandle2 myResultSlot;
        public MyDescribeEnumShim(string enumName, ObjectHandle2 resultSlot)
        {
            myEnumName = enumName;
            myResultSlot = resultSlot;
        }

        public void Execute()
        {
            try
            {
                Type type = RuntimeEnumSupport.FindEnumType(myEnumName);
                string[] names = Enum.GetNames(type);
                ObjectHandle2 hnd0 = new ObjectHandle2(names);
                myResultSlot.SetContainedValue(hnd0);
            }
            catch
            {
                #region Backwards compatibility
                // Any failure, including RuntimeEnumSupport finding no enum or more than one with
                // that name, yields an empty name array instead of an exception.
                myResultSlot.SetContainedValue
                    (new ObjectHandle2(new string[0]));
                #endregion
            }
        }
    }
    /// <summary>
    /// Walks a VectorFunction's inputs depth-first and calls SetInputRequirements on each one
    /// reached. visitedPairs maps each function→input edge to the ExternalHistory the function had
    /// when the edge was last followed. An edge is followed again only when that history has grown.
    /// For example, with A→B recorded at 10, reaching A again with ExternalHistory 20 re-walks B,
    /// while 10 or 5 skips it.
    /// </summary>
    [Serializable]
    class MySetInputRequirementsShim
    {
        private ObjectHandle2 myVectorFunction;
        private Hashtable myVisitedPairs;
        private Stack myCallStack;
        public MySetInputRequirementsShim(ObjectHandle2 vectorFunction, Hashtable visitedPairs, Stack callStack)
        {
            myVectorFunction = vectorFunction;
            myVisitedPairs = visitedPairs;
            myCallStack = callStack;
        }
        public void Execute()
        {
            // If the handle does not contain a VectorFunction, the as-cast gives null and the walk
            // fails at the first SetInputRequirements call.
            SetInputRequiements(myVectorFunction.GetContainedValue() as VectorFunction, myVisitedPairs, myCallStack);
        }
        private void SetInputRequiements(VectorFunction function, Hashtable visitedPairs, Stack callStack)
        {
            // Called before the cycle check, so a function reached again through a cycle still has
            // SetInputRequirements run once more, but its inputs are not walked a second time.
            function.SetInputRequirements();
            VectorFunction[] inputFunctions = function.InputFunctions;
            // The call stack holds the functions on the current path and stops the recursion on
            // cycles; Pop at the end keeps it matched with this Push.
            if (callStack.Contains(function))
            {
                return;
            }
            else
            {
                callStack.Push(function);
            }
            foreach (VectorFunction input in inputFunctions)
            {
                VectorFunctionPair pair = new VectorFunctionPair(function, input);
                if (visitedPairs.Contains(pair))
                {
                    int externalHistory = (int)visitedPairs[pair];
                    if (externalHistory < function.ExternalHistory)
                    {
                        visitedPairs[pair] = function.ExternalHistory;
                        SetInputRequiements(input, visitedPairs, callStack);
                    }
                }
                else
                {
                    visitedPairs[pair] = function.ExternalHistory;
                    SetInputRequiements(input, visitedPairs, callStack);
                }
            }
            callStack.Pop();
        }
    }
    /// <summary>
    /// Execute invokes the plot's static method with the registered objects as the first argument
    /// and the configured parameters after them. Any EnumValue parameter is first turned into a
    /// real enum value. For example, parameters {enumValue, 14} become {myRegisteredObjects,
    /// parsedEnum, 14}.
    /// </summary>
    [Serializable]
    class MyCreatePlotVectorShim
    {
        private ObjectHandle2 myVectorFunction;
        private ObjectHandle2 myPlotMethodInfo;
        private object[] myParameters;
        private ArrayList myRegisteredObjects;
        public MyCreatePlotVectorShim(
            ObjectHandle2 vectorFunction,
            ObjectHandle2 plotMethodInfo,
            object[] parameters, 
            ArrayList registeredObjects)
        {
            myVectorFunction = vectorFunction;
            myPlotMethodInfo = plotMethodInfo;
            myParameters = parameters;
            myRegisteredObjects = registeredObjects;
        }
        public void Execute()
        {
            object[] trueParameters = new object[myParameters.Length + 1];
            trueParameters[0] = myRegisteredObjects;
            for (int i = 0; i < myParameters.Length; i++)
            {
                object p = myParameters[i];
                if(p is EnumValue)
                {
                    EnumValue v = (EnumValue)p;
                    Type enumType = RuntimeEnumSupport.FindEnumType(v.Name);
                    // Parsing ignores case, so "fast" and "FAST" give the same member. The parsed
                    // value is written back into myParameters, so a second Execute finds an enum
                    // instead of an EnumValue and skips the lookup.
                    object o = Enum.Parse(enumType, v.Value, true);
                    myParameters[i] = o;
                }
                trueParameters[i + 1] = myParameters[i];
            }
            ObjectHandle2 handle = (ObjectHandle2)myPlotMethodInfo.GetContainedValue();
            System.Reflection.MethodInfo methodInfo = (System.Reflection.MethodInfo)handle.GetContainedValue();
            // A null target works only because the plot method is static. The cast requires the
            // method to return a VectorFunction.
            VectorFunction result = (VectorFunction)methodInfo.Invoke(null, trueParameters);
            myVectorFunction.SetContainedValue(result);
        }
    }

    /// <summary>
    /// Invokes a static displacement method and stores its int result. Unlike
    /// MyCreatePlotVectorShim, it passes myParameters unchanged: no registered objects are
    /// prepended and no EnumValue is converted.
    /// </summary>
    [Serializable]
    class MyGetDisplacement
    {
        private ObjectHandle2 myMethodInfo;
        private object[] myParameters;
        private ObjectHandle2 myResultSlot;
        public MyGetDisplacement(ObjectHandle2 displacementMethodInfo, object[] parameters, ObjectHandle2 resultSlot)
        {
            myMethodInfo = displacementMethodInfo;
            myParameters = parameters;
            myResultSlot = resultSlot;
        }
        public void Execute()
        {
            ObjectHandle2 handle = (ObjectHandle2)myMethodInfo.GetContainedValue();
            System.Reflection.MethodInfo methodInfo = (System.Reflection.MethodInfo)handle.GetContainedValue();
            int result = (int)methodInfo.Invoke(null, myParameters);
            // The result goes into the slot as a boxed int directly, not wrapped in an
            // ObjectHandle2.
            myResultSlot.SetContainedValue(result);
        }
    }
    #endregion
}
