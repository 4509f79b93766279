using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using DalleZo.Utility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Expressions;

namespace DalleZo.Avalanche.Charts.Expressions
{
    /// <summary>
    /// Summary description for ExpressionMacros.
    /// </summary>
	public class ExpressionMacros :SettingsHandler
	{
		/// <summary>
		/// Workspace macros are written through the shared MacroManager instance.
		/// </summary>
		private static void SaveSettings(IFormatter formatter, Stream stream) 
		{
			// macros
			MacroManager.Instance.SaveWorkspaceMacros(formatter, stream);
		}

		/// <summary>
		/// Any failure while loading is swallowed, leaving whatever macros MacroManager already
		/// holds.
		/// </summary>
		private static void LoadSettings(IFormatter formatter, Stream stream)
		{ 
			//macros
            try
            {
                MacroManager.Instance.LoadWorkspaceMacros(formatter, stream);
            }
            catch
            {
            }
		}

        private static void ResetSettings()
        {
            MacroManager.Instance.ClearWorkspaceMacros();
        }

		public static void LoadMacros()
		{
		}

		public static void SaveMacros()
		{ 
		}

		/// <summary>
		/// Gets File Path where macros are saved.
		/// </summary>
		private static string MainFilePath
		{
			get
			{
                return Path.Combine(Path.Combine(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "DalleZo Workstation Data"), "ExpShortcuts.xml");
			}
		}

		/// <summary>
		/// Gets the Back up file used as last check point.
		/// </summary>
		private static string BakFilePath
		{
			get
			{
				return MainFilePath + ".bak";
			}
		}

		/// <summary>
		/// Gets a temporary file that is used while the information is being saved.
		/// </summary>
		private static string TmpFilePath
		{
			get
			{
				return MainFilePath + ".tmp";
			}
		}
	}
    /// <summary>
    /// Structure used to keep a data source and the field referenced
    /// </summary>
    [Serializable]
    public class ChartDataSourceAndField : RefCountedImpl, IDeserializationCallback
    {
        private ChartDataSource myDataSource;
        private DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField myField;
  
        /// <summary>
        /// Constructs ChartDataSourceAndField from a datasource and field 
        /// </summary>
        public ChartDataSourceAndField(ChartDataSource dataSource, DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField field)
        {
            myDataSource = dataSource;
            myDataSource.IncrementRefCount();
            myField = field;
        }

        /// <summary>
        /// Returns the datasource that should be used for this field - typically this is the datasource itself, or a proxied version if the field is not standard.
        /// The datasource returned needs to be decremented after use.
        /// </summary>
        public ChartDataSource GetDataSource()
        {
            if (myField == DalleZo.Avalanche.TimeSeriesSuite.StandardFields.DefaultDoubleField)
            {
                myDataSource.IncrementRefCount();
                return myDataSource;
            }
            else
            {
                return new ChartDataSourceWithFieldNameProxy(myDataSource, myField);
            }
        }
    
        /// <summary>
        /// Returns the ChartDataSource name when it was added to the chart. This name is converted in a ChartDataSource.
        /// </summary>
        public String GetNameAsEntered()
        {
            if (myField == DalleZo.Avalanche.TimeSeriesSuite.StandardFields.DefaultDoubleField)
            {
                return myDataSource.GetName(KindOfName.ShortAsEntered);
            }
            else
            {
                // A non-default field is appended after a dot. For example, a source named "X" and
                // a field named "Bid" give "X.Bid".
                return myDataSource.GetName(KindOfName.ShortAsEntered) + "." + myField.Name;
            }
        }

        /// <summary>
        /// Common part of the name, no meta chars
        /// </summary>
        public String GetCommonName()
        {
            return myDataSource.GetName(KindOfName.Common);
        }

        /// <summary>
        /// Symbol name, in XRef mode
        /// </summary>
        public String GetIndividualName()
        {
            return myDataSource.GetName(KindOfName.Individual);
        }

        /// <summary>
        /// Returns true if the data source is with a default field.
        ///	</summary>
        /// <returns></returns>
        public bool IsWithDefaultField()
        {
            // This is true for any non-default field, and for the default field only when the
            // source itself says so.
            return myField != DalleZo.Avalanche.TimeSeriesSuite.StandardFields.DefaultDoubleField || myDataSource.IsWithDefaultField();
        }

  		/// <summary>
		///	Gets information about a ChartDataSourceWithFieldNameProxy at time.
		///	</summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
		public ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime dateTime)
		{
            ExtendedTimeSeriesInfoAtTime r = myDataSource.GetExtendedTimeSeriesInfoAtTime(dateTime);
            if (r != null)
            {
                if (myField == DalleZo.Avalanche.TimeSeriesSuite.StandardFields.DefaultDoubleField)
                {
                    return r;
                }
                else 
                {
                    // A null result from the source is passed through unchanged. Otherwise the
                    // field suffix is added only for non-default fields.
                    return r.AddSufix("." + myField.Name);
                }
            }
            else
            {
                return null;
            }
		}

		/// <summary>
		///	Gets the information for a ChartDataSourceWithFieldNameProxy at a time frame.
		///	</summary>
		///
		/// <param name="firstTime"></param>
        /// <param name="synchronizedTime"></param>
        /// <param name="lastTime"></param>
        /// <returns></returns>
		public ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime firstTime, DateTime synchronizedTime, DateTime lastTime)
		{
            ExtendedTimeSeriesInfoAtTime r = myDataSource.GetExtendedTimeSeriesInfoAtTime(firstTime, synchronizedTime, lastTime);
            if (r != null)
            {
                if (myField == DalleZo.Avalanche.TimeSeriesSuite.StandardFields.DefaultDoubleField)
                {
                    return r;
                }
                else
                {
                    return r.AddSufix("." + myField.Name);
                }
            }
            else
            {
                return null;
            }
		}

		/// <summary>
		/// Indicates whether this ChartDataSourceWithFieldNameProxy has first datetime.
		///	</summary>
        /// <value> true if this ChartDataSourceWithFieldNameProxy has first time </value>
		public bool TimeSeriesHasFirstTime
		{
			get
			{
				return myDataSource.TimeSeriesHasFirstTime;
			}
		}

		/// <summary>
		///	Called to obtain an ergonomic name for ChartDataSource.
		///	</summary>
		///
		/// <returns> an ErgonomicName </returns>
        public ErgonomicName GetErgonomicName()
        {
            ErgonomicName dataSourceName = myDataSource.GetErgonomicName();
            if (myField == DalleZo.Avalanche.TimeSeriesSuite.StandardFields.DefaultDoubleField)
            {
                return dataSourceName;
            }

            DalleZo.Avalanche.Utility.CompoundErgonomicName compound = new DalleZo.Avalanche.Utility.CompoundErgonomicName().Append(dataSourceName).Append("." + myField.Name);
            dataSourceName.DecrementRefCount();
            return compound;
        }

        /// <summary>
        /// Returns the ChartDataSource
        /// This is intended to be used internally by the Expression but not externally.
        /// The underlying ChartDataSource is not accessed after the intended use.
        /// Use GetDataSource() instead if you are going to use the ChartDataSource for more than 1 use.
        ///	</summary>
        /// <value>the ChartDataSource </value>
        public ChartDataSource ChartDataSource
        {
            get
            {
                return this.myDataSource;
            }
        }
        
        public DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField GetField()
        {
            return this.myField;
        }
        /// <summary>
        /// Releases the Datasource
        ///	</summary>
        protected override void dispose()
        {
            myDataSource.DecrementRefCount();
            myDataSource = null;
        }


        /// <summary> 
        /// Called after serialization completion, points the ChartDataSource after inflate.
        /// </summary>
        /// <param name="sender"> the receiver </param>
        void IDeserializationCallback.OnDeserialization(object sender)
        {
            myDataSource.IncrementRefCount();
        }
    }
}
