/*
 * Shares one live formula computation among many service links, keyed in a process-wide cache by
 * the request key and formulas. A Proxy looks the service up there and either attaches its link or
 * constructs a new instance. A new instance registers itself and each formula value in the cache
 * and starts the refresh timer. Replies and progress fan out to every attached link, and detaching
 * the last link records an idle tick. ReleaseEE removes the same cache entries on the provider
 * node's thread before the values are disposed.
 */
using System;
using System.Collections.Generic;
using DORLABEX.Base;
using DORTANEX.FormulaValue;
using ExpressionEngine.Interfaces;
using CU.ShMem;
using DORLABEX.Common.Processors;

namespace DORLABEX.Providers.StudyProvider.Services
{
	using ExpressionEngine = DORTANEX.FormulaValue.ExpressionEngine;

	//===================================================================================================================
	internal class LiveFormulaValueSvc : FormulaValueSvc
	{
		private readonly HashSet<NodeSvcLink> _svcLinks;
		protected HashSet<NodeSvcLink> SvcLinks => _svcLinks;

		/// <summary>
		/// Tick count when the link set last became empty; a later Attach does not reset it.
		/// </summary>
		private int _idleSince;

		public int RefCount => _svcLinks.Count;

		public int IdleSince => _idleSince;

		/// <summary>
		/// The base gets no link of its own; replies go to the links in _svcLinks instead.
		/// </summary>
		protected LiveFormulaValueSvc(NodeSvcLink svc, XLFormulaValueParamsView request, ExpressionEngine engine, Provider provider) : base(null, request, engine, provider)
		{
			_svcLinks = new HashSet<NodeSvcLink>();
			Attach(svc);
			try
			{
				if (!String.IsNullOrWhiteSpace(request.Key.Value)) // never put in cache something by an empty (not yet valid) key!
				{
					var key = request.Key.Value;
					var count = FormulaValues.Count;
					for (var i = 0; i < count; ++i)
					{
						var value = FormulaValues[i];
						var formula = request.Formulas.GetStringAt((UInt32)i);
						// Each value is also cached under the part of the key before the first '|'
						// plus its formula. A key without '|' makes Substring throw, and that
						// exception reaches SetError.
						Cache.Instance.AddValue(Cache.CreateCacheKey(key.Substring(0, key.IndexOf("|")), formula), value);
					}
					Cache.Instance.AddFormulaValueSvc(Cache.CreateCacheKey(key, request.Formulas.GetStringArray()), this);
				}
				StartTimer();
			}
			catch (Exception exc)
			{
				SetError(exc.Message);
			}
		}

		protected override void Register()
		{
		}

		protected override void Unregister()
		{
		}

		/// <summary>
		/// Returns false for a link that is already attached. A new link receives the current value
		/// right away if one exists.
		/// </summary>
		public virtual bool Attach(NodeSvcLink svc)
		{
			if (_svcLinks.Add(svc))
			{
				var value = Value;
				if (value != null)
					svc.SetReply(value.GetHandle(true));

				return true;
			}
			return false;
		}

		public void Detach(NodeSvcLink svc)
		{
			_svcLinks.Remove(svc);

			if (RefCount == 0)
				_idleSince = Environment.TickCount;
		}

		protected override void SetInfo()
		{
			// _svcLinks is still null while the base constructor runs, so calls made then reach no
			// links.
			if (_svcLinks != null)
				foreach (var l in _svcLinks)
					if (!IsDisposed)
						l.SetInfo(SvcInfo?.GetHandle(true) ?? FlatHandle.Null);
		}

		protected override void SetReply()
		{
			// Publishing is skipped while a newer change is pending, because the next tick
			// replaces the value.
			if (_svcLinks != null && !IsValueChanged)
				foreach (var l in _svcLinks)
					if (!IsDisposed)
						l.SetReply(Value?.GetHandle(true) ?? FlatHandle.Null);
		}

		protected override void ReleaseEE()
		{
			// Teardown is marshalled to the provider node's thread, and the rest of the method
			// then runs there.
			if (ProviderNode.Instance.InvokeRequired)
			{
				ProviderNode.Instance.Invoke(ReleaseEE);
				return;
			}
			StopTimer();

			var values = FormulaValues;

			if (values != null)
			{
				var key = Key;

				if (!String.IsNullOrWhiteSpace(key)) // never put in cache something by an empty (not yet valid) key!
				{
					var formulas = Formulas;

					Cache.Instance.RemoveFormulaValueSvc(Cache.CreateCacheKey(key, formulas));

					var count = values.Count;
					var longKey = key.Substring(0, key.IndexOf("|"));
					for (var i = 0; i < count; ++i)
					{
						var formula = formulas[i];
						var value = values[i];

						Cache.Instance.RemoveValue(Cache.CreateCacheKey(longKey, formula), value);
					}
				}
			}
			base.ReleaseEE();
		}

		public new class Proxy : Common.Services.ProxyService
		{
			private readonly LiveFormulaValueSvc _fvs;

			public Proxy(NodeSvcLink svc, XLFormulaValueParamsView rq, ExpressionEngine engine, Provider provider) : base(svc)
			{
				var cacheKey = Cache.CreateCacheKey(rq.Key.Value, rq.Formulas.GetStringArray());

				if (Cache.Instance.TryGetFormulaValueSvc(cacheKey, out var fvs))
				{
					_fvs = fvs;
			
					_fvs.Attach(svc);
				}
				else
				{
					_fvs = new LiveFormulaValueSvc(svc, rq, engine, provider);
				}
			}

			protected override void Dispose(bool disposing)
			{
				_fvs?.Detach(SvcLink);
			}
		}
	}
}
