/*
 * Builds, from a properties set, a static table of the market depth types each exchange may use,
 * plus a default list, both filtered by the permission names listed in the "permissions" property.
 * InitMapper must run before GetTypes or DefaultTypes, since both read the static fields it fills,
 * and each call rebuilds those fields from scratch. Configured type names are matched without
 * regard to case against the TYPE_ strings, and each name can carry its own source and type ids.
 * PrepareType then hands back a clone with a renumbered Type rather than changing the
 * MarketDepthTypes instance itself.
 */
namespace com.dallezo.jmaf.marketdepth
{
	using System;
	using System.Collections.Generic;
	using CommonUtility;

	/// <summary>
	/// MarketDepthMapper maps exchanges to list of market depth types available for them.
	/// </summary>
	public class MarketDepthMapper
	{
		/// <summary>
		/// Set of granted permission names, replaced on each InitMapper call; every type check in
		/// InitMapper goes through it.
		/// </summary>
		private static PermissionsChecker ourPermissions;
		/// <summary>
		/// Exchange code to permitted types; all exchanges listed in one config item share the same
		/// list instance.
		/// </summary>
		private static Dictionary<string, List<MarketDepthType>> ourMap;
		/// <summary>
		/// Permission-filtered types built at the end of InitMapper; the per-exchange items affect
		/// them only through the TSXOLD switch.
		/// </summary>
		private static List<MarketDepthType> defaultTypes;
		/// <summary>
		/// Names accepted in an item's type list; the comparison ignores case, so "level2" also
		/// selects TYPE_LEVEL2.
		/// </summary>
		public static string TYPE_LEVEL2 = "LEVEL2";
		public static string TYPE_TOTALVIEW = "TOTALVIEW";
		public static string TYPE_NYOB = "NYOB";
		public static string TYPE_TSXBOOK = "TSX";
		public static string TYPE_ARCA = "ARCA";
		public static string TYPE_CACOMBINED = "CACOMBINED";
		public static string TYPE_ATSALPHA = "ATSALPHA";
		public static string TYPE_ATSCA = "ATSCA";
		public static string TYPE_ATSPURE = "ATSPURE";
		public static string TYPE_ATSOMEGA = "ATSOMEGA";
		/// <summary>
		/// Selecting this name, when permitted, sets deprecatedTSX, which swaps TSX for TSXOLD in
		/// the defaults.
		/// </summary>
		public static string TYPE_TSXBOOK_OLD = "TSXOLD";
		public static string TYPE_PINK_SHEET = "PINKSHEET";

		/*
		* Changes marketDepthType type. Only new markets that has been added recently to the TYPE field
		* Otherwise create a clone with new type. This is done to keep depth types configuarations globaly.
		*/
		private static MarketDepthType PrepareType(MarketDepthType marketDepthType, int sourceId, int typeId)
		{
			// Return old object id sourceId or typeId was not changed since they were initialized by default.
			if (sourceId < 0 || typeId < 0)
			{
				// A source or type id below zero, including the -1 used when no ids were
				// configured, keeps the shared instance unchanged.
				return marketDepthType;
			}
			// Clone the object with new type.
			MarketDepthType output = marketDepthType.Clone();
			// Calculate new type as this  (sourceId + 1) * 1000 + typeId;
			output.Type = (sourceId + 1) * 1000 + typeId;
			// Example: sourceId 2 and typeId 5 give Type 3005, and sourceId 0 with typeId 7 gives
			// 1007; adding one means any result from here is at least 1000.
			return output;
		}

		/// <summary>
		/// Permission names looked up in the "permissions" property; a type is admitted only when
		/// its name here is present there.
		/// </summary>
		private class Permissions
		{
			public static string PARAM_PERMISSION_TOTAL_VIEW = "PERMISSION_TOTAL_VIEW";
			public static string PARAM_PERMISSION_LEVEL2 = "PERMISSION_LEVEL2";
			public static string PARAM_PERMISSION_TSX_BOOK = "PERMISSION_TSX_BOOK";
			public static string PARAM_PERMISSION_NYOB = "PERMISSION_NYOB";
			public static string PARAM_PERMISSION_ARCA = "PERMISSION_ARCA";
			public static string PARAM_PERMISSION_CACOMBINED = "PERMISSION_CACOMBINED";
			public static string PARAM_PERMISSION_ATSALPHA = "PERMISSION_ATSALPHA";
			public static string PARAM_PERMISSION_ATSCA = "PERMISSION_ATSCA";
			public static string PARAM_PERMISSION_ATSPURE = "PERMISSION_ATSPURE";
			public static string PARAM_PERMISSION_ATSOMEGA = "PERMISSION_ATSOMEGA";
			public static string PARAM_PERMISSION_PINK_SHEET = "PERMISSION_PINK_SHEET";
			public static string PARAM_PERMISSION_REGIONALS = "PERMISSION_REGIONALS";
		}

		/// <summary>
		/// Initializes market depth parameters.
		/// </summary>
		/// <param name="properties">properties</param>
		public static void InitMapper(CommonUtility.JavaProperties properties)
		{
			bool deprecatedTSX = false;
			// A missing property gives an empty set, so nothing is permitted and both the map and
			// the defaults come out empty.
			ourPermissions = new PermissionsChecker(properties.GetProperty("permissions", ""));
			ourMap = new Dictionary<string, List<MarketDepthType>>();
			// Number of item<i> entries to read, with 0 passed as the fallback when the property
			// is absent.
			int count = LanriLia.CommonUtils.CommonUtils.ParseInt(properties.GetProperty("count", null), 0);
			for (int i = 0; i < count; i++)
			{
				string exch = properties.GetProperty("item" + i + ".exch", null);
				string types = properties.GetProperty("item" + i + ".type", null);
				if (string.IsNullOrEmpty(exch) || string.IsNullOrEmpty(types))
				{
					// The first item lacking an exchange or a type list ends the whole scan, so
					// later items are ignored even if count is larger.
					break;
				}
				// One item may list several exchanges, such as "A,B", and each of them gets the
				// same type list; empty pieces from doubled commas are dropped.
				string[] exchs = exch.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				string[] vals = types.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				List<MarketDepthType> permittedTypes = new List<MarketDepthType>();
				foreach (string entry in vals)
				{
					string value = entry;
					// Let's see if type name for values came in 'name:source:type' format.
					string[] smallArr = value.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
					int sourceId = -1;
					int typeId = -1;
					// Only a three-part entry such as "LEVEL2:1:4" supplies ids; with any other
					// number of parts the ids stay -1 and the entry's full text is matched as the
					// name, so "LEVEL2:1" matches nothing.
					if (smallArr.Length == 3)
					{
						value = smallArr[0];
						sourceId = LanriLia.CommonUtils.CommonUtils.ParseInt(smallArr[1], -1);
						typeId = LanriLia.CommonUtils.CommonUtils.ParseInt(smallArr[2], -1);
					}
					// Each branch needs a name match, the base type not already found by Contains
					// in this item's list, and the matching permission; if a test fails the entry
					// is skipped, since no later branch matches the same name.
					if (TYPE_LEVEL2.Equals(value, StringComparison.CurrentCultureIgnoreCase) && !permittedTypes.Contains(MarketDepthTypes.TYPE_LEVEL2) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_LEVEL2))
					{
						permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_LEVEL2, sourceId, typeId));
					}
					else if (TYPE_TOTALVIEW.Equals(value, StringComparison.CurrentCultureIgnoreCase) && !permittedTypes.Contains(MarketDepthTypes.TYPE_TOTALVIEW) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_TOTAL_VIEW))
					{
						permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_TOTALVIEW, sourceId, typeId));
					}
					else if (TYPE_NYOB.Equals(value, StringComparison.CurrentCultureIgnoreCase) && !permittedTypes.Contains(MarketDepthTypes.TYPE_NYOB) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_NYOB))
					{
						permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_NYOB, sourceId, typeId));
					}
					else if (TYPE_TSXBOOK_OLD.Equals(value, StringComparison.CurrentCultureIgnoreCase) && !permittedTypes.Contains(MarketDepthTypes.TYPE_TSXBOOK_OLD) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_TSX_BOOK))
					{
						permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_TSXBOOK_OLD, sourceId, typeId));
						// Set only when TSXOLD is actually added, and it stays set for all later
						// items.
						deprecatedTSX = true;
					}
					else if (TYPE_TSXBOOK.Equals(value, StringComparison.CurrentCultureIgnoreCase))
					{
						// Unlike the other branches, a TSX name enters here whatever the
						// permissions, and then also pulls in each combined or ATS type the user
						// holds a permission for.
						if (!permittedTypes.Contains(MarketDepthTypes.TYPE_TSXBOOK) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_TSX_BOOK))
						{
							permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_TSXBOOK, sourceId, typeId));
						}
						// add L2 sources to permissions if multi-source
						if (!permittedTypes.Contains(MarketDepthTypes.TYPE_CACOMBINED) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_CACOMBINED))
						{
							// Passing -1 ids keeps these added types as the shared
							// MarketDepthTypes instances, not renumbered by this entry's ids.
							permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_CACOMBINED, -1, -1));
						}
						if (!permittedTypes.Contains(MarketDepthTypes.TYPE_ATSALPHA) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_ATSALPHA))
						{
							permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_ATSALPHA, -1, -1));
						}
						if (!permittedTypes.Contains(MarketDepthTypes.TYPE_ATSCA) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_ATSCA))
						{
							permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_ATSCA, -1, -1));
						}
						if (!permittedTypes.Contains(MarketDepthTypes.TYPE_ATSPURE) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_ATSPURE))
						{
							permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_ATSPURE, -1, -1));
						}
						if (!permittedTypes.Contains(MarketDepthTypes.TYPE_ATSOMEGA) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_ATSOMEGA))
						{
							permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_ATSOMEGA, -1, -1));
						}
					}
					else if (TYPE_ARCA.Equals(value, StringComparison.CurrentCultureIgnoreCase) && !permittedTypes.Contains(MarketDepthTypes.TYPE_ARCA) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_ARCA))
					{
						permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_ARCA, sourceId, typeId));
					}
					else if (TYPE_CACOMBINED.Equals(value, StringComparison.CurrentCultureIgnoreCase) && !permittedTypes.Contains(MarketDepthTypes.TYPE_CACOMBINED) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_CACOMBINED))
					{
						permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_CACOMBINED, sourceId, typeId));
					}
					else if (TYPE_ATSALPHA.Equals(value, StringComparison.CurrentCultureIgnoreCase) && !permittedTypes.Contains(MarketDepthTypes.TYPE_ATSALPHA) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_ATSALPHA))
					{
						permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_ATSALPHA, sourceId, typeId));
					}
					else if (TYPE_ATSCA.Equals(value, StringComparison.CurrentCultureIgnoreCase) && !permittedTypes.Contains(MarketDepthTypes.TYPE_ATSCA) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_ATSCA))
					{
						permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_ATSCA, sourceId, typeId));
					}
					else if (TYPE_ATSPURE.Equals(value, StringComparison.CurrentCultureIgnoreCase) && !permittedTypes.Contains(MarketDepthTypes.TYPE_ATSPURE) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_ATSPURE))
					{
						permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_ATSPURE, sourceId, typeId));
					}
					else if (TYPE_ATSOMEGA.Equals(value, StringComparison.CurrentCultureIgnoreCase) && !permittedTypes.Contains(MarketDepthTypes.TYPE_ATSOMEGA) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_ATSOMEGA))
					{
						permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_ATSOMEGA, sourceId, typeId));
					}
					else if (TYPE_PINK_SHEET.Equals(value, StringComparison.CurrentCultureIgnoreCase) && !permittedTypes.Contains(MarketDepthTypes.TYPE_PINK_SHEET) && ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_PINK_SHEET))
					{
						permittedTypes.Add(PrepareType(MarketDepthTypes.TYPE_PINK_SHEET, sourceId, typeId));
					}
				}
				// An exchange whose item yields no permitted type gets no entry here; a later item
				// naming the same exchange replaces its list only if that item yields at least one
				// type.
				if (permittedTypes.Count > 0)
				{
					foreach (string exchange in exchs)
					{
						ourMap[exchange] = permittedTypes;
					}
				}
			}
			// For market depth event list \ scan.
			defaultTypes = new List<MarketDepthType>();
			// The order of the additions below is the order DefaultTypes returns.
			if (ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_TOTAL_VIEW))
			{
				defaultTypes.Add(MarketDepthTypes.TYPE_TOTALVIEW);
			}
			if (ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_LEVEL2))
			{
				defaultTypes.Add(MarketDepthTypes.TYPE_LEVEL2);
			}
			// Exactly one of the two TSX types can appear in the defaults, chosen by whether
			// TSXOLD was added above.
			if (deprecatedTSX)
			{
				if (ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_TSX_BOOK))
				{
					defaultTypes.Add(MarketDepthTypes.TYPE_TSXBOOK_OLD);
				}
			}
			else
			{
				if (ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_TSX_BOOK))
				{
					defaultTypes.Add(MarketDepthTypes.TYPE_TSXBOOK);
				}
			}
			if (ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_NYOB))
			{
				defaultTypes.Add(MarketDepthTypes.TYPE_NYOB);
			}
			if (ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_ARCA))
			{
				defaultTypes.Add(MarketDepthTypes.TYPE_ARCA);
			}
			// With TSXOLD configured, the combined and ATS types are left out of the defaults even
			// when permitted.
			if (!deprecatedTSX)
			{ // add L2 sources to permissions if multi-source
				if (ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_CACOMBINED))
				{
					defaultTypes.Add(MarketDepthTypes.TYPE_CACOMBINED);
				}
				if (ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_ATSALPHA))
				{
					defaultTypes.Add(MarketDepthTypes.TYPE_ATSALPHA);
				}
				if (ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_ATSCA))
				{
					defaultTypes.Add(MarketDepthTypes.TYPE_ATSCA);
				}
				if (ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_ATSPURE))
				{
					defaultTypes.Add(MarketDepthTypes.TYPE_ATSPURE);
				}
				if (ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_ATSOMEGA))
				{
					defaultTypes.Add(MarketDepthTypes.TYPE_ATSOMEGA);
				}
			}
			if (ourPermissions.HasPermission(Permissions.PARAM_PERMISSION_PINK_SHEET))
			{
				defaultTypes.Add(MarketDepthTypes.TYPE_PINK_SHEET);
			}
		}

		/// <summary>
		/// Holds the comma-separated permission names; matching is exact and case-sensitive, and
		/// names are not trimmed, so a space after a comma becomes part of the next name.
		/// </summary>
		private class PermissionsChecker
		{
			private HashSet<string> myPermissions;
			public PermissionsChecker(string init)
			{
				myPermissions = new HashSet<string>(init.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
			}
			public bool HasPermission(string permission)
			{
				return myPermissions.Contains(permission);
			}
		}


		/// <summary>
		/// Groups an exchange code with a source id and a type id.
		/// </summary>
		private class ExchMapping
		{
			internal string exch;
			internal sbyte sourceId;
			internal int typeId;

			internal ExchMapping(string exch, sbyte sourceId, int typeId)
			{
				this.exch = exch;
				this.sourceId = sourceId;
				this.typeId = typeId;
			}
		}

		/// <summary>
		/// Gets list of market depth types for the exchange.
		/// </summary>
		/// <param name="exchange"> exchange </param>
		/// <returns> list of market depth types for the exchange. </returns>
		public static IList<MarketDepthType> GetTypes(string exchange)
		{
			List<MarketDepthType> found;
			// An exchange absent from the map gives null rather than an empty list; calling before
			// InitMapper fails because ourMap is still null.
			IList<MarketDepthType> types = ourMap.TryGetValue(exchange, out found) ? found : null;
			if (types != null)
			{
				// A copy is returned so callers cannot change the list shared by all exchanges of
				// the same config item.
				return new List<MarketDepthType>(types);
			}
			else
			{
				return null;
			}
		}


		/// <summary>
		/// Gets default market depth types.
		/// </summary>
		/// <returns> default market depth types</returns>
		public static IList<MarketDepthType> DefaultTypes
		{
			get
			{
				// Unlike GetTypes, this returns the stored list itself, and null before InitMapper
				// has run.
				return defaultTypes;
			}
		}
	}
}
