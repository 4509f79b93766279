namespace DalleZo.Avalanche.PlugIn
{
  using System;
  using CommonUtility;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using System.Text;
  using System.Globalization;
  using RecordSuite = DalleZo.Avalanche.RecordSuite;
  using Util = DalleZo.Utility;
  using Av = DalleZo.Avalanche;
  using TimeSeriesSuite = DalleZo.Avalanche.TimeSeriesSuite;
  using ModelSuite = DalleZo.Avalanche.PlugIn;
  using InstrumentSuite = DalleZo.Avalanche.InstrumentSuite;

  /// <summary>
  /// Base class of all Analytics implementations.
  /// </summary>
  public abstract class RecordAnalytics : StatusSource, IDisposable
  {
    /// <summary>
    /// Initialize a RecordAnalytics object.
    /// </summary>
    /// <param name="baseRecord">The record upon which this analytics object
    /// is to operate.  Normally, the client should use the RecordModelTemplate
    /// method GetAnalyticRecordProxy() to associate an analytics object with its
    /// base record.
    /// </param>
    public RecordAnalytics(RecordSuite.Record baseRecord, RecordAnalyticsTemplate parent)
    {
      // The base record is not stored; a subclass must keep it if it needs it.
      myParent = parent;
    }

    /// <summary>
    /// Copy constructor
    /// </summary>
    protected RecordAnalytics(RecordAnalytics other)
    {
      this.myParent = other.myParent;
    }

    /// <summary>
    /// Create a new Analytics object of this same type and with the same parameter values.
    /// The new analytics object will also observe any changes to changes to myRecord,
    /// but otherwise is unaffected by changes to this analytics object.
    /// </summary>
    /// <returns>A new analytics object of the same type</returns>
    public abstract RecordAnalytics Clone();

    /// <summary>
    /// Called when one or more fields of the base record have changed.
    /// </summary>
    /// <param name="baseRecord">The base record whose fields have changed</param>
    /// <param name="changedFields">List of changed fields</param>
    public abstract void OnBaseFieldsChanged(RecordSuite.Record baseRecord, RecordSuite.RecordField[] changedFields);

    /// <summary>
    /// Called when the status of the base record has changed.
    /// </summary>
    /// <param name="s">The base record whose status has changed</param>
    public abstract void OnBaseStatusChanged(StatusSource s);

    /// <summary>
    /// Gets the names of the model input parameters.
    /// </summary>
    public string[] ParameterNames
    {
      get { return myParent.ParameterNames; }
    }

    /// <summary>
    /// Gets the value domians of the model input parameters.
    /// </summary>
    public Util.ValueDomain[] ParameterDomains
    {
      get { return myParent.ParameterDomains; }
    }

    /// <summary>
    /// Gets or sets the values of the model input parameters.
    /// The values will be boxed int, double, bool, string, or DateTime values.
    /// </summary>
    public object[] ParameterDefaultValues
    {
      get { return myParent.ParameterDefaultValues; }
      set { myParent.ParameterDefaultValues = value; }
    }

    /// <summary>
    /// Gets or sets the values of the model input parameters.
    /// The values will be boxed int, double, bool, string, or DateTime values.
    /// </summary>
    public virtual object[] ParameterValues
    {
      get
      {
        return new object[0];
      }
      set
      {
        // The base model has no parameters, so only an empty array is accepted.
        Param.Check(value.Length == 0);
      }
    }

    /// <summary>
    /// Returns true if the specified record analytic supports one or more "what if" parameter overrides.
    /// </summary>
    public bool HasWhatIf()
    {
      return myParent.HasWhatIf();
    }

    /// <summary>
    /// Show a "what if" dialog for analytics that support such overrides of their input
    /// parameters.  This method takes no parameters and will show a modal dialog at the
    /// center of the screen, etc.
    /// </summary>
    public void WhatIf()
    {
      myParent.WhatIf();
    }

    /// <summary>
    /// Show a "what if" dialog for analytics that support such overrides of their input
    /// parameters.  This method will show a dialog near the specified record proxy.
    /// </summary>
    /// <param name="recordProxy"></param>
    public void WhatIf(AnalyticsRecordProxy recordProxy)
    {
      myParent.WhatIf(recordProxy);
    }

    /// <summary>
    /// Export the signature of the analytics model, which provides the hints
    /// to the proxying Analytics Record Proxy as to how to construct a
    /// proxyied current analytic record containing the correct analytic.
    /// For example: "Analytics[MyAnalytics(10,125)]"
    /// </summary>
    /// <returns>The model signature</returns>
    public virtual string ExportSignature()
    {
      System.Text.StringBuilder sb = new StringBuilder(Name);
      object[] paramValues = ParameterValues;
      // Without parameters the signature is just the name; with them it becomes "Name(10,125)". A
      // null value leaves an empty slot, as in "Name(10,)".
      if (paramValues.Length != 0)
      {
        sb.Append("(");
        for (int i = 0; i < paramValues.Length; i++)
        {
          if (i > 0) { sb.Append(","); }
          if (paramValues[i] != null)
          {
            sb.Append(InvariantString(paramValues[i]));
          }
        }
        sb.Append(")");
      }
      return sb.ToString();
    }

    /// <summary>
    /// Import a model signature described by the model name and parameter
    /// values.  This method will restore the model parameter values that
    /// were saved in a previous model signature.  This method is mostly used
    /// by a plugin framework to restore saved model signatures.  Client code
    /// should normally create a model instance and initialize it with useful
    /// model input parameters using the normal constructor.
    /// </summary>
    /// <param name="modelParams">The model input parameters, in string format</param>
    /// <param name="errText">Error description</param>
    /// <returns>True if successful, false if some error occured while parsing strings</returns>
    /// <remarks>Successful import of the string values means that all of the output
    /// values of the analytic model may differ after assigning the new parss.
    /// Any observers attached to the analytics model will be notified that all outputs
    /// have changed.</remarks>
    public virtual bool ImportSignature(string[] strParams, out string errText)
    {
      string[] paramArray = FixedParameters(strParams);
      if (!ImportParameters(paramArray, out errText))
      {
        return false;
      }
      return true;
    }

    private string[] FixedParameters(string[] strParams)
    {
      int suppliedLength = strParams.Length;
      int actualLength = ParameterNames.Length;
      // The result always has one slot per parameter name: extra supplied values are dropped and
      // missing or null ones take their defaults. With 3 names and ["5"], the result is ["5",
      // default1, default2].
      string[] paramArray = new string[ParameterNames.Length];
      if (suppliedLength >= actualLength)
      {
        for(int i = 0; i < actualLength; ++i)
        {
          // Assumes ParameterDefaultValues has an entry for each name; a null default throws here.
          paramArray[i] = strParams[i] != null ? strParams[i] : InvariantString(ParameterDefaultValues[i]);
        }
      }
      else
      {
        for (int i = 0; i < suppliedLength; ++i)
        {
          paramArray[i] = strParams[i] != null ? strParams[i] : InvariantString(ParameterDefaultValues[i]);
        }
        for (int i = suppliedLength; i < actualLength; ++i)
        {
          paramArray[i] = InvariantString(ParameterDefaultValues[i]);
        }
      }
      return paramArray;
    }

    private static string InvariantString(object value)
    {
      IFormattable formattable = value as IFormattable;
      return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
    }

    /// <summary>
    /// Return true if param values have the same signature as this record analytics.
    /// </summary>
    public bool IsEqualSignature(string sigName, string[] sigParams)
    {
      if (sigName.ToUpper() != Name.ToUpper()) return false;
      // With defaults in use, an empty parameter list counts as equal without converting anything.
      if (IsUsingDefaultParameters && sigParams.Length == 0) { return true; }
      // Slow generic method.  Override in derived class if possible.
      object[] paramArray;
      string errText;
      if (!ConvertParameters(sigParams, out paramArray, out errText)) { return false; }
      object[] values = ParameterValues;
      // Sizes can differ because the supplied parameters are not padded with defaults here as they
      // are on import.
      if (paramArray.Length != values.Length) { return false; }
      for (int i = 0; i < paramArray.Length; ++i)
      {
        // object.Equals compares boxed values, so a double 10.0 equals a parsed "10", but an int
        // 10 does not.
        if (!object.Equals(paramArray[i], values[i]))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Convert an array of parameter values.
    /// </summary>
    /// <param name="strParams">Contains the parameter values as strings.</param>
    /// <param name="errText">Error description</param>
    /// <returns>True if successful, false if some error occured while parsing strings</returns>
    /// <remarks>Successful import of the string values means that all of the output
    /// values of the analytic model may differ after assigning the new params.
    /// Any observers attached to the analytics model will be notified that all outputs
    /// have changed.</remarks>
    protected bool ImportParameters(string[] strParams, out string errText)
    {
      object[] paramArray;
      if (!ConvertParameters(strParams, out paramArray, out errText))
      {
        return false;
      }
      // Values are stored only after every string has converted, so a bad value leaves the old
      // parameters untouched.
      ParameterValues = paramArray;
      errText = "";
      return true;
    }

    /// <summary>
    /// Helper method for converting a signle parameter from its string serialization.
    /// </summary>
    /// <param name="strValue">Value serialized as a string</param>
    /// <param name="domain">ValueDomain to use when converting the string value to an object value</param>
    /// <param name="objValue">Boxed (object) converted value</param>
    /// <returns>True if conversion is successful, false if the converion failed because it was not valid</returns>
    protected virtual bool ConvertParameter(string strValue, Util.ValueDomain domain, out object objValue)
    {
      objValue = null;
      // Blank strings always fail, even for string parameters.
      if (string.IsNullOrWhiteSpace(strValue)) return false;
      try
      {
        if (domain.ValueType == typeof(double))
        {
          // double.Parse uses the invariant culture, so the decimal separator does not depend
          // on the machine's locale.
          double value = double.Parse(strValue, CultureInfo.InvariantCulture);
          string errText;
          if (!domain.CheckValue(value, out errText))
          {
            return false;
          }
          objValue = value;
          return true;
        }
        else if (domain.ValueType == typeof(string))
        {
          string errText;
          if (!domain.CheckValue(strValue, out errText))
            return false;
          objValue = strValue;
          return true;
        }
        else
        {
          // Only double and string parameters are supported; any other type fails conversion.
          return false;
        }
      }
      catch
      {
        // Parse format and overflow errors become a plain false result, with no message.
        return false;  // Just assume any exception is a bad parameter value
      }
    }

    /// <summary>
    /// Helper method for converting parameter values from their string serialization.
    /// </summary>
    /// <param name="strValues">Values serialized as string</param>
    /// <param name="errText">If failed, contains an error description</param>
    /// <returns>True if successful</returns>
    protected bool ConvertParameters(string[] strValues, out object[] objValues, out string errText)
    {
      objValues = new object[strValues.Length];
      Util.ValueDomain[] domains = ParameterDomains;
      // Assumes the domains cover every supplied string; more strings than domains throws.
      for (int i = 0; i < strValues.Length; i++)
      {
        if (!ConvertParameter(strValues[i], domains[i], out objValues[i]))
        {
          errText = "Invalid value " + strValues[i] + " for parameter " + ParameterNames[i];
          return false;
        }
      }
      errText = "";
      return true;
    }

    /// <summary>
    /// Fired after one or more fields have changed value.  The
    /// client can use the changedFields list to determine if
    /// the record fields of interest have change and therefore
    /// update just those values that have changed.
    /// </summary>
    public event AnalyticFieldsChangedDelegate AnalyticFieldsChangedEvent;

    /// <summary>
    /// Fired when the status code changes.
    /// </summary>
    public event StatusChanged StatusChangedEvent;

    /// <summary>
    /// Subclass must call this method to notify observers that
    /// record fields have changed from their previous values.
    /// </summary>
    protected void OnAnalyticFieldsChanged(RecordSuite.RecordField[] changedFields)
    {
      if (AnalyticFieldsChangedEvent != null)
      {
        AnalyticFieldsChangedEvent(this, changedFields);
      }
    }

    /// <summary>
    /// Subclass must call this method to notify observers that
    /// record fields have changed from their previous values.
    /// </summary>
    protected void OnAnalyticFieldsChanged()
    {
      // With no list given, every output field is reported as changed.
      OnAnalyticFieldsChanged(OutputRecordFields);
    }

    /// <summary>
    /// Release any resources consumed by the model.  This method is part of the
    /// IDisposable framework for handling the lifetime of objects.
    /// </summary>
    public virtual void Dispose()
    {
    }

    /* The following are implementations of the Av::RecordSuite.Record read-only interface
     * that is needed to make a model work with the RecordModelProxy class. 
     */

    /// <summary>
    /// Read the value of specified record.  The value returned
    /// will be the base value of the record.
    /// </summary>
    /// <param name="field">The record field whose value is
    /// being read.</param>
    /// <returns>The value of the field.</returns>
    public object ReadField(RecordSuite.RecordField field)
    {
      // Matched by name only, so a different field object with the same name still reads the
      // output.
      RecordSuite.RecordField fld = myParent.GetCompatibleRecordField(field);
      if (fld != null)
      {
        return ReadOutputField(fld);
      }
      // Fields the model does not output read as null, not as their undefined value.
      return null; ;
    }

    protected object ReadInputField(RecordSuite.Record baseRecord, Av::RecordSuite.RecordField field)
    {
      return baseRecord.ReadField(field);
    }

    protected object ReadInputPriceAsDouble(RecordSuite.Record baseRecord, Av::RecordSuite.RecordField field)
    {
      object obj = ReadInputField(baseRecord, field);
      if (obj is double) return obj;
      if (!(obj is Price)) return null;
      // The field is read a second time here, so the value unboxed can differ from the one
      // type-checked above.
      Price price = (Price)ReadInputField(baseRecord, field);
      if (price.IsUndefined()) return null;
      return (double)price;
    }

    protected object ReadInputIntAsDouble(RecordSuite.Record baseRecord, Av::RecordSuite.RecordField field)
    {
      object obj = ReadInputField(baseRecord, field);
      if (obj == null) { return null; }
      // A non-int value throws here; only null is treated as missing.
      int intVal = (int)obj;
      if (Value.IsUndefined(intVal)) return null;
      return (double)intVal;
    }

    protected bool IsEquityOption(RecordSuite.Record baseRecord)
    {
      InstrumentType type = (InstrumentType)baseRecord.ReadField(Av::RecordSuite.StandardRecordFields.TYPE);
      if (type == null) return false;
      return type.IsEquityOption();
    }

    protected bool IsFutureOption(RecordSuite.Record baseRecord)
    {
      InstrumentType type = (InstrumentType)baseRecord.ReadField(Av::RecordSuite.StandardRecordFields.TYPE);
      if (type == null) return false;
      return type.IsFutureOption();
    }

    protected bool IsIndexOption(RecordSuite.Record baseRecord)
    {
      InstrumentType type = (InstrumentType)baseRecord.ReadField(Av::RecordSuite.StandardRecordFields.TYPE);
      if (type == null) return false;
      return type.IsIndexOption();
    }
    
    protected bool IsOption(RecordSuite.Record baseRecord)
    {
      InstrumentType type = (InstrumentType)baseRecord.ReadField(Av::RecordSuite.StandardRecordFields.TYPE);
      if (type == null) return false;
      return type.IsOption;
    }

    protected bool IsPutOption(RecordSuite.Record baseRecord)
    {
      if (!IsOption(baseRecord)) return false;
      // Assumes IS_PUT holds a bool for every option; a null value throws.
      bool isPut = (bool)baseRecord.ReadField(Av::RecordSuite.StandardRecordFields.IS_PUT);
      return isPut;
    }

    protected bool IsCallOption(RecordSuite.Record baseRecord)
    {
      if (!IsOption(baseRecord)) return false;
      bool isPut = (bool)baseRecord.ReadField(Av::RecordSuite.StandardRecordFields.IS_PUT);
      return !isPut;
    }

    /// <summary>
    /// Read the value of the specified output field
    /// </summary>
    /// <param name="field">ModelField, must be one of OutputFields</param>
    /// <returns>The value of the record field</returns>
    protected abstract object ReadOutputField(RecordSuite.RecordField field);

    /* Other const properties. */

    /// <summary>
    /// Gets the record analytics template associated with this particular
    /// record analytics instance.  The template is a singleton object
    /// that defines the behavior of analytics for the proxy record.
    /// </summary>
    public RecordAnalyticsTemplate Template
    {
      get { return myParent; }
    }

    /// <summary>
    /// Gets the unique name of the record analytics object.
    /// </summary>
    public string Name
    {
      get { return myParent.Name; }
    }

    /// <summary>
    /// Gets an array of fields that are necessary to perform this analytic calculation.
    /// </summary>
    public Av::RecordSuite.RecordField[] InputRecordFields
    {
      get
      {
        return myParent.InputRecordFields;
      }
    }

    /// <summary>
    /// Gets the status code of the record analytic calculation.
    /// Normally the status is Av::StatusCode.Ok.
    /// If some problem exists with the record analytic calculation,
    /// the status will be something indicating the nature of the problem.
    /// </summary>
    public abstract StatusCode StatusCode
    {
      get;
    }

    /// <summary>
    /// Gets an array of fields that are the results of this analytic calculation.
    /// </summary>
    public Av::RecordSuite.RecordField[] OutputRecordFields
    {
      get
      {
        return myParent.OutputRecordFields;
      }
    }

    /// <summary>
    /// An instance of a plug-in object that describes the status
    /// of the record analytic calculation in more detail in terms
    /// of an image icon and description text.
    /// </summary>
    public StatusDescription StatusDescription
    {
      get
      {
        return new Av::Utility.SimpleStatusDescription(StatusCode);
      }
    }

    /// <summary>
    /// Fire the StatusChanged event if the StatusCode has changed since the last time
    /// we fired the status changed event.
    /// </summary>
    protected void FireStatusChanged()
    {
      Av::StatusCode currStatusCode = StatusCode;
      // Fires only when the status actually changes. The starting value is Downloading, so the
      // first call that reports Downloading fires nothing.
      if (currStatusCode != myPrevStatusCode)
      {
        myPrevStatusCode = currStatusCode;
        StatusChangedEvent?.Invoke(this);
      }
    }
    private Av::StatusCode myPrevStatusCode = Av::StatusCode.Downloading;

    protected virtual bool IsUsingDefaultParameters { get { return false; } }

    /// <summary>
    /// Return true if this field is known to the model as an input to the analytics calculation
    /// </summary>
    /// <param name="field"></param>
    /// <returns>True if the field is known to the analytics model as a region of its base record</returns>
    public bool IsInputRecordField(RecordSuite.RecordField field)
    {
      return myParent.IsInputRecordField(field);
    }

    /// <summary>
    /// Return true if this field is known to the model as an output of the analytics calculation.
    /// The Read(recordField) method can be used only for record fields that are known output fields
    /// </summary>
    /// <param name="field"></param>
    /// <returns>True if the field is known to the analytics model</returns>
    public bool IsOutputRecordField(RecordSuite.RecordField field)
    {
      return myParent.IsOutputRecordField(field);
    }

    private RecordAnalyticsTemplate myParent;
  }
}
