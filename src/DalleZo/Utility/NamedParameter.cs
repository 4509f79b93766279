using System;
using CommonUtility;

namespace DalleZo.Utility
{
	/// <summary>
	/// Holds one named value of a fixed NamedParameterType, kept boxed in an object. Conversion to
	/// and from text is delegated to the type object. The nested subclasses add typed Value and
	/// SafeValue accessors, and Index stays as given at construction (-1 for the subclasses) until
	/// NamedParameterList records the list position.
	/// </summary>
	public class NamedParameter
	{
    private string myName;
    private int myIndex;
    private NamedParameterType myParameterType;
    private object myValue;

    public string Name => myName;

    public NamedParameterType ParameterType => myParameterType;

    public int Index => myIndex;

    /// <summary>
    /// The setter stores the object as given, without converting it or checking it against
    /// ParameterType.
    /// </summary>
    public object ObjValue
    {
      get => myValue;
      [ParametersChecked]
      set => myValue = value;
    }

    /// <summary>
    /// The getter's text can be fed back to the setter. Most types write null as "." and parse "."
    /// back to null, and Param.NotNull guards the setter against a null string.
    /// </summary>
    public string StrValue
		{
      get => myParameterType.ToString( myValue);
      set
			{
				Param.NotNull( value);
        myValue = myParameterType.Parse( value);
				return;
			}
		}
    /// <summary>
    /// This differs from StrValue only in the getter: a null value (and, for doubles, NaN) becomes
    /// an empty string instead of ".".
    /// </summary>
    public string RtdValue
		{
      get => myParameterType.ToRtdString( myValue);
      [ParametersChecked]
      set => myValue = myParameterType.Parse( value);
		}

    public bool IsNull => this.myValue == null;

    public void Clear()
		{
      this.myValue = null;
		}
		/// <summary>
		/// Replaces the value with the type's default, which is false, 0, NaN, DateTime.MinValue or
		/// the empty string.
		/// </summary>
		public void SetSafeValue()
		{
      this.myValue = this.myParameterType.SafeValue;
		}
    public class Bool : NamedParameter
		{
      public Bool( string name) : 						  base( name, -1, NamedParameterType.Bool) {}
      /// <summary>
      /// Unboxing a null value throws, so a parameter that may be cleared should be read through
      /// SafeValue.
      /// </summary>
      public bool Value
      {
        get => (bool) this.ObjValue;
        set => ObjValue = value;
      }
      /// <summary>
      /// SafeValue returns the type's default when the value is null, and the stored value
      /// otherwise.
      /// </summary>
      public bool SafeValue => (bool) (this.IsNull ? this.ParameterType.SafeValue : this.ObjValue);
    }
		public class Int : NamedParameter
		{
      public Int( string name) : 						  base( name, -1, NamedParameterType.Int) {}
      public int Value
      {
        get => (int) this.ObjValue;
        set => ObjValue = value;
      }
      public int SafeValue => (int) (this.IsNull ? this.ParameterType.SafeValue : this.ObjValue);
    }
    public class Double : NamedParameter
		{
      public Double( string name) :           base( name, -1, NamedParameterType.Double) {}
      public double Value
      {
        get => (double) this.ObjValue;
        set => ObjValue = value;
      }
      public double SafeValue => (double) (this.IsNull ? this.ParameterType.SafeValue : this.ObjValue);
    }
    /// <summary>
    /// Inside NamedParameter this nested class hides System.DateTime, which is why the system type
    /// is spelled out in full here.
    /// </summary>
    public class DateTime : NamedParameter
		{
      public DateTime( string name) :  base( name, -1, NamedParameterType.DateTime) {}
      public System.DateTime Value
      {
        get => (System.DateTime) this.ObjValue;
        set => ObjValue = value;
      }
      public System.DateTime SafeValue => (System.DateTime) (this.IsNull ? this.ParameterType.SafeValue : this.ObjValue);
    }
    public class Text : NamedParameter
		{
      public Text( string name) : 						  base( name, -1, NamedParameterType.Text) {}
      public string Value
      {
        get => (string) this.ObjValue;
        set => ObjValue = value;
      }
      public string SafeValue => (string) (this.IsNull ? this.ParameterType.SafeValue : this.ObjValue);
    }


    public NamedParameter( string name, int index, NamedParameterType paramType)
		{
			this.myName = name;
			this.myIndex = index;
			this.myParameterType = paramType;
			this.myValue = null;
		}

    public NamedParameter( string name, int index, NamedParameterType paramType, object objValue)
		{
			this.myName = name;
			this.myIndex = index;
			this.myParameterType = paramType;
			this.myValue = objValue;
		}

    /// <summary>
    /// AddParameter calls this to record the parameter's position in the list before adding it.
    /// </summary>
    internal void setIndex( int index)
    {
      this.myIndex = index;
    }
  }
}
