/*
 * Describes which values a ValueWithEvent may hold: a required type, a default, whether null is
 * allowed, an optional inclusive minimum and maximum, and an optional list of allowed values. Each
 * constructor sets one combination of these rules and leaves the rest unset. CheckValue applies
 * the rules in a fixed order and returns the first failure through errText.
 */
using System;
using System.Diagnostics;

namespace DalleZo.Utility
{
	public class ValueDomain
	{
		private Type myValueType;
		private object myDefaultValue;
		private bool myNotNull;
		private IComparable myMinValue;
		private IComparable myMaxValue;
		private object[] myDomain;

		public ValueDomain(Type valueType, object defaultValue)
		{
			myValueType = valueType;
			myDefaultValue = defaultValue;
			// Null is allowed exactly when no default is given, so a domain with default 0 rejects
			// null.
			myNotNull = (defaultValue != null);
			myMinValue = null;
			myMaxValue = null;
			myDomain = null;
		}

		public ValueDomain(Type valueType, object defaultValue, bool notNull)
		{
			myValueType = valueType;
			myDefaultValue = defaultValue;
			myNotNull = notNull;
			myMinValue = null;
			myMaxValue = null;
			myDomain = null;
		}

		public ValueDomain(Type valueType, object defaultValue, IComparable minValue, IComparable maxValue)
		{
			myValueType = valueType;
			myDefaultValue = defaultValue;
			// Range domains forbid null whatever the default is.
			myNotNull = true;
			myMinValue = minValue;
			myMaxValue = maxValue;
			myDomain = null;
		}

		public ValueDomain(Type valueType, object defaultValue, object[] domain)
		{
			// A debug-only check that each listed item is null or exactly the declared type;
			// release builds skip it.
			foreach (object o in domain)
				Debug.Assert(o == null || valueType.Equals(o.GetType()));
			myValueType = valueType;
			myDefaultValue = defaultValue;
			myNotNull = (defaultValue != null);
			myMinValue = null;
			myMaxValue = null;
			myDomain = domain;
		}

		public Type ValueType
		{
			get { return myValueType; }
		}

		public object DefaultValue
		{
			get { return myDefaultValue; }
		}

		public bool NotNull
		{
			get { return myNotNull; }
		}

		public bool IsMinimumDefined
		{
			get { return (myMinValue != null); }
		}

		public object Minimum
		{
			get { return myMinValue; }
		}

		public bool IsMaximumDefined
		{
			get { return (myMaxValue != null); }
		}

		public object Maximum
		{
			get { return myMaxValue; }
		}

		public bool IsDomainDefined
		{
			get { return (myDomain != null); }
		}

		public object[] Domain
		{
			get { return myDomain; }
		}

		//value checking
		private bool CheckValueType(Type t, object val)
		{
			// Requires an exact type match, so a boxed int fails in a double domain. Null passes
			// here and is left to the null rule.
			return ((val == null) || (val.GetType().Equals(t)));
		}

		public bool CheckValueType(object val)
		{
			return CheckValueType(myValueType, val);
		}

		public bool CheckValue(object val, out string errText)
		{
			// The type check runs first, so a value of the wrong type never reaches CompareTo.
			if (!CheckValueType(val))
			{
				errText = "Not a compatible valueType";
				return false;
			}
			if (myNotNull && (val == null))
			{
				errText = "Null";
				return false;
			}
			// Bounds are inclusive: with minimum 1, the value 1 gives CompareTo 0 and passes,
			// while 0 gives 1 and fails.
			if (myMinValue != null && (myMinValue.CompareTo(val) > 0))
			{
				errText = "Less then minimum";
				return false;
			}
			if (myMaxValue != null && (myMaxValue.CompareTo(val) < 0))
			{
				errText = "Greater then maximum";
				return false;
			}
			if (myDomain != null)
			{
				// special case for upper-lower cased strings
				bool found = false;
				// Strings match list items ignoring case, so "abc" passes a list holding "ABC".
				// Other values use Object.Equals.
				foreach (object domainItem in myDomain)
				{
                    if (val is string && domainItem is string)
                        if (((string)val).ToUpper().Equals(((string)domainItem).ToUpper()))
                        {
                            found = true;
                            break;
                        }

                    if (Object.Equals(val, domainItem))
                    {
                        found = true;
                        break;
                    }
				}

				if (!found)
				{
					errText = "Not in specified domain";
					return false;
				}
			}

			// Empty text means every rule passed.
			errText = "";
			return true;
		}
	}
}
