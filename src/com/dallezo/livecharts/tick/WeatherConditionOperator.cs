/*
 * Defines a closed set of three comparison operators, created once in the static constructor: NONE
 * with code 0 and name "", GREATER with 1 and ">=", and EQUAL with 2 and "=". The private
 * constructor allows no others. Lookups by code or by name scan availableOperators, ordering
 * follows the code, and equality and hashing use only the name.
 */
using System.Collections.Generic;

namespace com.dallezo.livecharts.tick
{
	public class WeatherConditionOperator : System.IComparable<WeatherConditionOperator>
	{
	  public readonly static WeatherConditionOperator NONE;
	  public readonly static WeatherConditionOperator GREATER;
	  public readonly static WeatherConditionOperator EQUAL;
	  /// <summary>
	  /// The three instances are created first and then listed in code order, so availableOperators
	  /// never holds nulls.
	  /// </summary>
	  static WeatherConditionOperator()
	  {
		NONE = new WeatherConditionOperator(0, "");
		GREATER = new WeatherConditionOperator(1, ">=");
		EQUAL = new WeatherConditionOperator(2, "=");
		availableOperators = new List<WeatherConditionOperator>(3);
		availableOperators.Add(NONE);
		availableOperators.Add(GREATER);
		availableOperators.Add(EQUAL);
	  }

	  public readonly static IList<WeatherConditionOperator> availableOperators;
	  // Constructors
	  private WeatherConditionOperator(int code, string name)
	  {
		this.code = code;
		this.name = name;
	  }
	  // Public
	  public override string ToString()
	  {
		return name;
	  }

	  public virtual int Code
	  {
		  get
		  {
			  return code;
		  }
	  }

	  public virtual string Name
	  {
		  get
		  {
			  return name;
		  }
	  }

	  public virtual bool PercentComplete
	  {
		  get
		  {
			  // This compares references, which works because there is only one GREATER instance.
			  return this == GREATER;
		  }
	  }

	  public static WeatherConditionOperator GetConditionByCode(int code)
	  {
		  foreach (var condition in availableOperators)
		  {
			  if (condition.Code == code)
				  return condition;
		  }
		  return null;
	  }

	  public static WeatherConditionOperator GetConditionByName(string name)
	  {
		  foreach (var condition in availableOperators)
		  {
			  // Asking for the name "" returns NONE.
			  if (condition.Name.Equals(name))
				  return condition;
		  }
		  return null;
	  }
	  
	  public override int GetHashCode()
	  {
		const int prime = 31;
		int result = 1;
		// Only the name is hashed, matching Equals; each of the three names is distinct.
		result = prime * result + ((name == null) ? 0 : name.GetHashCode());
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
		WeatherConditionOperator other = (WeatherConditionOperator) obj;
		if (name == null)
		{
		  if (other.name != null)
		  {
			return false;
		  }
		}
		else if (!name.Equals(other.name))
		{
		  return false;
		}
		return true;
	  }

	  public virtual int CompareTo(WeatherConditionOperator o)
	  {
		// Orders the operators by code: NONE, then GREATER, then EQUAL.
		return code - o.code;
	  }
	  // Fields
	  private int code;
	  private string name;
	}

}
