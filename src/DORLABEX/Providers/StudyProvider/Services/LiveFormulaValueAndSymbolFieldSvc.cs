/*
 * Extends the shared live service so that its reply also carries the symbol fields the engine
 * returns with the formula values. The symbol list is filled once, inside the GetValues call that
 * the base constructor makes. Value exposes the Values part of the same response, and the base
 * refresh writes its matrix there. Attach and SetReply publish the whole response rather than only
 * the values.
 */
using System.Collections.Generic;

using CU.ShMem;

using DORLABEX.Base;

using DORTANEX.FormulaValue;

using ExpressionEngine.Interfaces;

namespace DORLABEX.Providers.StudyProvider.Services
{
	using ExpressionEngine = DORTANEX.FormulaValue.ExpressionEngine;

	//===================================================================================================================
	internal class LiveFormulaValueAndSymbolFieldSvc : LiveFormulaValueSvc
	{
		private TFormulaValueAndSymbolField _response;

		/// <summary>
		/// Creates an empty response when none exists, so Value is never read from null.
		/// </summary>
		public override IFlatObject Value => (_response ??= new TFormulaValueAndSymbolField()).Values;

		//-------------------------------------------------------------------------------------------------------------
		private LiveFormulaValueAndSymbolFieldSvc(NodeSvcLink svc, XLFormulaValueParamsView request,
			ExpressionEngine engine, Provider provider) : base(svc, request, engine, provider)
		{}

		protected override IList<IValue> GetValues(XLFormulaValueParamsView request, ExpressionEngine engine)
		{
			// Runs from the base constructor, before this class's constructor body.
			_response = new TFormulaValueAndSymbolField();

			var values = engine.Get(request, out var symbols);

			if (symbols != null)
				_response.SymbolFieldList.AppendRange(symbols);

			return values;
		}

		public override bool Attach(NodeSvcLink svc)
		{
			if (SvcLinks.Add(svc))
			{
				// A new link gets the current response at once instead of waiting for the next
				// change.
				if (_response != null)
					svc.SetReply(_response.GetHandle(true));

				return true;
			}
			return false;
		}

		protected override void SetInfo()
		{
			if (SvcLinks != null)
				foreach (var l in SvcLinks)
					if (!IsDisposed)
						l.SetInfo(SvcInfo?.GetHandle(true) ?? FlatHandle.Null);
		}

		protected override void SetReply()
		{
			if (SvcLinks != null && !IsValueChanged)
				foreach (var l in SvcLinks)
					if (!IsDisposed)
						l.SetReply(_response?.GetHandle(true) ?? FlatHandle.Null);
		}

		protected override void ReleaseValue()
		{
			_response?.Dispose();
		}

		/// <summary>
		/// Reuses a cached service for the same key and formulas when one exists. Disposing the
		/// proxy only detaches its link, so the shared service stays alive for the other links.
		/// </summary>
		public new class Proxy : Common.Services.ProxyService
		{
			private readonly LiveFormulaValueAndSymbolFieldSvc _fvs;

			public Proxy(NodeSvcLink svc, XLFormulaValueParamsView rq, ExpressionEngine engine, Provider provider) : base(svc)
			{
				var cacheKey = Cache.CreateCacheKey(rq.Key.Value, rq.Formulas.GetStringArray());

				if (Cache.Instance.TryGetFormulaValueSvc(cacheKey, out var fvs))
				{
					_fvs = (LiveFormulaValueAndSymbolFieldSvc)fvs;
			
					_fvs.Attach(svc);
				}
				else
				{
					_fvs = new LiveFormulaValueAndSymbolFieldSvc(svc, rq, engine, provider);
				}
			}

			protected override void Dispose(bool disposing)
			{
				_fvs?.Detach(SvcLink);
			}
		}
	}
}
