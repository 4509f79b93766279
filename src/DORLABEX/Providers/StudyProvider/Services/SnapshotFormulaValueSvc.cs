/*
 * Runs the base formula refresh for the single link given at construction. The constructor starts
 * the refresh timer. On release, the timer is stopped on the provider node's thread before the
 * base disposes the values.
 */
using ExpressionEngine.Interfaces;

using CU.ShMem;
using DORLABEX.Base;
using DORTANEX.FormulaValue;
using DORLABEX.Common.Processors;

namespace DORLABEX.Providers.StudyProvider.Services
{
	using ExpressionEngine = DORTANEX.FormulaValue.ExpressionEngine;

	//===================================================================================================================
	internal class SnapshotFormulaValueSvc : FormulaValueSvc
	{
		public SnapshotFormulaValueSvc(NodeSvcLink svc, XLFormulaValueParamsView request, ExpressionEngine engine, Provider provider) : base(svc, request, engine, provider)
		{
			StartTimer();
		}

		protected override void ReleaseEE()
		{
			if (ProviderNode.Instance.InvokeRequired)
			{
				ProviderNode.Instance.Invoke(ReleaseEE);
				return;
			}
			StopTimer();

			base.ReleaseEE();
		}
	}
}
