/*
 * Named values that hold an optional typed value, raise ValueChanged when the value actually
 * changes, and read and write themselves as a "name=value;" text entry. A separate set flag
 * distinguishes an unset value from default(T). Assigning a value equal to the current one is
 * ignored when T implements IEquatable<T>. Load parses from a StrReader and commits the reader
 * only after the whole entry has parsed. Each concrete subclass supplies the codec for its value
 * type, and the nullable variant maps T? onto the set flag for struct types.
 */
using System;

namespace CU.Core
{
	public abstract class CoreNamedValueT<T> : CoreNamed, ICoreNamedValueT<T>
	{
		protected abstract IStrCodec<T> getValueCodec();

		public CoreNamedValueT( string name )
			: base( name )
		{
			// myIsSet starts false, so Clear returns early here: the value starts unset and no
			// event fires.
			Clear();
		}

		public CoreNamedValueT( string name, T value )
			: base( name )
		{
			SetValue( value );
		}

		public bool HasValue => myIsSet;

		public T Value
		{
			get => myValue;
			set => SetValue( value );
		}

		public object ObjValue
		{
			// An unset value reads as null rather than as boxed default(T).
			get => HasValue ? Value : null as object;
			set => TrySetObjValue( value );
		}

		public void SetValue( T value )
		{
			if( isNoChange( value ) )
				return;

			myValue = value;
			myIsSet = true;
			fireChanged();
		}

		public override void Clear()
		{
			// When the value is already unset, this returns without resetting myWasReadError and
			// without firing ValueChanged.
			if( !myIsSet )
				return;

			myValue = default;
			myIsSet = false;
			myWasReadError = false;
			fireChanged();
		}

		public override bool Load( StrReader rd )
		{
			using var rdt = rd.Begin();
			myWasReadError = false;

			rd.SkipBlanks();
			// A different name or a missing '=' returns false without setting the read error. Only
			// a bad value or a missing ';' counts as a read error.
			if( !rd.Skip( myName ) )
				return false;

			rd.SkipBlanks();
			if( !rd.Skip( '=' ) )
				return false;

			rd.SkipBlanks();
			// Decode returns the number of characters consumed; zero or less means the value could
			// not be parsed.
			int n = getValueCodec().Decode( rd.PeekToEnd(), out T value );
			if( n <= 0 )
			{
				myWasReadError = true;
				return false;
			}
			rd.Skip( n );

			rd.SkipBlanks();
			if( !rd.Skip( ';' ) )
			{
				myWasReadError = true;
				return false;
			}

			// Goes through the setter, so ValueChanged fires only when the loaded value differs
			// from the current one.
			Value = value;

			rdt.Commit();
			return true;
		}

		public override bool WasLoadError => myWasReadError;

		/// <summary>
		/// An unset value writes nothing. A set value writes name=value; followed by a line break.
		/// </summary>
		public override void Save( StrWriter wr )
		{
			if( !HasValue )
				return;

			wr.WriteLiteral( myName );
			wr.Write( '=' );
			getValueCodec().Encode( wr, myValue );
			wr.Write( ';' );
			wr.WriteLine();
		}

		public event Action<ICoreNamedValue> ValueChanged;
		protected void fireChanged()
		{
			ValueChanged?.Invoke( this );
		}

		public bool TrySetObjValue( object objValue )
		{
			// Anything that is not a T, including null even when T is string, clears the value and
			// returns false.
			if( objValue is T t )
			{
				SetValue( t );
				return true;
			}
			else
			{
				Clear();
				return false;
			}
		}
		bool isNoChange( T newValue )
		{
			return myIsSet && isEqual( myValue, newValue );
		}

		/// <summary>
		/// Computed once for each closed type T.
		/// </summary>
		static readonly bool isEquitable = typeof( IEquatable<T> ).IsAssignableFrom( typeof( T ) );
		static bool isEqual( T a, T b )
		{
			// When T lacks IEquatable<T>, every assignment counts as a change and fires
			// ValueChanged.
			if( !isEquitable )
				return false;

			// Null equals only null.
			if( (object)a == null || (object)b == null )
				return (object)a == null && (object)b == null;

			return (a as IEquatable<T>).Equals( b );
		}

		T myValue;
		bool myIsSet;
		bool myWasReadError;
	}

	public abstract class CoreNamedNullableValueT<T> : CoreNamedValueT<T>
		where T : struct
	{
		public CoreNamedNullableValueT( string name )
			: base( name ) { }
		public CoreNamedNullableValueT( string name, T value )
			: base( name, value ) { }
		public CoreNamedNullableValueT( string name, T? nullableValue )
			: base( name )
		{
			NullableValue = nullableValue;
		}

		public T? NullableValue
		{
			// Maps an unset value to null and a set value to its T.
			get => HasValue ? Value : null as T?;
			set
			{
				if( value.HasValue )
					Value = value.Value;
				else
					Clear();
			}
		}
	}

	public class CoreNamedBool : CoreNamedNullableValueT<bool>
	{
		public CoreNamedBool( string name ) : base( name ) { }
		public CoreNamedBool( string name, bool value ) : base( name, value ) { }
		public CoreNamedBool( string name, bool? value ) : base( name, value ) { }
		protected override IStrCodec<bool> getValueCodec() => StrCodec.Bool;
	}

	public class CoreNamedInt : CoreNamedNullableValueT<int>
	{
		public CoreNamedInt( string name ) : base( name ) { }
		public CoreNamedInt( string name, int value ) : base( name, value ) { }
		public CoreNamedInt( string name, int? value ) : base( name, value ) { }
		protected override IStrCodec<int> getValueCodec() => StrCodec.Int;
	}

	public class CoreNamedDouble : CoreNamedNullableValueT<double>
	{
		public CoreNamedDouble( string name ) : base( name ) { }
		public CoreNamedDouble( string name, double value ) : base( name, value ) { }
		public CoreNamedDouble( string name, double? value ) : base( name, value ) { }
		protected override IStrCodec<double> getValueCodec() => StrCodec.Double;
	}

	public class CoreNamedDateTime : CoreNamedNullableValueT<DateTime>
	{
		public CoreNamedDateTime( string name ) : base( name ) { }
		public CoreNamedDateTime( string name, DateTime value ) : base( name, value ) { }
		public CoreNamedDateTime( string name, DateTime? value ) : base( name, value ) { }
		protected override IStrCodec<DateTime> getValueCodec() => StrCodec.DateTime;
	}

	public class CoreNamedDateOnly : CoreNamedNullableValueT<Date>
	{
		public CoreNamedDateOnly( string name ) : base( name ) { }
		public CoreNamedDateOnly( string name, Date value ) : base( name, value ) { }
		public CoreNamedDateOnly( string name, Date? value ) : base( name, value ) { }
		protected override IStrCodec<Date> getValueCodec() => StrCodec.DateOnly;
	}

	public class CoreNamedTimeOnly : CoreNamedNullableValueT<CUTimeOfDay>
	{
		public CoreNamedTimeOnly( string name ) : base( name ) { }
		public CoreNamedTimeOnly( string name, CUTimeOfDay value ) : base( name, value ) { }
		public CoreNamedTimeOnly( string name, CUTimeOfDay? value ) : base( name, value ) { }
		protected override IStrCodec<CUTimeOfDay> getValueCodec() => StrCodec.TimeOnly;
	}

	public class CoreNamedString : CoreNamedValueT<string>
	{
		public CoreNamedString( string name ) : base( name ) { }
		public CoreNamedString( string name, string value ) : base( name, value ) { }
		protected override IStrCodec<string> getValueCodec() => StrCodec.String;
	}
}
