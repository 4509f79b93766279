/*
 * Holds a code/value pair that serves as a selectable filter entry, together with a set of
 * exchange names. Equals and GetHashCode use only the code and value, ordering uses only the
 * value, and ToString shows the value. Subclasses can override ToString, and the name matching
 * then also accepts that display text.
 */
using System.Collections.Generic;

namespace com.dallezo.livecharts.tick
{
	public class QualifierFilterItem : System.IComparable<QualifierFilterItem>
	{
	  // Constructors
	  public QualifierFilterItem(string code, string value)
	  {
		this.code = code;
		this.value = value;
	  }
	  // Public
	  public virtual string Code
	  {
		  get
		  {
			  return code;
		  }
	  }
	  public virtual string Value
	  {
		  get
		  {
			  return value;
		  }
	  }
	  /// <summary>
	  /// Exchanges are left out of Equals and GetHashCode, so adding one does not move an item
	  /// inside a hash set.
	  /// </summary>
	  public virtual HashSet<string> Exchanges { get; } = new HashSet<string>();

	  public virtual void AddExchange(string exchange)
	  {
		Exchanges.Add(exchange);
	  }
	  public override string ToString()
	  {
		return Value;
	  }
		public virtual int CompareTo(QualifierFilterItem o)
		{
			// Two items with the same value but different codes compare as 0, yet they are not
			// Equal.
			return value.CompareTo(o.value);
		}
  
	  public override int GetHashCode()
	  {
		int prime = 31;
		int result = 1;
		// Computes 31 * (31 + hash(code)) + hash(value), with 0 standing for null, which keeps it
		// consistent with Equals.
		result = prime * result + ((code == null) ? 0 : code.GetHashCode());
		result = prime * result + ((value == null) ? 0 : value.GetHashCode());
		return result;
	  }
		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			if (obj == null)
			{
				return false;
			}
			if (this.GetType() != obj.GetType())
			{
				return false;
			}
			QualifierFilterItem other = (QualifierFilterItem) obj;
			if (code == null)
			{
				if (other.code != null)
				{
					return false;
				}
			}
			else if (!code.Equals(other.code))
			{
				return false;
			}
			if (value == null)
			{
				if (other.value != null)
				{
					return false;
				}
			}
			else if (!value.Equals(other.value))
			{
				return false;
			}
			return true;
		}
 
	  /// <summary>
	  /// A match on the raw value is tried before a match on ToString. Only the first matching
	  /// entry is removed, so the list must be modifiable, and a duplicate entry needs a separate
	  /// call.
	  /// </summary>
	  public virtual bool MatchByName(IList<string> serializedQualifiers)
	  {
		for (int i = 0; i < serializedQualifiers.Count; i++)
		{
		  string serializedQualifier = serializedQualifiers[i];
		  if (value.Equals(serializedQualifier))
		  {
			serializedQualifiers.RemoveAt(i);
			return true;
		  }
		}
		string str = ToString();
		for (int i = 0; i < serializedQualifiers.Count; i++)
		{
		  string serializedQualifier = serializedQualifiers[i];
		  if (str.Equals(serializedQualifier))
		  {
			serializedQualifiers.RemoveAt(i);
			return true;
		  }
		}
		return false;
	  }

	  /// <summary>
	  /// Same two tests as the list overload, but nothing is removed.
	  /// </summary>
	  public virtual bool MatchByName(string name)
	  {
		if (value.Equals(name))
		{
		  return true;
		}
		if (ToString().Equals(name))
		{
		  return true;
		}
		return false;
	  }
	  
	  // Fields and properties
	  protected internal string code;
	  protected internal string value;
	}

}
