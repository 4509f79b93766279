namespace DalleZo.Avalanche.PlugIn
{
  using System;

  using Av = DalleZo.Avalanche;
  using RecordSuite = DalleZo.Avalanche.RecordSuite;
  using TimeSeriesSuite = DalleZo.Avalanche.TimeSeriesSuite;
  using ModelSuite = DalleZo.Avalanche.PlugIn;
  using Util = DalleZo.Utility;
  using CommonUtility;
  using System.ComponentModel;
  using System.Xml.Serialization;
  using System.Xml.Schema;
  using DalleZo.Utility;
  using InstrumentSuite = DalleZo.Avalanche.InstrumentSuite;
  using ProxyKitSupport = DalleZo.Avalanche.ProxyKitSupport;

  /// <summary>
  /// Description of ModelRecordProxy.
  /// </summary>
  [Serializable]
  public class AnalyticsRecordProxy : Util::RefCountedImpl, StatusSource, Av::RecordSuite.Record
  {
    /// <summary>
    /// Hides the base field of the same name, so every member below reads the record handed to the
    /// constructor, not the one held by the ref-counting base class.
    /// </summary>
    private new Av::RecordSuite.Record myInnerObject;
    private RecordAnalytics myRecordAnalytics;
    private SymbolName mySymbolName;
    
    /// <summary>
    /// Construct an AnalyticsRecordProxy object.  The proxy encapsulates access to a
    /// base (non-analytics) record so that a client application can use a standard proxy
    /// to handle accessing fields of a record, and avoid dealing directly with the details
    /// of analytic status and errors
    /// </summary>
    public AnalyticsRecordProxy(Av::RecordSuite.Record record, RecordAnalytics recordAnalytics)
    {
      Param.NotNull(record);
      myInnerObject = record;
      // Handlers are attached before the analytics are set, so a change raised while the analytics
      // take in the record's current fields already reaches this proxy.
      myInnerObject.FieldsChangedEvent += new RecordSuite.FieldsChangedDelegate(OnInnerFieldsChanged);
      myInnerObject.StatusChangedEvent += new StatusChanged(OnInnerStatusChanged);
      // Goes through the property setter so the analytics get their event hooks and an initial
      // pass over every base field plus ANALYTICS_NAME.
      RecordAnalytics = recordAnalytics;
      // The symbol is read once and cached; SymbolName and ExportSignature never re-read it from
      // the record.
      mySymbolName = (SymbolName)myInnerObject.ReadField(Av::RecordSuite.StandardRecordFields.SYMBOL);
    }

    #region Av::RecordSuite.Record interface support

    /// <summary>
    /// Return true if this record has been initialized (it may be initialized even if the
    /// data is out of date).  This is important when working with shared memory records,
    /// where the client user interface does not know when the records are first ready.  If
    /// false, then the record cannot be used until it is initialized.  Some kinds of records
    /// (such as ProxyRecords) will never be initializable.
    /// </summary>
    public bool Initialized
    {
        get { return myInnerObject.Initialized; }
    }

    /// <summary>
    /// Gets true if this record was created by SnapshotFacetImpl and held the last known value of a shared memory record.
    /// </summary>
    public bool IsSnapshot
    {
        // Null-checked because dispose clears the inner record; the setter has no such check and
        // throws after disposal.
        get { return myInnerObject != null && myInnerObject.IsSnapshot; }
        set { myInnerObject.IsSnapshot = value; }
    }

    public void Refresh()
    {
        myInnerObject.Refresh();
    }

    #endregion

    /// <summary>
    /// Construct an AnalyticsRecordProxy object.  The proxy encapsulates access to a
    /// base (non-analytics) record so that a client application can use a standard proxy
    /// to handle accessing fields of a record, and avoid dealing directly with the details
    /// of analytic status and errors
    /// </summary>
    protected AnalyticsRecordProxy(AnalyticsRecordProxy other)
    {
      Param.NotNull(other);
      myInnerObject = other.myInnerObject;
      // The copy shares the inner record, so it takes its own reference; dispose releases exactly
      // one reference per proxy.
      myInnerObject.IncrementRefCount();
      myInnerObject.FieldsChangedEvent += new RecordSuite.FieldsChangedDelegate(OnInnerFieldsChanged);
      myInnerObject.StatusChangedEvent += new StatusChanged(OnInnerStatusChanged);
      // Each copy gets its own analytics clone, so changing the parameters or model of one proxy
      // leaves the other unchanged.
      RecordAnalytics = other.RecordAnalytics == null ? null : other.RecordAnalytics.Clone();
      mySymbolName = other.mySymbolName;
    }

    /// <summary>
    /// Create a new AnalyticsRecordProxy that refers to the same record as
    /// this proxy.  The new AnalyticsRecordProxy does not share the Analytics object
    /// so changing the analytics option of one proxy does not affect the other.
    /// </summary>
    /// <returns>A new clone AnalyticsRecordProxy</returns>
    public AnalyticsRecordProxy Clone()
    {
      return new AnalyticsRecordProxy(this);
    }

    /// <summary>
    /// Gets or sets the analytics object associated with this analytics recrod proxy.
    /// An analytics object is used to compute the analytic value of one or more of the
    /// fields in the strictly monitor record.
    /// </summary>
    public RecordAnalytics RecordAnalytics
    {
      get { return myRecordAnalytics; }
      set { SetRecordAnalytics(value); }
    }

    /// <summary>
    /// Gets or sets the name of the record analytics as a convenience for setting
    /// or resetting the analytic type.  If set to "", then the analytic type will
    /// be set to no analytic, effectively disabling new record analytic calculations.
    /// </summary>
    public string RecordAnalyticsName
    {
      get
      {
        if (RecordAnalytics == null) return "";
        return RecordAnalytics.Name;
      }
      set
      {
        // An empty or unknown name yields no template, which clears the analytics rather than
        // raising an error.
        RecordAnalyticsTemplate template = RecordAnalyticsManager.Instance[value];
        if (template == null)
        {
          SetRecordAnalytics(null);
        }
        else
        {
          // The template builds a fresh analytics object and assigns it back through
          // RecordAnalytics, so the old one is disposed.
          template.SetAnalyticsFor(this);
        }
      }
    }

    /// <summary>
    /// Returns the fields valid for the monitor record.  This
    /// property is provided to enable clients (e.g. a GUI app)
    /// to display the range of possible fields.
    /// </summary>
    public Av::RecordSuite.RecordField[] GetFields()
    {
      return RecordAnalyticsManager.Instance.CombinedRecordFields;
    }

    /// <summary>
    /// Read the value of specified record.  The value returned
    /// will be the base value of the record, unless the field is
    /// a Model field (analytics.name), or an Analytic
    /// input or output field, in which case the appropriate Model values are
    /// returned.
    /// </summary>
    /// <param name="field">The record field whose value is being read</param>
    /// <returns>The value of the field.  The dynamic type will be one of
    /// int, double, bool, string, or DateTime.  The actual dynamic type
    /// depends on the </returns>
    /// <remarks>The value of a field with an undefined value will
    /// be the object field.UndefinedValue or its boxed equivalent</remarks>
    public object ReadField(Av::RecordSuite.RecordField field)
    {
      // After dispose the proxy answers every field with that field's undefined value instead of
      // throwing.
      if (myInnerObject == null) return field.UndefinedValue;

      // ANALYTICS_NAME returns the model's own signature with its parameters, e.g.
      // "MyAnalytics(10,125)", not just the bare name.
      if (field == CommonAnalyticsRecordFields.ANALYTICS_NAME)
      {
        if (myRecordAnalytics == null) return "";
        return myRecordAnalytics.ExportSignature();
      }

      // ANALYTICS_SIGNATURE adds the symbol as well, e.g. "XXU2005[MyAnalytics(10,125)]".
      if (field == CommonAnalyticsRecordFields.ANALYTICS_SIGNATURE)
      {
        return ExportSignature();
      }

      if (myRecordAnalytics != null && myRecordAnalytics.IsOutputRecordField(field))
      {
        // Outputs are reported undefined unless the base record is Ok, so stale inputs never show
        // as computed values.
        if (myInnerObject.StatusCode != StatusCode.Ok)
        {
          return Value.GetUndefinedFor(field.FieldType);
        }
        return myRecordAnalytics.ReadField(field);
      }

      // Any field the model does not output, including its input fields, passes straight through
      // to the inner record.
      return myInnerObject.ReadField(field);
    }

    /// <summary>
    /// Read the value of specified record.  This method works just like the other
    /// ReadField method, except that the values of price fields are returned
    /// adjusted for the specified unit of measure.
    /// </summary>
    /// <param name="field">Th record field to read</param>
    /// <returns>The value of specified field</returns>
    public object ReadField(FieldWithUoM fieldUoM)
    {
      if (myInnerObject == null)
      {
        // With no field there is no undefined value to return, so NaN stands in for it.
        if (fieldUoM.recordField == null) { return double.NaN; }
        return fieldUoM.recordField.UndefinedValue;
      }

      if (fieldUoM.recordField == CommonAnalyticsRecordFields.ANALYTICS_NAME)
      {
        if (myRecordAnalytics == null) return "";
        return myRecordAnalytics.ExportSignature();
      }

      if (fieldUoM.recordField == CommonAnalyticsRecordFields.ANALYTICS_SIGNATURE)
      {
        return ExportSignature();
      }

      if (myRecordAnalytics != null && myRecordAnalytics.IsOutputRecordField(fieldUoM.recordField))
      {
        if (myInnerObject.StatusCode != StatusCode.Ok)
        {
          return Value.GetUndefinedFor(fieldUoM.recordField.FieldType);
        }
        return myRecordAnalytics.ReadField(fieldUoM.recordField);
      }

      // Unit-of-measure adjustment is only possible when the innermost non-proxy record supports
      // it; otherwise the plain value is returned unadjusted.
      RecordSuite.Record nonProxyRecord = ProxyKitSupport.ProxyRecord.FindBaseNonProxyRecord(myInnerObject);
      if (nonProxyRecord is RecordUoM)
      {
        return (nonProxyRecord as RecordUoM).ReadField(fieldUoM);
      }

      return myInnerObject.ReadField(fieldUoM.recordField);
    }

    /// <summary>
    /// Fired after one or more fields have changed value.  The
    /// client can use the changedFields list to determine if
    /// the record fields of interest have change and therefore
    /// update just those values that have changed.
    /// </summary>
    public event RecordSuite.FieldsChangedDelegate FieldsChangedEvent;

    /// <summary>
    /// Fired when the status code changes.
    /// </summary>
    public event StatusChanged StatusChangedEvent;

    /// <summary>
    /// The status of the record.  Normally the status is Av::StatusCode.Ok.
    /// if some problem exists with the record, the status code and description
    /// will be set to something indicating the nature of the problem.
    /// </summary>
    public Av::StatusCode StatusCode
    {
      get
      {
        if (myInnerObject == null)
        {
          return StatusCode.Downloading;
        }
        // Only an Ok snapshot defers to the analytics status; a live record, or one whose status
        // is not Ok, always reports its own status.
        if (myInnerObject.StatusCode == StatusCode.Ok && myInnerObject.IsSnapshot && RecordAnalytics != null)
        {
          return RecordAnalytics.StatusCode;
        }
        else
        {
          return myInnerObject.StatusCode;
        }
      }
    }

    /// <summary>
    /// An instance of a plug-in object that describes the status
    /// of the record in more detail.
    /// </summary>
    public StatusDescription StatusDescription
    {
      get
      {
        return new Av::Utility.SimpleStatusDescription(StatusCode);
      }
    }

    /// <summary>
    /// The user-recognized symbol name (for example "XXU2005" is the user recognized
    /// symbol name for the $XX contract maturing in September of 2005).
    /// </summary>
    public SymbolName SymbolName
    {
      get { return mySymbolName; }
    }


    /// <summary>
    /// Process notification of one or more changed analytic output field values
    /// </summary>
    /// <param name="changedFields">List of changed analytic output fields</param>
    private void OnAnalyticFieldsChanged(RecordAnalytics recordAnalytics, RecordSuite.RecordField[] changedFields)
    {
      // Within an inner change, analytic changes are held back and merged into one combined event;
      // only the latest batch is kept if several arrive.
      if (myInnerFieldsChangedInProgress)
      {
        myChangedAnalyticFields = changedFields;
      }
      else
      {
        OnFieldsChanged(changedFields);
      }
    }

    /// <summary>
    /// Process notification of one or more changed analytic output status changes
    /// </summary>
    /// <param name="s">Status source (analytics object)</param>
    private void OnAnalyticsStatusChanged(StatusSource source)
    {
      // Analytics status changes are passed on as this proxy's own, so listeners always receive
      // the proxy as the source.
      StatusChangedEvent?.Invoke(this);
    }

    private void OnFieldsChanged(RecordSuite.RecordField[] changedFields)
    {
      if (FieldsChangedEvent != null)
      {
        FieldsChangedEvent(this, changedFields);
      }
    }

    /// <summary>
    /// Process notification of one or more changed member (strictly monitor) record fields
    /// </summary>
    /// <param name="record">Member (strictly monitor) record that has changed fiels</param>
    /// <param name="changedFields">List of changed fields</param>
    public void OnInnerFieldsChanged(RecordSuite.Record record, RecordSuite.RecordField[] changedFields)
    {
      if (myRecordAnalytics != null)
      {
        // The flag must be set before the analytics run, so any outputs they recompute are
        // captured rather than raised as a separate event.
        myInnerFieldsChangedInProgress = true;
        myRecordAnalytics.OnBaseFieldsChanged(record, changedFields);
        // Merges the base changes with any captured analytic changes so subscribers get a single
        // event per update.
        Av::RecordSuite.RecordField[] totalChangedFields = InstrumentSuite.FieldDictionary.Combine(changedFields, myChangedAnalyticFields);
        // Reset before raising the event, so a handler that re-enters sees a clean state.
        myChangedAnalyticFields = null;
        myInnerFieldsChangedInProgress = false;
        OnFieldsChanged(totalChangedFields);   // Will be an empty array if no base fields are anlytic dependencies
      }
      else
      {
        OnFieldsChanged(changedFields);
      }
    }

    /// <summary>
    /// Process notification of one or more changed record status fields
    /// </summary>
    /// <param name="s">Record whose status has changed (base record to proxied Record)</param>
    public void OnInnerStatusChanged(StatusSource s)
    {
      if (myRecordAnalytics != null)
      {
        // With analytics present the proxy raises no status event itself; only the analytics'
        // StatusChangedEvent reaches subscribers.
        myRecordAnalytics.OnBaseStatusChanged(s);   // May provoke internal OnFieldsChanged()
      }
      else
      {
        StatusChangedEvent?.Invoke(this);
      }
    }

    /* ----------------------------------- Support for Analytics  -------------------------------------- */

    /// <summary>
    /// Return true if one or more of the analytic parameters, standard model
    /// parameters that can be displayed/edited on a computer screen, have
    /// been overridden by a parameter "what if" analysis.
    /// </summary>
    public bool HasWhatIf()
    {
      if (myRecordAnalytics != null && myRecordAnalytics.HasWhatIf())
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Export the signature of the analytics model.
    /// For example: "Analytics[MyAnalytics(10,125)]"
    /// </summary>
    /// <returns>The model signature for this proxied record</returns>
    public string ExportSignature()
    {
      if (myRecordAnalytics != null)
      {
        // A null symbol makes this throw; the symbol comes from the record's SYMBOL field at
        // construction.
        return SymbolName.Normalized + "[" + myRecordAnalytics.ExportSignature() + "]";
      }
      else
      {
        return SymbolName.Normalized;
      }
    }

    /// <summary>
    /// Get the values of the analytic model parameters.
    /// The values will be boxed as int, double, bool, string, or DateTime.
    /// The size of the array of parameter values will be the same as the
    /// size of the array of ParameterNames provided by the Template object.
    /// </summary>
    public object[] ParameterValues
    {
      get
      {
        if (myRecordAnalytics == null) return new object[0];
        return myRecordAnalytics.ParameterValues;
      }
    }

    /// <summary>
    /// Import a model signature described by the model name and a list of
    /// one or more string representations of the model input parameters.
    /// If the current analytics is not n the analyticsName,
    /// then the current model is changed to be the model with the given name.
    /// The model parameter strings are then assigned to  the model parameters
    /// based on the order of the strings given in analyticsParams.
    /// </summary>
    /// <param name="analyticsName">Record analytic name</param>
    /// <param name="analyticsParams">Parameter name/values</param>
    /// <param name="errText">Error description</param>
    /// <returns>True if successful, false if some error occured while parsing strings</returns>
    /// <remarks>Successful import of the string values means that all of the output
    /// values of the analytic model may differ after assigning the new params.
    /// Any observers attached to the analytics model will be notified that all outputs
    /// have changed.</remarks>
    public bool ImportSignature(string analyticsName, string[] analyticsParams, out string errText)
    {
      // Matched without regard to case, so changing only the case of the name keeps the current
      // model and its parameters.
      if (analyticsName.ToUpper() != RecordAnalyticsName.ToUpper())
        RecordAnalyticsName = analyticsName;
      // Checked again after the switch because an unknown name leaves no analytics; that case
      // counts as success with no error text.
      if (RecordAnalytics != null)
      {
        return RecordAnalytics.ImportSignature(analyticsParams, out errText);
      }
      errText = "";
      return true;
    }

    /// <summary>
    /// Import a model signature described by the model name and parameter values.
    /// </summary>
    /// <param name="modelSignature">The model signature in the standard form: "Model[Name(p1,p2)]"</param>
    /// <param name="errText">Error description</param>
    /// <returns>True if successful, false if some error occured while parsing strings</returns>
    /// <remarks>Successful import of the string values means that all of the output
    /// values of the analytic model may differ after assigning the new params.
    /// Any observers attached to the analytics model will be notified that all outputs
    /// have changed.</remarks>
    public bool ImportSignature(string analyticsSignature, out string errText)
    {
      Param.NotNull(analyticsSignature);
      // Reached only if Param.NotNull returns on null instead of throwing.
      if (analyticsSignature == null)
      {
        errText = "Model signature is not set (null)";
        return false;
      }
      string tag, name;
      string[] sigParams;
      AnalyticsSignatureParser parser = new AnalyticsSignatureParser(analyticsSignature);
      // The parsed tag is ignored; only the name and parameters are used.
      if (!parser.ExtractRecordSignature(out tag, out name, out sigParams))
      {
        errText = "Error parsing analytics record signature";
        return false;
      }
      return ImportSignature(name, sigParams, out errText);
    }

    /// <summary>
    /// Determine if the analytics of this proxy record have the same signature
    /// by comparing the analytic name and parameter values.
    /// </summary>
    /// <param name="analyticsName">Record analytics name proposed</param>
    /// <param name="analyticsParams">Array of analytics parameter values proposed</param>
    /// <returns>True if the proxy record has the same analytics as that proposed.</returns>
    public bool IsEqualSignature(string analyticsName, string[] analyticsParams)
    {
      if (analyticsName.ToUpper() != RecordAnalyticsName.ToUpper()) return false;
      // Matching names with no analytics means both are empty, so any parameters count as equal.
      if (RecordAnalytics == null) return true;
      return RecordAnalytics.IsEqualSignature(analyticsName, analyticsParams);
    }

    /* -------- Support for ProxyKit  ------- */

    /// <summary>
    /// The fully resolved base record that the proxied record is encapsulating.  There
    /// may be an arbitrary number of nested proxies of record up to but not including the
    /// base record.
    /// </summary>
    internal Av::RecordSuite.Record BaseRecord
    {
      get { return myInnerObject; }
    }

    /* -------- Support for serialization  ------- */

    /// <summary>
    /// Dispose the object.  This method is part of the RefCountedImpl
    /// framework for managing the lifetime of objects.
    /// </summary>
    protected override void dispose()
    {
      // Analytics are cleared first so their handlers are detached and they are disposed while the
      // inner record still exists.
      ClearRecordAnalytics();
      if (myInnerObject != null)
      {
        // Removing a new delegate still unsubscribes, because delegates built from the same method
        // and target compare equal.
        myInnerObject.FieldsChangedEvent -= new RecordSuite.FieldsChangedDelegate(OnInnerFieldsChanged);
        myInnerObject.StatusChangedEvent -= new StatusChanged(OnInnerStatusChanged);
        myInnerObject.DecrementRefCount();
        myInnerObject = null;
      }
    }

    /// <summary>
    /// Set/clear the Model Analytics for this proxied record.
    /// </summary>
    /// <param name="recordAnalytics">The new Analytics object, or null to disable analytics</param>
    private void SetRecordAnalytics(RecordAnalytics recordAnalytics)
    {
      // The previous analytics are always disposed, even when the new one is null.
      ClearRecordAnalytics();

      if (recordAnalytics != null)
      {
        this.myRecordAnalytics = recordAnalytics;
        this.myRecordAnalytics.AnalyticFieldsChangedEvent += new AnalyticFieldsChangedDelegate(OnAnalyticFieldsChanged);
        this.myRecordAnalytics.StatusChangedEvent += new StatusChanged(OnAnalyticsStatusChanged);
        // Presents every base field plus ANALYTICS_NAME as changed, so the new model computes from
        // the full current record.
        Av::RecordSuite.RecordField[] fields = InstrumentSuite.FieldDictionary.Combine(myInnerObject.GetFields(), new Av::RecordSuite.RecordField[] { CommonAnalyticsRecordFields.ANALYTICS_NAME });
        myRecordAnalytics.OnBaseFieldsChanged(myInnerObject, fields);

      }
      // Raised whether analytics were set or cleared, so views refresh the model name column.
      OnFieldsChanged(new Av::RecordSuite.RecordField[] { CommonAnalyticsRecordFields.ANALYTICS_NAME });
    }

    /// <summary>
    /// Disable the current Analytics object for this proxied record (if any) to release any
    /// resources that are no longer used.
    /// </summary>
    private void ClearRecordAnalytics()
    {
      if (myRecordAnalytics == null) return;
      myRecordAnalytics.AnalyticFieldsChangedEvent -= new AnalyticFieldsChangedDelegate(OnAnalyticFieldsChanged);
      myRecordAnalytics.StatusChangedEvent -= new StatusChanged(OnAnalyticsStatusChanged);
      myRecordAnalytics.Dispose();
      myRecordAnalytics = null;
    }

    /* -------- Support for Record Analytics ------- */
    private bool myInnerFieldsChangedInProgress;
    private Av::RecordSuite.RecordField[] myChangedAnalyticFields;
  }
}
