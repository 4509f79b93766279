/*
 * Specializes the base manager for waterfall data. It fills parameters from a defaults map, and
 * before each retrieval it rewrites symbol aliases and records usage. A static entry runs one
 * retrieval into a test result record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CU.Core.Test;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using UI.Common.Services;
using UI.Waterfall;
using XL.Services;
using DradaVo.UsageTracking;

namespace UI.Managers
{
	public class WaterfallManager : BaseManager<UI.Waterfall.Waterfall, WaterfallXL, WaterfallParams, WaterfallParamsView, TVarView>
	{
		public WaterfallManager ()
			: base (@"WaterfallDefaultParams.json", UI.Common.Data.FieldType.Waterfall)
		{
		}

		/// <summary>
		/// Only keys present in the map are copied, so absent keys leave their parameter unchanged.
		/// RowCount and ConditionLogic go through Convert.ToInt32, so a non-numeric value throws
		/// instead of being skipped.
		/// </summary>
		protected override void ReadDefaultParams (Dictionary<string, object> values, WaterfallParams parameters)
		{
			object value;
			if (values.TryGetValue (@"Title", out value))
				parameters.Title.Set (value);
			if (values.TryGetValue (@"Filter", out value))
				parameters.TypeFilter.Set (value);
			if (values.TryGetValue (@"RowCount", out value))
				parameters.RowCount.Set (Convert.ToInt32 (value));
			if (values.TryGetValue (@"PriceRange", out value))
				parameters.PriceFilter.Set (value);
			if (values.TryGetValue (@"SizeRange", out value))
				parameters.SizeFilter.Set (value);
			if (values.TryGetValue (@"ValueRange", out value))
				parameters.ValueFilter.Set (value);
			if (values.TryGetValue (@"BrokerID", out value))
				parameters.BrokerID.Set (value);
			if (values.TryGetValue (@"Conditions", out value))
				parameters.ConditionsFilter.Set (value);
			if (values.TryGetValue (@"ConditionLogic", out value))
				parameters.ConditionsLogic.Set (Convert.ToInt32 (value));
		}

		/// <summary>
		/// Translation runs first, so the view handed to usage tracking already holds the
		/// translated symbols.
		/// </summary>
		protected override void DoBeforeRetrieveData ()
		{
			translateAliasesInRequest();
			UsageTrackingManager.Enqueue(_params.GetView(), _isRefreshMode);
		}

		private void translateAliasesInRequest ()
		{
			var symbols = _params.SymbolList.GetView ().GetStringList ();
			var aliases = CommonUIDataService.Instance.GetAliasTranslation (symbols, false).ToList ();
			// Clearing before appending replaces the request's symbols with the translated ones
			// instead of adding them alongside.
			_params.SymbolList.Clear ();
			_params.SymbolList.AppendRange (aliases);
		}

		/// <summary>
		/// Uses a short-lived manager that is disposed on exit and returns GetResultMatrix's
		/// success flag; statusText is passed by reference so the call can update it.
		/// </summary>
		public static bool Execute (ref string statusText, TestResultRecord dstMatrix, WaterfallParams rq, int toutMs)
		{
			using (var mgr = new WaterfallManager ()) {
				// The shared TestResultRecord.Current points at dstMatrix only while the retrieval
				// runs, and is cleared before returning.
				TestResultRecord.Current = dstMatrix;
				bool ret = mgr.GetResultMatrix (ref statusText, dstMatrix, rq, toutMs);
				TestResultRecord.Current = null;

				return ret;
			}
		}
	}
}
