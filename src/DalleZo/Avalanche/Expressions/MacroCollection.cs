/*
 * Stores named macro values case-insensitively by upper-casing names with the invariant culture,
 * and upper-cases values as they are set. Each set, remove, clear or rebuild raises Changed once,
 * while the copy constructor raises nothing. Update rewrites every value through
 * ExpressionLexer.UpdateExpression into a fresh collection, then replaces the contents with a
 * single notification.
 */
using System;
using System.Collections.Specialized;

using CommonUtility;
using System.Globalization;
using DalleZo.Utility;

namespace DalleZo.Avalanche.Expressions
{
	public delegate void MacroCollectionEvent(MacroCollection source);

	public class MacroCollection
	{
		private ListDictionary myMacros = new ListDictionary();

		public MacroCollection()
		{
		}

		public MacroCollection(MacroCollection other)
		{
			Param.NotNull(other);

			// Stored keys and values are copied directly, already upper-cased, without firing
			// Changed.
			var e = other.GetEnumerator();
			while (e.MoveNext())
			{
				myMacros[e.Key] = e.Value;
			}
		}

		public void RecreateFrom(MacroCollection other)
		{
			Param.NotNull(other);

			myMacros.Clear();

			var e = other.GetEnumerator();
			while (e.MoveNext())
			{
				myMacros[e.Key] = e.Value;
			}

			FireChanged();
		}

		public string this[string macroName]
		{
			// A name that is not present gives null.
			get => (string)myMacros[calcKey(macroName)];
			set
			{
				Param.NotNull(macroName, value);

				// Setting "abc" to "=a+b" stores "=A+B" under "ABC".
				myMacros[calcKey(macroName)] = value.ToUpper(CultureInfo.InvariantCulture);
				FireChanged();
			}
		}

		public System.Collections.IDictionaryEnumerator GetEnumerator()
		{
			return myMacros.GetEnumerator();
		}

		public bool Contains(string macroName)
		{
			return myMacros.Contains(calcKey(macroName));
		}

		public void Remove(string macroName)
		{
			// Param.Check requires the name to be present before removal.
			Param.Check(myMacros.Contains(calcKey(macroName)));

			myMacros.Remove(calcKey(macroName));
			FireChanged();
		}

		public void Clear()
		{
			myMacros.Clear();
			FireChanged();
		}

		public void Update()
		{
			Update(new SymbolValidityChecker_Generic());
		}

		public void Update(DalleZo.Utility.SymbolValidityChecker svc)
		{
			var newMacros = new MacroCollection();

			// New values go into a separate collection because this dictionary is being
			// enumerated; they are upper-cased again when set.
			foreach (string key in myMacros.Keys)
			{
				newMacros[key] = updateValue(this[key], svc);
			}

			RecreateFrom(newMacros);
		}

		public event MacroCollectionEvent Changed;

		private void FireChanged()
		{
			if (Changed != null)
				Changed(this);
		}

		private string calcKey(string macroName)
		{
			return macroName?.ToUpper(CultureInfo.InvariantCulture);
		}

		private string updateValue(string value, DalleZo.Utility.SymbolValidityChecker svc)
		{
			return ExpressionLexer.UpdateExpression(value, svc);
		}
	}
}
