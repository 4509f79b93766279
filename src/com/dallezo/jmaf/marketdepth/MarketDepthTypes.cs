using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.marketdepth
{
	/// <summary>
	/// Provides available instances of MarketDepthTypes.
	/// </summary>
	public class MarketDepthTypes
	{
		/// <summary>
		/// The undefined view and grouping type use ids outside the real ranges (100 and up for
		/// views, 200 and up for grouping types) and are never put in the lookup maps.
		/// </summary>
		public static readonly MarketDepthView VIEW_UNDEFINED = new MarketDepthView(-100, null);
		public static readonly MarketDepthView VIEW_BOARD = new MarketDepthView(100, "comp.mardep.viewboard");
		public static readonly MarketDepthView VIEW_ODD = new MarketDepthView(101, "comp.mardep.viewodd");

		public static readonly MarketDepthGroupingType GTYPE_UNDEFINED = new MarketDepthGroupingType(-200, null, null, null, null);
		public static readonly MarketDepthGroupingType GTYPE_ORDER = new MarketDepthGroupingType(200, "comp.mardep.gtypeorder", "comp.mardep.gtypeorderlong", null, null);
		public static readonly MarketDepthGroupingType GTYPE_PRICE = new MarketDepthGroupingType(201, "comp.mardep.gtypeprice", "comp.mardep.gtypepricelong", null,	null);
		public static readonly MarketDepthGroupingType GTYPE_BROKER = new MarketDepthGroupingType(202, "comp.mardep.gtypebroker", "comp.mardep.gtypebrokerlong", MarketDepthFieldSets.GetFields(5), MarketDepthFieldSets.GetDefaultFields(5));

		public static readonly MarketDepthType TYPE_UNDEFINED = new MarketDepthType(-1, "common.empty", null, null, null, null);
		public static readonly MarketDepthType TYPE_LEVEL2 = new MarketDepthType(1, "comp.mardep.l2", MarketDepthFieldSets.GetFields(1), MarketDepthFieldSets.GetDefaultFields(1), null, null);
		public static readonly MarketDepthType TYPE_TOTALVIEW = new MarketDepthType(0, "comp.mardep.totv", MarketDepthFieldSets.GetFields(0), MarketDepthFieldSets.GetDefaultFields(0), null, null);
		public static readonly MarketDepthType TYPE_NYOB = new MarketDepthType(3, "comp.mardep.nyob", MarketDepthFieldSets.GetFields(3), MarketDepthFieldSets.GetDefaultFields(3), null, null);
		public static readonly MarketDepthType TYPE_TSXBOOK = new MarketDepthType(2, "comp.mardep.tsx", MarketDepthFieldSets.GetFields(2), MarketDepthFieldSets.GetDefaultFields(2), new List<MarketDepthView>{VIEW_BOARD, VIEW_ODD}, new List<MarketDepthGroupingType>{GTYPE_ORDER, GTYPE_PRICE, GTYPE_BROKER});
		public static readonly MarketDepthType TYPE_ARCA = new MarketDepthType(4, "comp.mardep.arca", MarketDepthFieldSets.GetFields(4), MarketDepthFieldSets.GetDefaultFields(4), null, null);
		public static readonly MarketDepthType TYPE_CACOMBINED = new MarketDepthType(5, "comp.mardep.cacombined", MarketDepthFieldSets.GetFields(2), MarketDepthFieldSets.GetDefaultFields(2), new List<MarketDepthView>{VIEW_BOARD, VIEW_ODD}, new List<MarketDepthGroupingType>{GTYPE_ORDER, GTYPE_PRICE, GTYPE_BROKER});
		public static readonly MarketDepthType TYPE_ATSALPHA = new MarketDepthType(6, "comp.mardep.atsalpha", MarketDepthFieldSets.GetFields(2), MarketDepthFieldSets.GetDefaultFields(2), new List<MarketDepthView>{VIEW_BOARD, VIEW_ODD}, new List<MarketDepthGroupingType>{GTYPE_ORDER, GTYPE_PRICE, GTYPE_BROKER});
		public static readonly MarketDepthType TYPE_ATSCA = new MarketDepthType(7, "comp.mardep.atsca", MarketDepthFieldSets.GetFields(2), MarketDepthFieldSets.GetDefaultFields(2), new List<MarketDepthView>{VIEW_BOARD, VIEW_ODD}, new List<MarketDepthGroupingType>{GTYPE_ORDER, GTYPE_PRICE, GTYPE_BROKER});
		public static readonly MarketDepthType TYPE_ATSPURE = new MarketDepthType(8, "comp.mardep.atspure", MarketDepthFieldSets.GetFields(2), MarketDepthFieldSets.GetDefaultFields(2), new List<MarketDepthView>{VIEW_BOARD, VIEW_ODD}, new List<MarketDepthGroupingType>{GTYPE_ORDER, GTYPE_PRICE, GTYPE_BROKER});
		public static readonly MarketDepthType TYPE_ATSOMEGA = new MarketDepthType(9, "comp.mardep.atsomega", MarketDepthFieldSets.GetFields(2), MarketDepthFieldSets.GetDefaultFields(2), new List<MarketDepthView>{VIEW_BOARD, VIEW_ODD}, new List<MarketDepthGroupingType>{GTYPE_ORDER, GTYPE_PRICE, GTYPE_BROKER});
		/// <summary>
		/// Shares the display key and field set 2 with TYPE_TSXBOOK but has no views or grouping
		/// types.
		/// </summary>
		public static readonly MarketDepthType TYPE_TSXBOOK_OLD = new MarketDepthType(10, "comp.mardep.tsx", MarketDepthFieldSets.GetFields(2), MarketDepthFieldSets.GetDefaultFields(2), null, null);
		public static readonly MarketDepthType TYPE_PINK_SHEET = new MarketDepthType(11, "comp.mardep.pinksheet", MarketDepthFieldSets.GetFields(6), MarketDepthFieldSets.GetDefaultFields(6), null, null);
		public static readonly MarketDepthType TYPE_REGIONALS = new MarketDepthType(20, "comp.mardep.regionals", MarketDepthFieldSets.GetFields(7), MarketDepthFieldSets.GetDefaultFields(7), null, null);

		private static Dictionary<int?, MarketDepthType> asMap = new Dictionary<int?, MarketDepthType>();
		private static Dictionary<int?, MarketDepthView> viewsAsMap = new Dictionary<int?, MarketDepthView>();
		private static Dictionary<int?, MarketDepthGroupingType> gtypeAsMap = new Dictionary<int?, MarketDepthGroupingType>();
		/// <summary>
		/// The maps are filled after the fields, because static fields are set in text order before
		/// the static constructor runs. TYPE_UNDEFINED is left out, so GetType(-1) returns null.
		/// </summary>
		static MarketDepthTypes()
		{
			asMap[TYPE_LEVEL2.Type] = TYPE_LEVEL2;
			asMap[TYPE_TOTALVIEW.Type] = TYPE_TOTALVIEW;
			asMap[TYPE_NYOB.Type] = TYPE_NYOB;
			asMap[TYPE_TSXBOOK.Type] = TYPE_TSXBOOK;
			asMap[TYPE_ARCA.Type] = TYPE_ARCA;
			asMap[TYPE_CACOMBINED.Type] = TYPE_CACOMBINED;
			asMap[TYPE_ATSALPHA.Type] = TYPE_ATSALPHA;
			asMap[TYPE_ATSCA.Type] = TYPE_ATSCA;
			asMap[TYPE_ATSPURE.Type] = TYPE_ATSPURE;
			asMap[TYPE_ATSOMEGA.Type] = TYPE_ATSOMEGA;
			asMap[TYPE_TSXBOOK_OLD.Type] = TYPE_TSXBOOK_OLD;
			asMap[TYPE_PINK_SHEET.Type] = TYPE_PINK_SHEET;
			asMap[TYPE_REGIONALS.Type] = TYPE_REGIONALS;

			viewsAsMap[VIEW_BOARD.Type] = VIEW_BOARD;
			viewsAsMap[VIEW_ODD.Type] = VIEW_ODD;

			gtypeAsMap[GTYPE_ORDER.Type] = GTYPE_ORDER;
			gtypeAsMap[GTYPE_PRICE.Type] = GTYPE_PRICE;
			gtypeAsMap[GTYPE_BROKER.Type] = GTYPE_BROKER;
		}

		/// <summary>
		/// Returns MarketDepthTypes instance corresponding to given type Id, or null if not supported.
		/// </summary>
		/// <param name="type">type Id</param>
		/// <returns>MarketDepthTypes instance corresponding to given type Id, or null if not supported.</returns>
		public static MarketDepthType GetType(int type)
		{
			MarketDepthType mdType;
			asMap.TryGetValue(type, out mdType);
			return mdType;
		}

		/// <summary>
		/// Returns MarketDepthView instance corresponding to given view Id, or null if not supported.
		/// </summary>
		/// <param name="view">view Id</param>
		/// <returns>MarketDepthView instance corresponding to given view Id, or null if not supported.</returns>
		public static MarketDepthView GetView(int view)
		{
			MarketDepthView mdView;
			viewsAsMap.TryGetValue(view, out mdView);
			return mdView;
		}

		/// <summary>
		/// Returns MarketDepthGroupingType instance corresponding to given grouping type Id, or null if not supported.
		/// </summary>
		/// <param name="groupingType">grouping type Id</param>
		/// <returns>MarketDepthGroupingType instance corresponding to given grouping type Id, or null if not supported.</returns>
		public static MarketDepthGroupingType GetGroupingType(int groupingType)
		{
			MarketDepthGroupingType gType;
			gtypeAsMap.TryGetValue(groupingType, out gType);
			return gType;
		}

		/// <summary>
		/// Returns true if combination of type, view and grouping type is supported. 
		/// For types with own type info, type id : <br/>
		/// - greater than 1000, returns true. <br/>
		/// - equal -1, returns false.<br/>
		/// - otherwise returns true if type, view and grouping types are supported.<br/>
		/// </summary>
		/// <param name="type">type Id</param>
		/// <param name="view">view Id</param>
		/// <param name="groupingType">grouping type Id</param>
		/// <returns>true if combination of type, view and grouping type is supported, false otherwise.</returns>
		public static bool IsAllowed(int type, int view, int groupingType)
		{
			// Ids above 1000 are allowed without any check of view or grouping type.
			if (type > 1000)
			{
				return true;
			}
			if (type == TYPE_UNDEFINED.Type)
			{
				return false;
			}
			MarketDepthType mdType = GetType(type);
			if (mdType == null)
			{
				return false;
			}
			// A type that has views needs a known view from its own list.
			if (mdType.HasViews())
			{
				MarketDepthView v = GetView(view);
				if (v == null || !mdType.Views.Contains(v))
				{
					return false;
				}
			}
			// A type without views only accepts the undefined view.
			if (!mdType.HasViews() && view != VIEW_UNDEFINED.Type)
			{
				return false;
			}
			// A type with grouping types also accepts the undefined grouping type; any other must
			// be in its list.
			if (mdType.HasGroupingTypes() && groupingType != GTYPE_UNDEFINED.Type)
			{
				MarketDepthGroupingType gType = GetGroupingType(groupingType);
				if (gType == null || !mdType.GroupingTypes.Contains(gType))
				{
					return false;
				}
			}
			if (!mdType.HasGroupingTypes() && groupingType != GTYPE_UNDEFINED.Type)
			{
				return false;
			}

			return true;
		}
	}
}
