/*
 * Holds a chart data source as a layer object and hands out reference-counted pieces of it: the
 * time series, format definition, ergonomic name and time-zone offset. One constructor builds from
 * a live data source. The other restores from XML, reaching the data source through a proxy looked
 * up in a shared-object map by its stored id. Both cache the pieces through
 * InitIndividualFieldsFrom. Each getter adds a reference that the caller must release, and Dispose
 * releases the references this object holds. HasOHLC is worked out in the live-source constructor
 * and again whenever the series reports changed fields.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using CommonUtility;
using DalleZo.Utility;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;

namespace DalleZo.Avalanche.Charts
{
	#region LayerObject for ChartDataSource
	/// <summary>
	/// Chart Object, a layer object used to hold a chart data source for
	/// a symbol layer graph
	/// </summary>
	[Serializable]
	public class ChartDataSourceLayerObject : LayerObject, IDisposable, ChartDataSourceProvider
	{

		#region Drawing Specific Variables
		private const int deltaX = 5;
		#endregion
		#region Custom Fields
		/// <summary>
		/// Whether this is static data source for a LiveAnalytics chart or was user-entered.
		/// </summary>
		private bool myIsUserEntered = false;
		/// <summary>
		/// Cached from the data source by InitIndividualFieldsFrom; Dispose releases one reference
		/// on each of these four objects.
		/// </summary>
		private TimeSeries myTimeSeries;
		private LiveFormatDef myFormatDef;
		private ErgonomicName myErgonomicName;
		private TimeZoneOffset myTimeZoneOffset;
		private Color myPreferredColor;
		private Color myPreferredAlternateColor;
		private readonly ChartDataSource myDataSource;
		/// <summary>
		/// Dispose releases both this proxy and myDataSource, and ImbueIdenity can replace the
		/// proxy with another one.
		/// </summary>
		private ChartDataSourceProxy myImbuedIdentity; // used to remember data source ( for LA2, for serialization )
		private readonly TimeSeriesField myField;
		private bool myHasOHLC = false;
		/// <summary>
		/// cached name of this data source at construction, restored from XML files
		/// </summary>
		private string myName;
		/// <summary>
		/// Not serialized; each constructor receives it as an argument, and NewHost uses it to
		/// create component hosts.
		/// </summary>
		[NonSerialized]
		private RenderingContext myRenderingContext;
		/// <summary>
		/// The live-source constructor adds the time series, format and offset to it, and Dispose
		/// removes them again.
		/// </summary>
		private volatile CompositeStatus myStatus = new CompositeStatus();
		#endregion

		/// <summary>
		/// Takes its own reference on dataSource and wraps it in a new proxy. colorWithAlternate
		/// needs at least one entry; with only one, the alternate colour repeats the preferred
		/// colour.
		/// </summary>
		public ChartDataSourceLayerObject(RenderingContext renderingContext, ChartDataSource dataSource, TimeSeriesField field, Color[] colorWithAlternate, string name)
			: base()
		{
			Param.NotNull(renderingContext, dataSource);
			myRenderingContext = renderingContext;
			myDataSource = dataSource;
			myDataSource.IncrementRefCount();
			myImbuedIdentity = new ChartDataSourceProxy(myDataSource);
			myField = field;
			InitIndividualFieldsFrom(dataSource);
			myPreferredColor = colorWithAlternate[0];
			if (colorWithAlternate.Length > 1)
				myPreferredAlternateColor = colorWithAlternate[1];
			else
				myPreferredAlternateColor = myPreferredColor;
			myName = name;

			TimeSeriesField[] fields = myTimeSeries.Fields;

			// OHLC applies only when the layer shows the default double field and the series
			// carries Open, High, Low and Close. For example, fields Open, High, Low, Close,
			// Volume with the default field give true, while a layer plotting Close gives false.
			if (myField == StandardFields.DefaultDoubleField
				&& fields.Length >= 4 && Array.IndexOf(fields, StandardFields.Open) >= 0 && Array.IndexOf(fields, StandardFields.High) >= 0 && Array.IndexOf(fields, StandardFields.Low) >= 0
				&& Array.IndexOf(fields, StandardFields.Close) >= 0)
				myHasOHLC = true;

			myStatus.Add(myTimeSeries,myFormatDef, myTimeZoneOffset);
			// Binding comes last so that myTimeSeries and myStatus, which the ListensTo handlers
			// name, are already assigned; Dispose undoes this with Unbind.
			EventBinder.Bind(this,typeof(ChartDataSourceLayerObject));
		}

		/// <summary>
		/// Repeats the constructor's OHLC test so HasOHLC follows field changes; the two conditions
		/// must be kept identical.
		/// </summary>
		[ListensTo("myTimeSeries","FieldsChanged")]
		private void OnTimeSeriesFieldsChanged(TimeSeries source)
		{
			TimeSeriesField[] fields = myTimeSeries.Fields;
			myHasOHLC = myField == StandardFields.DefaultDoubleField
						&& fields.Length >= 4 && Array.IndexOf(fields, StandardFields.Open) >= 0
						&& Array.IndexOf(fields, StandardFields.High) >= 0
						&& Array.IndexOf(fields, StandardFields.Low) >= 0
						&& Array.IndexOf(fields, StandardFields.Close) >= 0;
		}

		/// <summary>
		/// Called by both constructors once the data source is known; each reference obtained here
		/// is kept until Dispose.
		/// </summary>
		private void InitIndividualFieldsFrom(ChartDataSource dataSource)
		{
			myTimeSeries = dataSource.GetTimeSeries();
			myErgonomicName = dataSource.GetErgonomicName();
			myFormatDef = dataSource.GetFormatDef();
			myTimeZoneOffset = dataSource.GetTimeZoneOffset();
		}

		/// <summary>
		/// Restores from XML written as versions 1 to 6, taking the data source from the
		/// ChartDataSourceProxy stored in sharedObjects under the saved identity id.
		/// </summary>
		public ChartDataSourceLayerObject(RenderingContext renderingContext, Kit kit, TimeSeriesProperties timeSeriesProperties, XmlReader reader, IdToObjectMap sharedObjects)
			: base()
		{
			Param.NotNull(renderingContext, kit, timeSeriesProperties, reader, sharedObjects);
			myRenderingContext = renderingContext;
			using (XmlReadBlock attributes = new XmlReadBlock(reader, "ChartDataSourceLayerObject"))
			{
				// Elements are read in document order, so the version gates must match what was
				// written. For version 3, UserEntered and AlternateColor are not read, the flag
				// becomes true, the alternate colour copies the main one, and ImbuedIdentity is
				// read as an attribute.
				int dataVersion = int.Parse(attributes.GetAttribute("Version"));
				Param.Check(dataVersion >= 1 && dataVersion <= 6);
				if(dataVersion >= 5)
				{
					myIsUserEntered = XmlUtils.ReadBoolElement(reader, "UserEntered");
				}
				else
				{
					myIsUserEntered = true;
				}
				myName = XmlUtils.ReadAttributeOnlyElement(reader, "Expression");
				// Only the field name is stored, so the field is rebuilt as a double field.
				myField = new TimeSeriesField(XmlUtils.ReadAttributeOnlyElement(reader, "Field"), typeof(double), false, "");
				myPreferredColor = XmlUtils.ReadColorElement(reader, "Color");
				if(dataVersion >= 4)
				{
					myPreferredAlternateColor = XmlUtils.ReadColorElement(reader, "AlternateColor");
				}
				else
				{
					myPreferredAlternateColor = myPreferredColor;
				}
                if (dataVersion < 2)
                {
                    // Before version 2 the identity id was stored as an int element rather than as
                    // an attribute.
                    myImbuedIdentity = (ChartDataSourceProxy)sharedObjects[XmlUtils.ReadIntElement(reader, "ImbuedIdentity")];
                }
                else
                {
                    string refAsString = XmlUtils.ReadAttributeOnlyElement(reader, "ImbuedIdentity");
                    try
                    {
                        int id = int.Parse(refAsString);
                        myImbuedIdentity = (ChartDataSourceProxy)sharedObjects[id];
                    }
                    catch
                    {
                    }
                }
                // Both references taken here are released in Dispose: the one on the proxy and,
                // through GetInner, the one on its inner source.
                myImbuedIdentity.IncrementRefCount();
				myDataSource = myImbuedIdentity.GetInner();

				InitIndividualFieldsFrom(myDataSource);
			}
		}

		/// <summary>
		/// Returns specific ChartData Source
		/// </summary>
		/// <returns> InnerDataSource </returns>
		public ChartDataSource GetChartDataSource()
		{
			// The caller receives a counted reference and must decrement it when done; the same
			// holds for the other getters below.
			myDataSource.IncrementRefCount();
			return myDataSource;
		}


		#region Event handlers

		[ListensTo("myStatus", "StatusChangedEvent")]
		private void OnMyStatusChanged(StatusSource statusSource)
		{ }

		#endregion

		/// <summary>
		/// Exposes the data source and its proxy as named sub-objects.
		/// </summary>
		public void GetDomSubObjects(DomObjectCollection collection)
		{
			collection.Add("DataSource",myDataSource);
			collection.Add("ImbuedIdentity", myImbuedIdentity);
		}

		/// <summary>
		/// Gets how this object has been imbued.
		/// </summary>
		public ChartDataSourceProxy GetImbuedIdentity()
		{
			myImbuedIdentity.IncrementRefCount();
			return myImbuedIdentity;
		}

		/// <summary>
		/// Replaces the identity this object is imbued with and points it at this object's data source.
		/// </summary>
		/// <param name="identity">the new identity</param>
		public void ImbueIdenity(ChartDataSourceProxy identity)
		{
			// The old identity is released before the new one is taken, and SetTo makes the new
			// proxy forward to this object's data source.
			myImbuedIdentity.DecrementRefCount();
			myImbuedIdentity = identity;
			myImbuedIdentity.IncrementRefCount();
			myImbuedIdentity.SetTo(myDataSource);
		}


		public bool HasOHLC
		{
			get { return myHasOHLC; }
		}


		/// <summary>
		/// Releases the references held by this object.
		/// </summary>
		public void Dispose()
		{
			// Unbinds first so that no handler runs on fields whose references are about to be
			// released.
			EventBinder.Unbind(this, typeof(ChartDataSourceLayerObject));
			myStatus.Remove(myTimeSeries, myErgonomicName, myFormatDef, myTimeZoneOffset);
			myTimeSeries.DecrementRefCount();
			myFormatDef.DecrementRefCount();
			myErgonomicName.DecrementRefCount();
			myTimeZoneOffset.DecrementRefCount();
			myDataSource.DecrementRefCount();
			myImbuedIdentity.DecrementRefCount();
		}

		/// <summary>
		/// Returns the TimeSeries of the data source
		/// </summary>
		/// <returns>LiveTimeSeries</returns>
		public TimeSeries GetTimeSeries()
		{
			myTimeSeries.IncrementRefCount();
			return myTimeSeries;
		}

		/// <summary>
		/// Gets the LiveFormatDef for the current symbol
		/// </summary>
		/// <returns>LiveFormatDef</returns>
		public LiveFormatDef GetFormatDef()
		{
			myFormatDef.IncrementRefCount();
			return myFormatDef;
		}
			
		/// <summary>
		/// Gets the ErgonomicName for the symbol
		/// </summary>
		/// <returns></returns>
		public ErgonomicName GetErgonomicName()
		{
			myErgonomicName.IncrementRefCount();
			return myErgonomicName;
		}

		public TimeZoneOffset GetTimeZoneOffset()
		{
			myTimeZoneOffset.IncrementRefCount();
			return myTimeZoneOffset;
		}

		/// <summary>
		/// These three name getters forward to the data source, each asking for a different kind of
		/// name.
		/// </summary>
		public string GetCommonName()
		{
			return myDataSource.GetName(KindOfName.Common);
		}

		[ListensTo("myErgonomicName","ErgonomicNameChanged")]
		public void OnMyErgonomicNameChanged(ErgonomicName n)
		{

		}

		public string GetShortName()
		{
			return myDataSource.GetName(KindOfName.ShortAsEntered);
		}

		public string GetLongName()
		{
			return myDataSource.GetName(KindOfName.LongAsEntered);
		}

		public bool HasFirstTime
		{
			get { return myDataSource.TimeSeriesHasFirstTime; }
		}

		private ComponentHost NewHost()
		{
			return myRenderingContext.CreateNewComponentHost();
		}
			
		/// <summary>
		/// Adds an entry only when fld is one of the series' fields, and a null iterator gives the
		/// value n/a. For example, nameStub "Main " with field High gives the label "Main High",
		/// with the read value formatted through the format definition.
		/// </summary>
		private void AddDataPointForField(TimeSeriesField fld, TimeSeriesIterator it , Color c, ArrayList data, string nameStub)
		{
			if(Array.IndexOf(myTimeSeries.Fields,fld) != -1)
			{
				if(it != null)
				{
					double dv = it.ReadDoubleField(fld);
					data.Add(new DataPointInfo(nameStub+fld.Name,myFormatDef.FormatDef.Format(dv),c));
				}
				else
				{
					data.Add(new DataPointInfo(nameStub+fld.Name,"n/a",c));
				}
			}
		}

		private bool IsOnlyOHLCOnAChart()
		{
			return false;
		}

		/// <summary>
		/// The XML constructor sets this from the UserEntered element, or to true for data older
		/// than version 5; the live-source constructor leaves it false.
		/// </summary>
		public bool IsUserEntered
		{
			get{ return myIsUserEntered; }
			set{ myIsUserEntered = value; }
		}
	}
	#endregion
}
