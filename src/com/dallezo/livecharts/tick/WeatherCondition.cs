/*
 * Builds the shared list of conditions from a comma-separated name list, plus two fixed entries,
 * "fast" and "full", with negative codes. Name number i gets code i with the GREATER operator in
 * both lists. The extended list also gets an EQUAL variant of each name with code count + i.
 * Lookups by code or name scan only availableConditions. SetDefaultTruePercentComplete picks a
 * default condition by name from JSON, so it must run after CreateConditions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using CommonUtility;
using RenviRio;


namespace com.dallezo.livecharts.tick
{
    using fastJSON;

	public class WeatherCondition : QualifierFilterItem
	{
		private static readonly Logger logger = LoggerFactory.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// A negative code makes ToString show the bare value and makes PercentComplete false.
		/// </summary>
		public static readonly WeatherCondition FAST = new WeatherCondition(-2, "fast", WeatherConditionOperator.NONE);

		public static readonly WeatherCondition FULL = new WeatherCondition(-1, "full", WeatherConditionOperator.NONE);

		public static readonly List<WeatherCondition> availableConditions = new List<WeatherCondition>();

		public static readonly List<WeatherCondition> availableConditionsExtended = new List<WeatherCondition>();

		/// <summary>
		/// Entries are appended, so calling this twice adds FAST, FULL and the names again. For
		/// "a,b", the extended list is fast(-2), full(-1), a&gt;=(0), a=(2), b&gt;=(1), b=(3).
		/// </summary>
		public static void CreateConditions(string properties)
		{
			availableConditions.Add(FAST);
			availableConditions.Add(FULL);

			availableConditionsExtended.Add(FAST);
			availableConditionsExtended.Add(FULL);
            string names = properties;
			if (!string.IsNullOrWhiteSpace(names))
			{
                string[] items = StringHelperClass.Split(names, ",", true);
				for (int i = 0; i < items.Length; i++)
				{
					string name = items[i];
					var condition = new WeatherCondition(i, name);
					availableConditions.Add(condition);
					availableConditionsExtended.Add(condition);
					availableConditionsExtended.Add(new WeatherCondition(items.Length + i, name, WeatherConditionOperator.EQUAL));
				}
			}
		}

        public static WeatherCondition defaultTruePercentComplete;

        public static HashSet<string> defaultTruePercentCompleteModels = new HashSet<string>();
        public static void SetDefaultTruePercentComplete(string properties)
        {
            try
            {
                Dictionary<string, object> data = JSON.Instance.Parse(properties) as Dictionary<string, object>;
                string dflt = data["dflt"].ToString();

                // Expects JSON of the form {"dflt": name, "models": [...]}. If no condition has
                // that name, First throws and the error is logged; the default then stays unset
                // and the models are skipped, because they are read afterwards.
                defaultTruePercentComplete = availableConditions.Where(weatherCondition => weatherCondition.Value.Equals(dflt)).First();

                ArrayList models = data["models"] as ArrayList;
                for (int i = 0; i < models.Count; i++)
                {
                    defaultTruePercentCompleteModels.Add(models[i].ToString());
                }
            }
            catch (Exception e)
            {
                logger.error("", e);
            }
        }

		/// <summary>
		/// Only availableConditions is searched, so the codes of EQUAL variants (count and above)
		/// return null here.
		/// </summary>
		public static WeatherCondition GetConditionByCode(int code)
		{
			foreach (var condition in availableConditions)
			{
				if (condition.CodeInt == code)
					return condition;
			}
			return null;
		}

		public static WeatherCondition GetConditionByName(string name)
		{
			foreach (var condition in availableConditions)
			{
				if (condition.value.Equals(name))
					return condition;
			}
			return null;
		}
	  
	  private WeatherCondition(int i, string name) : this(i, name, WeatherConditionOperator.GREATER)
	  {
	  }

	  /// <summary>
	  /// The base code is i as a decimal string, so FAST has code "-2".
	  /// </summary>
	  private WeatherCondition(int i, string name, WeatherConditionOperator oper) : base(Convert.ToString(i), name)
	  {
		icode = i;
		myOperator = oper;
	  }
	  // Public
	  public override string ToString()
	  {
		if (icode < 0)
		{
		  return value;
		}
		// For example, "a" with GREATER shows "a>=" and with EQUAL shows "a=".
		return value + myOperator.Name;
	  }

	  public virtual int CodeInt
	  {
		  get
		  {
			  return icode;
		  }
	  }
	  public virtual bool PercentComplete
	  {
		  get
		  {
			  // True for every non-negative code, including EQUAL variants, whereas the operator's
			  // own PercentComplete is true only for GREATER.
			  return icode >= 0;
		  }
	  }

	  public virtual WeatherConditionOperator Operator
	  {
		  get
		  {
			  return myOperator;
		  }
	  }
	  
	  public override int GetHashCode()
	  {
		const int prime = 31;
		// Adds icode and the operator to the base hash, which covers the code and value.
		int result = base.GetHashCode();
		result = prime * result + icode;
		result = prime * result + ((myOperator == null) ? 0 : myOperator.GetHashCode());
		return result;
	  }

	  public override bool Equals(object obj)
	  {
		if (this == obj)
		{
		  return true;
		}
		// base.Equals already rejects null, another type, or a different code or value, so only
		// icode and the operator are left to compare.
		if (!base.Equals(obj))
		{
		  return false;
		}
		if (this.GetType() != obj.GetType())
		{
		  return false;
		}
		WeatherCondition other = (WeatherCondition) obj;
		if (icode != other.icode)
		{
		  return false;
		}
		if (myOperator == null)
		{
		  if (other.myOperator != null)
		  {
			return false;
		  }
		}
		else if (!myOperator.Equals(other.myOperator))
		{
		  return false;
		}
		return true;
	  }
	  
	  public override int CompareTo(QualifierFilterItem o)
	  {
		if (o is WeatherCondition)
		{
		  return CompareTo((WeatherCondition)o);
		}
		// Orders by numeric code against another WeatherCondition, and by value against any other
		// item.
		return value.CompareTo(o.value);
	  }

	  public virtual int CompareTo(WeatherCondition o)
	  {
		// The codes are small, so the subtraction cannot overflow; fast(-2) sorts before full(-1),
		// which sorts before code 0.
		return icode - o.icode;
	  }

	  private WeatherConditionOperator myOperator;
	  private int icode;
	}

}
