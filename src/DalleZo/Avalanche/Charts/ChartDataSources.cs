/*
 * Declares the contracts a chart uses to get and lay out its data and visual pieces.
 * ChartDataSource builds on the time-series field collection and hands out the series along with
 * its format definition, ergonomic name and time-zone offset. ExtendedTimeSeriesInfoAtTime carries
 * per-time info that can be decorated or combined before it becomes DataPointInfo rows.
 * ComponentHost and RenderingContext split the work between a host tree, which handles
 * invalidation, focus, tab order and parent/child links, and a context that gives each
 * HostedComponent its size, bounds, graphics and DPI.
 */
using System;
using System.Drawing;

using DalleZo.Avalanche;
using DalleZo.Avalanche.Forex;

using CommonUtility;
using Aggregation      = DalleZo.Avalanche.TimeSeriesSuite.Aggregation;
using TimeSeriesField        = DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField;
using TimeSeriesProperties   = DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesProperties;

namespace DalleZo.Avalanche.Charts
{
   /// <summary>
   /// A point in time that is either relative or absolute; GetDateTime takes "now" so a relative
   /// date can be resolved against a caller-supplied instant.
   /// </summary>
   public interface AtDate
   {
      DateTime DateTime
      {
         get;
      }

      bool IsRelative
      {
         get;
      }

      bool IsAbsolute
      {
         get;
      }

      DateTime GetDateTime(DateTime now);
   }

   /// <summary>
   /// Reference counted and a DomObject, so holders share one instance rather than each owning a
   /// copy.
   /// </summary>
   public interface ChartDataSource : TimeSeriesSuite.FieldCollection, DalleZo.Utility.RefCounted, DalleZo.Utility.DomObject
   {
     string              GetName(KindOfName kind);
     bool                IsAggregationSpecific();
	   bool                IsWithDefaultField();
     /// <summary>
     /// Lets a caller check whether one source is built on another before wiring them together.
     /// </summary>
     bool                DependsOn(ChartDataSource chartDataSource);
     ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d);
     /// <summary>
     /// Overload taking a centre time d together with two further times, d1 and d2, alongside it.
     /// </summary>
     ExtendedTimeSeriesInfoAtTime GetExtendedTimeSeriesInfoAtTime(DateTime d1, DateTime d, DateTime d2);
     bool                TimeSeriesHasFirstTime{get;}
     TimeSeriesSuite.TimeSeries GetTimeSeries();
     LiveFormatDef       GetFormatDef();
     ErgonomicName       GetErgonomicName();
     TimeZoneOffset      GetTimeZoneOffset();
   }

   /// <summary>
   /// Stores and returns a ChartDataSourceProxy identity; GetImbuedIdentity reads back what
   /// ImbueIdenity set.
   /// </summary>
   public interface ChartDataSourceProvider
   {
     ChartDataSourceProxy GetImbuedIdentity(); 
     void                 ImbueIdenity(ChartDataSourceProxy identity);
   }

   /// <summary>
   /// objects that implement this interface supply the oracle with a ChartDataSource:
   /// </summary>
   public interface ChartDataSourceSupplier
   {
     ChartDataSource ChartDataSource{get;}
   }

   /// <summary>
   /// GPStudy will require some abstraction on how things are painstakingly
    /// connected together.
   /// </summary>
   public interface ComponentHost : IDisposable
   {
      /// <summary>
      /// The bool chooses whether child hosts are invalidated along with this one; the overload
      /// below invalidates only a rectangle.
      /// </summary>
      void InvalidateContents(bool withChildren);
      void InvalidateContents(Rectangle rect);
      void InvalidateLayout();
      void Update();

      //
      // connection between parent and child has to be maintainted
      // by the host/owner in order to invoke PerformLayout
      // when a parent contorol resizes or moves
      //
      void AddChild(ComponentHost host);
      /// <summary>
      /// Counterpart of AddChild; a child that is still linked keeps receiving layout from its
      /// parent.
      /// </summary>
      void RemoveChild(ComponentHost host);

      bool TabStop
      {
         get;
         set;
      }

      int TabIndex
      {
         get;
         set;
      }

      bool Focused
      {
         get;
      }

      bool Focus();
      bool Selectable
      {
         get;
         set;
      }

      /// <summary>
      /// Together with AddChild and RemoveChild, this forms the host tree that focus moves and
      /// layout walk through.
      /// </summary>
      ComponentHost GetParent();

      void SelectNextControl();

      void SelectPreviousControl();
      void PerformLayout();
      HostedComponent HostedComponent
      {
         get;
         set;
      }
      RenderingContext RenderingContext
      {
         get;
      }
      System.Windows.Forms.Cursor Cursor
      {
         get;
         set;
      }
      Graphics CreateGraphics();
      bool Visible
      {
         get;
         set;
      }
      Point PointToClient(Point p);
      bool IsPartOfActiveForm();

      string ToolTipText
      {
         set;
         get;
      }
   }

   public interface DataPointInfoProvider
   {
      DataPointInfo[] GetInfoFor(DateTime t);
   }

   /// <summary>
   /// Data for a single time point, turned into DataPointInfo rows for display; the overload with a
   /// field and withHeader controls the row layout.
   /// </summary>
   public interface ExtendedTimeSeriesInfoAtTime
   {
      DataPointInfo[] ToDataPointInfoArray(string val, Color color);

      DataPointInfo[] ToDataPointInfoArray(TimeSeriesField fld, string val, Color color, bool withHeader);


      // used by QB:
      bool HasTimeToTakeValuesFromOverride
      {get;}
      DateTime TimeToTakeValuesFromOverride
      {get;}



      /// <summary>
      /// AddSufix, AddPrefix and Apply each return an ExtendedTimeSeriesInfoAtTime, so several can
      /// be chained in one expression.
      /// </summary>
      ExtendedTimeSeriesInfoAtTime AddSufix(string s);

      ExtendedTimeSeriesInfoAtTime AddPrefix(string s);

      /// <summary>
      /// Combines this info with another using an operator character.
      /// </summary>
      ExtendedTimeSeriesInfoAtTime Apply(char oper, ExtendedTimeSeriesInfoAtTime other);
   }

   /// <summary>
   /// Selects which name GetName returns; the numbers are explicit, and LongAsDisplayed is 5 even
   /// though it is listed last.
   /// </summary>
   public enum KindOfName
   {
      ShortAsEntered  = 0,
      LongAsEntered   = 1,
      ShortAsDisplayed  = 2,
      Common          = 3,
      Individual      = 4,
      LongAsDisplayed =5
   };

   /// <summary>
   /// Every query takes the HostedComponent, so a single context can answer for many components.
   /// </summary>
   public interface RenderingContext
   {
      Size GetClientSize( HostedComponent c);
      Rectangle GetBounds( HostedComponent c);
      
      #region absolute position function
      /// <summary>
      /// return the absolute position of hosted component c
      /// </summary>
      /// <param name="c">HostedComponent c</param>
      /// <returns>return the absolute position of hosted component c</returns>
      Rectangle GetAbsolutePosition(HostedComponent c);
      #endregion absolute position function

      Graphics CreateGraphics(HostedComponent c);
      ComponentHost CreateNewComponentHost();

      /// <summary>
      /// Sets position and size in one call, as the separate x, y, width and height arguments show.
      /// </summary>
      void SetBounds(HostedComponent c, int x, int y, int width, int height);

      void SetVisible(HostedComponent c, bool visible);
      bool IsVisible(HostedComponent c);

      #region dpi properties, style, and utilities
      /// <summary>
      /// Horizontal and vertical DPI are exposed separately, so callers scaling sizes should use
      /// each on its own axis.
      /// </summary>
      float DpiX { get;}

      float DpiY { get;}

      Rectangle GetDeviceCoordinateBounds();
      #endregion dpi properties, style, and utilities

     #region acccessor functions for ChartStyle
     bool IsForcedBW { get;}
     #endregion acccessor functions for ChartStyle

   }

   /// <summary>
   /// Signature of a notification that passes the new symbol together with its time-series
   /// properties and the owning kit.
   /// </summary>
   public delegate void SymbolChartDataSourceSymbolChanged( SymbolName symbol, TimeSeriesProperties properties, Avalanche.KitSupport.Kit kit);
}
