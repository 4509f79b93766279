/*
 * Supplies a sorted list of condition strings read from mapping 0 of the connector's mapping
 * provider for type 1. The last received values are cached in a static field shared by all
 * instances. When the cache is filled, a new response returns it at once as OK. Otherwise it
 * starts Busy, registers as mapping and status listener, and refills its value on each mapping-0
 * change through Update. Dispose removes both listeners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CU.ShMem;
using com.dallezo.jmaf.mapping;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.Core;
using DORLABEX.Common.DLValues;
using DORLABEX.Clients.MELVORIX.Requests;
using DORLABEX.Clients.Common.Statuses;

namespace DORLABEX.Clients.MELVORIX.Responses
{
	public class ConditionsResponse : MELVORIXResponse<ConditionsRequest, TStringArray>, MappingListener
	{
		private volatile MappingProvider _mappingProvider;
		/// <summary>
		/// Static, so every later response reuses the values from the most recent Update without
		/// waiting on the provider.
		/// </summary>
		private static volatile ICollection _conditions;

		private volatile bool _disposedValue;
		internal ConditionsResponse(ConditionsRequest request, IELJConnector dp) : base(request, dp) { }
		protected override void Initialize(IELJConnector dp, out TStringArray value, out IDLStatus status)
		{
			if (_conditions != null)
			{
				value = SMValueFactory.Instance.ConstructStringArray(FilterConditions(_conditions));
				status = OKStatus.Instance;
				OnStatusChanged();
				return;
			}
			value = SMValueFactory.Instance.ConstructStringArray();
			_mappingProvider = dp.GetMappingProviderFor(1);
			// With no provider, the value stays empty and the status stays the base Status.
			if (_mappingProvider == null)
			{
				status = Status;
				return;
			}
			status = new BusyStatus();
			_mappingProvider.AddMappingListener(this);
			_mappingProvider.AddStatusListener(this);
			Update();
		}

		void MappingListener.OnMappingChanged(int mappingType, int mappingID)
		{
			// Only mapping ID 0 matters, the same one Update reads.
			if (mappingID == 0)
			{
				Update();
			}
		}

		private void Update()
		{
			var mapping = _mappingProvider.GetMappingFor(0);
			if (mapping != null)
			{
				Value.Clear();
				Value.AppendRange(FilterConditions(_conditions = mapping.Values));
				// A snapshot stops receiving mapping changes after the first fill, but it stays a
				// status listener until Dispose.
				if (Request.IsSnapshot)
				{
					_mappingProvider.RemoveMappingListener(this);
				}

				// This relies on a not-OK status here being the BusyStatus set in Initialize,
				// which is switched to OK on the first fill.
				if (!Status.IsOK)
				{
					((BusyStatus)Status).SetOK();
				}

				OnStatusChanged();
			}
		}

		/// <summary>
		/// Drops empty entries and those not starting with a letter, removes exact duplicates, and
		/// sorts ignoring case. For example, {"b","A","","1x","b"} becomes "A","b". Distinct is
		/// case-sensitive, so "a" and "A" would both stay.
		/// </summary>
		private static IEnumerable<string> FilterConditions(ICollection conditions)
		{
			return (from it in ToEnumerable(conditions)
				where it.Length > 0 && Char.IsLetter(it[0])
				select it)
				.Distinct()
				.OrderBy(it => it, System.StringComparer.OrdinalIgnoreCase);
		}

		private static IEnumerable<string> ToEnumerable(ICollection values)
		{
			// The foreach casts each element to string, so a non-string element throws
			// InvalidCastException during enumeration.
			foreach (string value in values)
			{
				yield return value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (!_disposedValue)
			{
				if (disposing)
				{
					if (_mappingProvider != null)
					{
						_mappingProvider.RemoveMappingListener(this);
						_mappingProvider.RemoveStatusListener(this);
					}
				}

				_disposedValue = true;
			}

			base.Dispose(disposing);
		}
	}
}
