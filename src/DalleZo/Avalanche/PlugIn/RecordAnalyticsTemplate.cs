namespace DalleZo.Avalanche.PlugIn
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Runtime.Serialization;
    using CommonUtility;
    using Util = DalleZo.Utility;
    using Av = DalleZo.Avalanche;
    using TimeSeriesSuite = DalleZo.Avalanche.TimeSeriesSuite;
    using ModelSuite = DalleZo.Avalanche.PlugIn;
    using RecordSuite = DalleZo.Avalanche.RecordSuite;
    using System.IO;
    using Serialization = DalleZo.Utility.Serialization;
    using InstrumentSuite = DalleZo.Avalanche.InstrumentSuite;

    /// <summary>
    /// A model template creates model objects that can
    /// calculate model values.
    /// </summary>
    public abstract class RecordAnalyticsTemplate : IDisposable, RecordSuite.RecordFacet
    {
        /// <summary>
        /// Create analytics for a record by mapping the record fields of the specified record
        /// to the appropriately named fields required by the analytics model.  This method is used
        /// by the record analytics plugin framework to restore a anlytics object from a signature
        /// in analytics signature form (for example: "Analytics[Volatility(5,CR)]")
        /// </summary>
        /// <param name="record">The record to map into analytics fields</param>
        /// <returns>The new analytics object, or null if the record cannot be mapped into
        /// fields required for the analytics calculations.</returns>
        public abstract RecordAnalytics NewRecordAnalytics(RecordSuite.Record record);

        /// <summary>
        /// Get the unique name of this analytics template.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// Get an array of fields that are necessary to perform this analytic calculation.
        /// </summary>
        public abstract RecordSuite.RecordField[] InputRecordFields { get; }

        /// <summary>
        /// Get an array of fields that are the results of this analytic calculation.
        /// </summary>
        public abstract RecordSuite.RecordField[] OutputRecordFields { get; }

        /// <summary>
        /// Return true if this field is known to the analytics as an input to the analytics calculation
        /// </summary>
        /// <param name="field"></param>
        /// <returns>True if the field is known to the analytics model as a region of its base record</returns>
        public bool IsInputRecordField(RecordSuite.RecordField field)
        {
            // The dictionary is built lazily from InputRecordFields on first use and never rebuilt
            // afterwards.
            return InputFieldDictionary.Contains(field);
        }

        /// <summary>
        /// Return true if this field is known to the analytics as an ouput of the analytics calculation.
        /// The Read(recordField) method can be used only for record fields that are known output fields
        /// </summary>
        /// <param name="field"></param>
        /// <returns>True if the field is known to the analytics model</returns>
        public bool IsOutputRecordField(RecordSuite.RecordField field)
        {
            return OutputFieldDictionary.Contains(field);
        }

        /// <summary>
        /// Attempt to find a record field of the output fields whose type is compatible with the specified field.
        /// </summary>
        /// <param name="fld">The record field to search for</param>
        /// <returns>A field of the output fields that is compatible ,and can be used nstead of the speciifed field,
        /// or null if no compatabile field can be found</returns>
        internal RecordSuite.RecordField GetCompatibleRecordField(RecordSuite.RecordField fld)
        {
            // Lookup by name returns null when no output has that name, which ReadField relies on.
            return OutputFieldDictionary[fld.Name];
        }

        /// <summary>
        /// Create an analytics record object that will use default model
        /// input parameters and will provide analytics for the specified record
        /// </summary>
        /// <param name="monitor">The symbol whose record the analytics will be computed from</param>
        /// <param name="isSnapshot">True if the proxy record is to be a snapshot of a shared-memory directly corresponding to
        /// the monitor record.  Sequence of updates and possible consistency state of the snapshot cannot be controlled except
        //  by copying the monitor to the snapshot.</param>
        /// <returns>A record proxy, the use must call dispose() when finished with the record</returns>
        public RecordSuite.Record GetBaseRecordFor(SymbolName sym, bool isSnapshot)
        {
            RecordSuite.RecordFacet manager = RecordAnalyticsManager.Instance.BaseRecordFacet;
            // The base record comes from the shared manager's facet, not from this template.
            return manager.GetRecordFor(sym, isSnapshot);
        }

        /// <summary>
        /// Create an analytics record object that will use default model
        /// input parameters and will provide analytics for the specified record
        /// </summary>
        /// <param name="monitor">The monitor record to use as the source of data for model analytics</param>
        /// <param name="isSnapshot">True if the proxy record is to be a snapshot of a shared-memory monitor record</param>
        /// <returns>A record proxy, the use must call dispose() when finished with the record</returns>
        public AnalyticsRecordProxy GetAnalyticsRecordProxyFor(SymbolName sym, bool isSnapshot)
        {
            RecordSuite.Record monitor = GetBaseRecordFor(sym, isSnapshot);
            // NewRecordAnalytics may return null; the proxy then just passes fields through with
            // no analytics.
            RecordAnalytics analytics = NewRecordAnalytics(monitor);
            return new AnalyticsRecordProxy(monitor, analytics);
        }

        /// <summary>
        /// Modifies an Analytics Record Proxy record to use a new intance of this Analytics object.
        /// </summary>
        /// <param name="rec"></param>
        public void SetAnalyticsFor(AnalyticsRecordProxy rec)
        {
            if (rec == null) return;
            RecordAnalytics analytics = NewRecordAnalytics(rec.BaseRecord);
            // The setter disposes the proxy's previous analytics before attaching this one.
            rec.RecordAnalytics = analytics;
        }

        /// <summary>
        /// Modifies an Analytics Record Proxy records to use a new intance of this Analytics object.
        /// </summary>
        /// <param name="recs"></param>
        public void SetAnalyticsFor(AnalyticsRecordProxy[] recs)
        {
            foreach (AnalyticsRecordProxy rec in recs)
            {
                SetAnalyticsFor(rec);
            }
        }

        /// <summary>
        /// Get an analytics record proxy that proxies all record fields
        /// from an Strictly Monitor Record as an Analytics Record updated
        /// with values calculated by an instance of this Analytics object.
        /// </summary>
        /// <param name="sym">SymbolName of the instrument</param>
        public RecordSuite.Record GetRecordFor(SymbolName sym)
        {
            // The plain overload always asks for a live record, not a snapshot.
            return GetRecordFor(sym, false);
        }

        /// <summary>
        /// Get an Analytics Record Proxy that proxies all record fields
        /// from an Strictly Monitor Record as an Analytics Record updated
        /// with values calculated by an instance of this Analytics object.
        /// </summary>
        /// <param name="monitor">The source for record updates</param>
        /// <param name="isSnapshot">True if the proxy record is a snapshot
        /// to be derived from a shared memory record</param>
        /// <returns>An Analytics Record</returns>
        public RecordSuite.Record GetRecordFor(SymbolName sym, bool isSnapshot)
        {
            return GetAnalyticsRecordProxyFor(sym, isSnapshot);
        }

        /// <summary>
        /// Get a historic record for an aggregation period that has passed.  The record
        /// will be mapped to the Analytics fields required by this analytics object
        /// so that analytics can be computed for the time period of the record.
        /// </summary>
        /// <param name="sym">SymbolName of the instrument</param>
        /// <param name="forWhen">DateTime specifying the time of the period</param>
        /// <param name="ag">Aggregation period of base record</param>
        /// <param name="exactTime">True if the time must be exact</param>
        /// <returns>A historical record or null if the record could not be obtained.</returns>
        public RecordSuite.Record GetHistoricRecordFor(SymbolName sym, DateTime forWhen, Av::TimeSeriesSuite.Aggregation ag, bool exactTime)
        {
            return RecordAnalyticsManager.Instance.GetHistoricRecordFor(sym, forWhen, ag, exactTime);
        }

        /// <summary>
        /// Get a historic record for an aggregation period that has passed.  The record
        /// will be mapped to the Analytics fields required by this analytics object
        /// so that analytics can be computed for the time period of the record.
        /// </summary>
        /// <param name="sym">SymbolName of the instrument</param>
        /// <param name="forWhen">DateTime specifying the time of the period</param>
        /// <param name="index">The relative index of the desired time period (e.g. -1 indicates prior bar)</param>
        /// <param name="fillForward">True if the time must be exact</param>
        /// <returns>A historical record or null if the record could not be obtained.</returns>
        public RecordSuite.Record GetHistoricBidAskRecordFor(SymbolName sym, Av::TimeSeriesSuite.Aggregation ag, DateTime forWhen, int index, bool fillForward)
        {
            return RecordAnalyticsManager.Instance.GetHistoricBidAskRecordFor(sym, ag, forWhen, index, fillForward);
        }


        /// <summary>
        /// Returns the fields valid for the monitor record.  This
        /// property is provided to enable clients (e.g. a GUI app)
        /// to display the range of possible fields.
        /// </summary>
        public RecordSuite.RecordField[] GetFields()
        {
            return RecordAnalyticsManager.Instance.CombinedRecordFields;
        }

        /* ----------- Support for Ambient ------------ */

        /// <summary>
        /// Fired if one or more fields that can be proxied from the Strictly Monitor (base of
        /// ambient chain of command) record have changed.
        /// </summary>
        public event System.Action FieldsChanged;

        /// <summary>
        /// Gets or sets whether record updates are throttled.
        /// </summary>
        public bool ThrottleRecordUpdates
        {
            get { return RecordAnalyticsManager.Instance.ThrottleRecordUpdates; }
            set { RecordAnalyticsManager.Instance.ThrottleRecordUpdates = value; }
        }

        /* ----------------------- End of Instance of Analytics -------------------------------*/


        /// <summary>
        /// Release any resources consumed by the model.  This method is part of the
        /// IDisposable framework for handling the lifetime of objects.
        /// </summary>
        public virtual void Dispose()
        {
        }

        /* ----------- Generic support for template's private properties ------------ */

        /// <summary>
        /// Gets the names of the Analytics input parameters.
        /// </summary>
        public virtual string[] ParameterNames { get { return new string[0]; } }

        /// <summary>
        /// Gets the value domains of the Analytics input parameters.
        /// </summary>
        public virtual Util.ValueDomain[] ParameterDomains { get { return new Util.ValueDomain[0]; } }

        /// <summary>
        /// Gets or sets defauslt the values of the model input parameters.
        /// The values will be boxed int, double, bool, string, or DateTime values.
        /// </summary>
        public virtual object[] ParameterDefaultValues
        {
            get { return new object[0]; }
            // With no parameters only an empty array may be assigned; subclasses with parameters
            // override both accessors.
            set { Param.Check(value.Length == 0); }
        }

        /// <summary>
        /// Returns true if there are any Analytic Parameters to edit.
        /// </summary>
        public bool HasEditableAnalyticParameters()
        {
            return ParameterNames.Length != 0;
        }

        /// <summary>
        /// Show an dialog for the user to edit the default analytic parameters.
        /// </summary>
        /// <param name="parentForm"></param>
        public virtual void EditDefaultAnalyticParameters(Form parentForm)
        {
        }

        /// <summary>
        /// Fired just before a call to EditDefaultAnalyticParameters() if the dialog was dismissed
        /// with an OK button, and after DefaultAnalyticsParameters have been changed successfully.
        /// </summary>
        public event EventHandler DefaultAnalyticsParametersChanged;

        /// <summary>
        /// Simplify fiering of the DefaultAnalyticsParametersChanged event within this class.
        /// </summary>
        protected virtual void OnDefaultAnalyticsParametersChanged()
        {
            if (DefaultAnalyticsParametersChanged != null)
            {
                // Sent with null event arguments, not EventArgs.Empty.
                DefaultAnalyticsParametersChanged(this, null);
            }
        }

        /// <summary>
        /// Returns true if the specified record analytic supports one or more "what if" parameter overrides.
        /// </summary>
        public virtual bool HasWhatIf()
        {
            return false;
        }

        /// <summary>
        /// Show a "what if" dialog for analytics that support such overrides of their input
        /// parameters.  This method takes no parameters and will show a modal dialog at the
        /// center of the screen, etc.
        /// </summary>
        public virtual void WhatIf()
        {
        }

        /// <summary>
        /// Show a "what if" dialog for analytics that support such overrides of their input
        /// parameters.  This method will show a dialog near the specified record proxy.
        /// </summary>
        public virtual void WhatIf(AnalyticsRecordProxy recordProxy)
        {
        }


        /* -------------------- Support for serialization -------------------------*/

        /// <summary>
        /// Serialize out the template data if any to the stream.
        /// </summary>
        /// <param name="formatter">Formatter to use to write out the serialization data</param>
        /// <param name="stream">Stream to write serialized binary data</param>
        public virtual void SerializeTemplateData(IFormatter formatter, Stream stream)
        {
            Serialization.NamedValues set = new Serialization.NamedValues("Parameters");
            // Names are saved next to the values, but load ignores them and matches values by
            // position only.
            set["Names"] = ParameterNames;
            set["Values"] = ParameterDefaultValues;
            formatter.Serialize(stream, set);
        }

        /// <summary>
        /// Deserialize template data from the stream.
        /// </summary>
        /// <param name="formatter">Formatter to use to read the serialization data</param>
        /// <param name="stream">Stream to read serialized binary data</param>
        public virtual void DeserializeTemplateData(IFormatter formatter, Stream stream)
        {
            Serialization.NamedValues set = (Serialization.NamedValues)formatter.Deserialize(stream);
            string[] names = (string[])set["Names"];
            object[] values = (object[])set["Values"];
            // Saved values are applied only when their count matches the current defaults;
            // otherwise the defaults are kept and no error is reported.
            if (HasEditableAnalyticParameters() && values != null && values.Length == ParameterDefaultValues.Length)
            {
                ParameterDefaultValues = values;
            }
        }

        /// <summary>
        /// Gets a dictionary of the field names required as input to the analytics calculation.
        /// </summary>
        protected InstrumentSuite.FieldDictionary InputFieldDictionary
        {
            get
            {
                if (myInputFieldDictionary == null)
                {
                    myInputFieldDictionary = new InstrumentSuite.FieldDictionary();
                    myInputFieldDictionary.AddRange(InputRecordFields);
                }
                return myInputFieldDictionary;
            }
        }

        /// <summary>
        /// Gets a dictionary of the field names that result from this analytics calculation.
        /// </summary>
        protected InstrumentSuite.FieldDictionary OutputFieldDictionary
        {
            get
            {
                if (myOutputFieldDictionary == null)
                {
                    myOutputFieldDictionary = new InstrumentSuite.FieldDictionary();
                    // Built once from OutputRecordFields, so that list must not change after the
                    // first lookup.
                    myOutputFieldDictionary.AddRange(OutputRecordFields);
                }
                return myOutputFieldDictionary;
            }
        }
        private InstrumentSuite.FieldDictionary myInputFieldDictionary;
        private InstrumentSuite.FieldDictionary myOutputFieldDictionary;

        /// <summary>
        /// Protected default constructor to ensure all subclasses derive from this type.
        /// </summary>
        protected RecordAnalyticsTemplate()
        {
        }
    }
}
