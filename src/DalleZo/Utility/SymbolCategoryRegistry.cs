using System;
using System.Collections;
using assert = CommonUtility.Param;

namespace DalleZo.Utility
{
	/// <summary>
	/// Calss SymbolCategoryRegistry maintains a list of providers of the symbol categories.
	/// </summary>
	public class SymbolCategoryRegistry : ISymbolCategoryProvider
	{
		//
		// This the global regisrty instance definition
		//
		static private SymbolCategoryRegistry ourInstance = null;
		static public SymbolCategoryRegistry Instance
		{
			get
			{
				// Created lazily without locking, so first access is expected from a single
				// thread.
				if( ourInstance == null )
					ourInstance = new SymbolCategoryRegistry();
				return ourInstance;
			}
		}
		// -------------------------------------------------------------------

		/// <summary>
		/// Unassigned category name dor the "context.." lines.
		/// </summary>
		static public readonly string UNASSIGNED_CATEGORY_NAME = "<Unassigned>";
		
		/// <summary>
		/// Registered symbol category providers.
		/// </summary>
		private ArrayList myProviders = new ArrayList();

		/// <summary>
		/// Registers the provider.
		/// </summary>
		public void Register(ISymbolCategoryProvider provider)
		{
			assert.NotNull(provider);
			// The same provider may be added twice; GetCategories removes duplicate names, and
			// Unregister removes only one entry.
			myProviders.Add(provider);
		}

		/// <summary>
		/// Unregisters the provider.
		/// </summary>
		public void Unregister(ISymbolCategoryProvider provider)
		{
			assert.NotNull(provider);
			myProviders.Remove(provider);
		}

		/// <summary>
		/// Returns the array of currently registered symbol categories.
		/// </summary>
		public string[] GetCategories()
		{
			// Used as a set, so a category reported by several providers appears once.
			Hashtable cats = new Hashtable();
			foreach (ISymbolCategoryProvider provider in myProviders)
			{
				foreach (string s in provider.GetCategories())
				{
					if (!cats.ContainsKey(s))
						cats.Add(s, s);
				}
			}
			ArrayList catsArr = new ArrayList(cats.Values);
			// Sorted with the default comparer, so the result order does not depend on
			// registration order.
			catsArr.Sort();
			return (string[]) catsArr.ToArray(typeof(string));
		}
	}
}
