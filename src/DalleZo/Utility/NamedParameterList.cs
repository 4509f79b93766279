using System;
using System.Text;
using System.Collections;
using System.Globalization;
using CommonUtility;

namespace DalleZo.Utility
{
	/// <summary>
	/// Ordered set of NamedParameters that a subclass registers, looked up by name without regard
	/// to case. ToString writes the values separated by commas, optionally as name=value, using
	/// each parameter's StrValue. Parse reads that form back. Named entries set the matching
	/// parameter, and an unnamed entry fills the position after the last one set, so positional and
	/// named entries can be mixed.
	/// </summary>
	public abstract class NamedParameterList
	{
    /// <summary>
    /// myArray keeps insertion order, which is each parameter's Index. myHash maps the invariant
    /// upper-cased name to the same object.
    /// </summary>
    private ArrayList myArray = new ArrayList();
    private Hashtable myHash = new Hashtable();

		protected void AddParameterList( params NamedParameter[] pList)
		{
			Param.NotNull( pList);
			foreach ( NamedParameter p in pList)
				AddParameter( p);
			return;
		}
		protected void AddParameter( NamedParameter parameter)
		{
			Param.NotNull( parameter);
			if ( Contains( parameter.Name))
				throw new NamedParameterException( "Parameter name already in use");
      // The index is taken from the count before adding, so it always equals the parameter's
      // position in myArray.
      parameter.setIndex( this.myArray.Count);
      this.myArray.Add( parameter);
      this.myHash.Add( parameter.Name.ToUpper( CultureInfo.InvariantCulture), parameter);
			return;
		}
		protected void AddParameter( string name, NamedParameterType type, object value)
		{
			Param.NotNull( name, type);
      // The index given here is overwritten by setIndex in AddParameter with the same value.
      NamedParameter p = new NamedParameter( name, myArray.Count, type, value);
			AddParameter( p);
			return;
		}
		public bool Contains( string paramName)
		{
			Param.NotNull( paramName);
      return this.myHash.Contains( paramName.ToUpper( CultureInfo.InvariantCulture));
		}
		public override string ToString()
		{
			return ToString( false);
		}
    /// <summary>
    /// With Bool A=true and Int B=5, this yields "T,5", or "A=T,B=5" when names are listed.
    /// Param.Check rejects any value text that contains a comma, equals sign, quote or newline.
    /// </summary>
    [ParametersChecked]
    public string ToString( bool listNames)
    {
      StringBuilder sb = new StringBuilder();
      bool isFirst = true;
      foreach ( NamedParameter np in this.myArray)
      {
        if ( isFirst)
          isFirst = false;
        else
          sb.Append( @",");
        if ( listNames)
        {
          sb.Append( np.Name);
          sb.Append( "=");
        }
        string strValue = np.StrValue;
        Param.Check( NamedParameterUtility.IsStrValueValid( strValue));
        sb.Append( strValue);
      }
      return sb.ToString();
    }

		/// <summary>
		/// The split on commas happens before any value is decoded, which is why Text values escape
		/// commas. For parameters A, B and C, "B=1,2" sets B and then puts 2 into C, while "5,C=T"
		/// sets A and then C. An empty string sets the first parameter from "", which is null for
		/// most types and an empty string for Text.
		/// </summary>
		public void Parse( string strValues)
		{
			Param.NotNull( strValues);

			int paramIndex = 0;
      string[] pList = strValues.Split( @",".ToCharArray());
			foreach ( string pString in pList)
				parsePart( pString, ref paramIndex);
		}

		private void parsePart( string s, ref int paramIndex)
		{
			string name;
			string value;
			extractNameValue( s, out name, out value);
			if ( name != null)
			{
				parseNamed( name, value, ref paramIndex);
				return;
			}
			parseUnnamed( value, ref paramIndex);
		}
		/// <summary>
		/// The text is split at the first '=', and text without one counts as an unnamed value.
		/// </summary>
		private void extractNameValue( string s, out string name, out string value)
		{
			int equalIndex = s.IndexOf( '=');
			if ( equalIndex >= 0)
			{
				name = s.Substring( 0, equalIndex);
				value = s.Substring( equalIndex + 1);
				return;
			}
			name = null;
			value = s;
		}
    private void parseNamed( string name, string value, ref int paramIndex)
		{
			// The name is upper-cased with the same invariant culture used when the parameter was
			// added, so "abc=" finds a parameter registered as "Abc".
			NamedParameter p = this.myHash[name.ToUpper( CultureInfo.InvariantCulture)] as NamedParameter;
			p.StrValue = value;
			paramIndex = p.Index + 1;
		}
    private void parseUnnamed( string value, ref int paramIndex)
    {
      NamedParameter p = myArray[ paramIndex] as NamedParameter;
      p.StrValue = value;
      paramIndex = p.Index + 1;
    }
  }
}
