/*
 * Converts strings to enum values by declared or alternative field names, keeps named values in a
 * string-keyed map that can be nested and round-tripped as XML, and lets any IFormatter carry a
 * HierarchicalXmlFormatter. NamedValues stores everything in one Hashtable, and its AsXml property
 * passes the whole map through HierarchicalXmlFormatter in both directions. HierarchicalAdapter
 * chooses its path once, at construction. If the given formatter is already a
 * HierarchicalXmlFormatter, it is used directly. Otherwise, on read, a HierarchicalXmlFormatter is
 * deserialized from the stream; on write, a new one is filled between BeginWrite and EndWrite and
 * then serialized into the stream.
 */
using System;
using System.Collections;
using BindingFlags = System.Reflection.BindingFlags;
using FieldInfo = System.Reflection.FieldInfo;
using System.IO;
using System.Runtime.Serialization;
using System.Reflection;
using System.Reflection.Emit;
using System.Xml.Serialization;
using FormatterServices = System.Runtime.Serialization.FormatterServices;
using UnitTestAttribute = DalleZo.Utility.UnitTests.UnitTestAttribute;
using CommonUtility;
using BitConverter = System.BitConverter;

namespace DalleZo.Utility.Serialization
{
	// custom attributes to control automatic deserialization to newly add Ilist.Add 
	// or IDictionary.Add constructs.
	[AttributeUsage( AttributeTargets.Class | AttributeTargets.Field )]
	public class SerializeAsIList : Attribute
	{
		public SerializeAsIList()
		{
		}
	};

	[AttributeUsage( AttributeTargets.Class | AttributeTargets.Field )]
	public class SerializeAsIDictionary : Attribute
	{
		public SerializeAsIDictionary()
		{
		}
	};

	[AttributeUsage( AttributeTargets.Field )]
	public class AlternativeNameAttribute : Attribute
	{
		private string myName;
		public AlternativeNameAttribute( string name )
		{
			myName = name;
		}
		public  string Name
		{ get { return myName; } }
	}
		
	public class StringToEnum
	{

		/// <summary>
		/// Scans the enum's public static fields and returns the first one whose declared name or
		/// AlternativeNameAttribute name equals s exactly (case-sensitive). If none matches, it
		/// falls back to Enum.Parse, which also accepts numeric strings such as "2". If that fails
		/// too, it throws an ArgumentException that names both the string and the type.
		/// </summary>
		public static object Convert( string s, Type t )
		{
			Param.NotNull(s,t);
			Param.Check( t.IsEnum );

			foreach ( FieldInfo field in t.GetFields( BindingFlags.Public | BindingFlags.Static) )
			{
				// Enum members are compiled as literal constants, so this keeps the loop to the
				// members themselves.
				if ( field.IsLiteral ) // is enum field
				{
					if ( field.Name == s )
					{
						object val = field.GetValue(null);
						// ToObject makes sure the returned box has enum type t rather than its
						// underlying integer type.
						return Enum.ToObject( t, val );
					}
					else
					{
						// try matching alternative names. This allows us to get around serialized names that aren't
						// legal C# identifiers.
						foreach ( AlternativeNameAttribute altnameattr in field.GetCustomAttributes(typeof(AlternativeNameAttribute),false) )
						{
							if ( altnameattr.Name == s )
							{
								object val = field.GetValue(null);
								return Enum.ToObject( t, val );
							}								
						}
					}
				}
			}

			// some other way of describing
			try
			{
				// The exception from Enum.Parse is swallowed so that every failure reaches the
				// single ArgumentException below.
				return Enum.Parse(t,s);
			}
			catch {}

			throw new ArgumentException("Unable to convert string '"	+ s + "' into an enum of type " + t.FullName );
		}

	}

	#region NamedValue
	[Serializable]
	public sealed class NamedValue
	{
		public string Name;
		public object Value;

		public NamedValue( string name, object val )
		{
			Name = name;
			Value = val;
		}
	}
	#endregion

	#region NamedValues
	/// <summary>
	///  Map-like structure that facilitates data exchange.
	/// </summary>
	[Serializable]
	public sealed class NamedValues
	{
		#region Fields
		private string myName;
		/// <summary>
		/// Keyed by name with one value per key; values may be null, boxed primitives or nested
		/// NamedValues.
		/// </summary>
		private Hashtable myMap;
		#endregion

		#region Constructors

		public NamedValues( string name )
		{
			myName = name;
			myMap = new Hashtable();
		}

		#endregion

		#region Manipulation: Count/Add/Remove/Contains/Get/[]/Values [] 

		public int Count
		{ get { return myMap.Count; } }

		public void Add( NamedValue namedVal )
		{
			Param.NotNull(namedVal);
			Add(namedVal.Name,namedVal.Value);
		}
		public void Add( NamedValues namedVals )
		{
			Param.NotNull(namedVals);
			// A child map is stored under its own Name, so two children with the same name leave
			// only the later one.
			Add(namedVals.Name,namedVals);
		}
		public void Add( string name, object val )
		{
			Param.NotNull(name);
			// Assigning through the indexer replaces an existing entry instead of throwing, so Add
			// also acts as set.
			myMap[name] = val;
		}
		public void Remove( string name )
		{
			Param.NotNull(name);
			myMap.Remove(name);
		}
		public bool Contains( string name )
		{
			Param.NotNull(name);
			return myMap.Contains(name);
		}

		public object Get( string name )
		{
			Param.NotNull(name);
			// A missing name yields null. In the typed getters below, unboxing null to a value
			// type throws. Unboxing needs the exact type, so a stored int 5 read with GetInt64
			// throws InvalidCastException.
			return myMap[name];
		}
		public bool GetBoolean( string name )
		{
			Param.NotNull(name);
			return (bool)Get(name);
		}
		public byte GetByte( string name )
		{
			Param.NotNull(name);
			return (byte)Get(name);
		}
		public char GetChar( string name )
		{
			Param.NotNull(name);
			return (char)Get(name);
		}
		public string GetString( string name )
		{
			Param.NotNull(name);
			return (string)Get(name);
		}
		public DateTime GetDateTime( string name )
		{
			Param.NotNull(name);
			return (DateTime)Get(name);
		}
		public Decimal GetDecimal( string name )
		{
			Param.NotNull(name);
			return (Decimal)Get(name);
		}
		public float GetFloat( string name )
		{
			Param.NotNull(name);
			return (float)Get(name);
		}
		public double GetDouble( string name )
		{
			Param.NotNull(name);
			return (double)Get(name);
		}
		public Int16 GetInt16( string name )
		{
			Param.NotNull(name);
			return (Int16)Get(name);
		}
		public Int32 GetInt32( string name )
		{
			Param.NotNull(name);
			return (Int32)Get(name);
		}
		public Int64 GetInt64( string name )
		{
			Param.NotNull(name);
			return (Int64)Get(name);
		}
		public UInt16 GetUInt16( string name )
		{
			Param.NotNull(name);
			return (UInt16)Get(name);
		}
		public UInt32 GetUInt32( string name )
		{
			Param.NotNull(name);
			return (UInt32)Get(name);
		}
		public UInt64 GetUInt64( string name )
		{
			Param.NotNull(name);
			return (UInt64)Get(name);
		}
		public NamedValue GetNamedValue( string name )
		{
			Param.NotNull(name);

			// The Contains check keeps absent names (which return null) apart from names stored
			// with a null value (which return a NamedValue whose Value is null).
			if ( !Contains(name) )
				return null;
			return new NamedValue(name,Get(name));
		}
		public NamedValues GetNamedValues( string name )
		{
			Param.NotNull(name);

			if ( !Contains(name) )
				return null;
			// Returns null as well when the entry exists but is not a NamedValues.
			return Get(name) as NamedValues;
		}

		public object this[ string name ]
		{
			get { Param.NotNull(name); return Get(name); }
			set { Param.NotNull(name); Add(name,value); }
		}

		public string Name
		{ get { return myName; } }

		/// <summary>
		/// Order follows Hashtable enumeration, not insertion order.
		/// </summary>
		public string[] Names
		{
			get 
			{
				// Copied into a fresh array, so changing the result does not touch the map.
				string[] names = new string[myMap.Count];
				myMap.Keys.CopyTo(names,0);
				return names;
			}
		}
		public object[] Values
		{
			get 
			{
				object[] vals = new object[myMap.Count];
				myMap.Values.CopyTo(vals,0);
				return vals;
			}
		}
		#endregion

		#region Conditional Get/Set

		/// <summary>
		/// When condition is false, any existing entry under name is left as it was.
		/// </summary>
		public void AddIf( string name, object val, bool condition )
		{
			Param.NotNull(name);

			if ( condition )
				myMap[name] = val;
		}

		public void AddIfNotNull( string name, object val )
		{
			Param.NotNull(name);

			if ( val != null )
				myMap[name] = val;
		}
		/// <summary>
		/// Falls back to defaultVal both when name is missing and when it is stored with a null
		/// value.
		/// </summary>
		public object SafeGet( string name, object defaultVal )
		{
			Param.NotNull(name);
			object o = myMap[name];
			return o==null?defaultVal:o;
		}
		/// <summary>
		/// The typed SafeGet methods unbox exactly. SafeGetInt32("n", 7) returns 7 when "n" is
		/// absent, but throws if "n" holds a long.
		/// </summary>
		public bool SafeGetBoolean( string name, bool defaultVal )
		{
			Param.NotNull(name);
			return (bool)SafeGet(name,defaultVal);
		}
		public int SafeGetInt32( string name, int defaultVal )
		{
			Param.NotNull(name);
			return (int)SafeGet(name,defaultVal);
		}
		public long SafeGetInt64( string name, long defaultVal )
		{
			Param.NotNull(name);
			return (long)SafeGet(name,defaultVal);
		}
		public double SafeGetDouble( string name, double defaultVal )
		{
			Param.NotNull(name);
			return (double)SafeGet(name,defaultVal);
		}
		public string SafeGetString( string name, string defaultVal )
		{
			Param.NotNull(name);
			return (string)SafeGet(name,defaultVal);
		}
		#endregion

		public string AsXml
		{
			get
			{
				// put into XML
				const string rootName = null;
				HierarchicalXmlFormatter f = new HierarchicalXmlFormatter(); 
				f.RootName = rootName;
				// Serialize must fall between BeginWrite and EndWrite, and ContentAsXml is read
				// only after EndWrite has run.
				f.BeginWrite();
				f.Serialize( this );
				f.EndWrite();

				return f.ContentAsXml;
			}
			set
			{
				Param.NotNull(value);
				const string rootName = null;

				HierarchicalXmlFormatter f = new HierarchicalXmlFormatter(); 
				f.RootName = rootName;
				f.BeginRead( value );
				NamedValues nvs = f.Deserialize() as NamedValues;
				f.EndRead();

				// Replaces this instance's name and map with the deserialized ones, discarding any
				// previous entries and the constructor's name.
				myName = nvs.Name;
				myMap = nvs.myMap;
			}
		}

		public static NamedValues CreateFrom( string xml )
		{
			Param.NotNull(xml);
			// The placeholder name is overwritten by the name read from the XML.
			NamedValues nv = new NamedValues("dummy");
			nv.AsXml = xml;
			return nv;
		}
		[UnitTest]
		static private void Test1()
		{
		}	
	}
	#endregion

} // of namespace


namespace DalleZo.Utility.Serialization
{
	///<summary>
	///  Adapter for using or creating hierarchical formatters
	///</summary>
	///<remarks>
	/// Working in a .ini file, the code would look like this:
	/// <pre>
	///		IniFile iniFile = new IniFile();
	///		iniFile.Load("file.ini");
	///		IFormatter formatter = new BinaryFormatter();
	///		HierarchicalAdapter adapter = new HierarchicalAdapter( formatter, iniFile.GetStream("blorb") );
	///		try
	///		{
	///			adapter.BeginRead();
	///			object whatever = adapter.Formatter.Deserialize();
	///			adapter.EndRead();
	///		}
	///		catch (Exception ex)
	///		{
	///		}
	///		finally
	///		{
	///			iniFile.Save();
	///		}
	/// </pre>
	///</remarks>
	public class HierarchicalAdapter
	{
		private IFormatter myExternalFormatter; 
		private Stream myExternalStream;
		private HierarchicalXmlFormatter myInternalFormatter;
		/// <summary>
		/// Fixed at construction and decides which branch every Begin and End method takes.
		/// </summary>
		private bool myIsFormatterCompatible;
		/// <summary>
		/// Set in BeginRead and BeginWrite to record whether the given HierarchicalXmlFormatter
		/// already uses the adapter's stream.
		/// </summary>
		private bool myIsStreamCompatible;

		public HierarchicalAdapter( IFormatter formatter, Stream stream )
		{
			myExternalFormatter = formatter;
			myExternalStream = stream;
			myInternalFormatter = null;
			myIsFormatterCompatible = myExternalFormatter is HierarchicalXmlFormatter;
			myIsStreamCompatible = false;
		}

		/// <summary>
		/// Sets false dependencies for deserialization if formatting HierarchicalXml else reads in the 
		/// object graph.
		/// </summary>
		public void BeginRead()
		{
			if ( myIsFormatterCompatible )
			{
				myInternalFormatter = myExternalFormatter as HierarchicalXmlFormatter;
				myIsStreamCompatible = myInternalFormatter.ReadStream == myExternalStream;
			}
			else // treat as general IFormatter
			{
				// deserialize external formatter from stream
				myInternalFormatter = (HierarchicalXmlFormatter)
					myExternalFormatter.Deserialize( myExternalStream );

				// prime for use
				myInternalFormatter.Context	= myExternalFormatter.Context;
				myInternalFormatter.Binder	= myExternalFormatter.Binder;
				// Context and Binder are copied first so the inner formatter starts reading with
				// the outer formatter's settings.
				myInternalFormatter.BeginRead();
			}
		}

		public void EndRead()
		{
			// After this, Formatter returns null until the next BeginRead or BeginWrite.
			myInternalFormatter = null;
		}

		/// <summary>
		/// Set false dependencies for Serialization if formatting to a HierarchicalXml else creates a new
		/// destination for serialization
		/// </summary>
		public void BeginWrite()
		{
			if ( myIsFormatterCompatible ) // xml version
			{
				myInternalFormatter = myExternalFormatter as HierarchicalXmlFormatter;
				myIsStreamCompatible = myInternalFormatter.WriteStream == myExternalStream;
			}
			else // general case
			{
				// In the general case nothing reaches the external stream until EndWrite.
				myInternalFormatter = new HierarchicalXmlFormatter();
				myInternalFormatter.Context	= myExternalFormatter.Context;
				myInternalFormatter.Binder	= myExternalFormatter.Binder;
				myInternalFormatter.BeginWrite();
			}
		}
		
		public void EndWrite()
		{
			if ( !myIsFormatterCompatible )
			{
				// The inner formatter's EndWrite runs before it is serialized, so the stream
				// receives completed content. The outer formatter writes the whole
				// HierarchicalXmlFormatter object, which is the form BeginRead deserializes.
				myInternalFormatter.EndWrite();
				myExternalFormatter.Serialize(
					myExternalStream,
					myInternalFormatter );					
			}
			// In the compatible case the caller's formatter is only released here; its own
			// EndWrite is not called by the adapter.
			myInternalFormatter = null;
		}
		
		/// <summary>
		/// Non-null only between a Begin call and the matching End call.
		/// </summary>
		public HierarchicalXmlFormatter Formatter
		{
			get { return myInternalFormatter; }
		}

		public Stream ReadStream
		{
			get 
			{ 
				// In the general case this goes through the inner formatter, so it works only
				// between BeginRead or BeginWrite and the matching End call.
				return 
					myIsFormatterCompatible ?
					myExternalStream :
					myInternalFormatter.ReadStream; 
			}
		}

		public Stream WriteStream
		{
			get 
			{ 
				return 
					myIsFormatterCompatible ?
					myExternalStream :
					myInternalFormatter.WriteStream; 
			}
		}
	
	} // of class HierarchicalAdapter
} // of namespace
