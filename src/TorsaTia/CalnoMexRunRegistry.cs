/*
 * Registers each service-specific test run type with the shared TestRunRegistry, keyed by the name
 * the type publishes through its static SvcName property. InitIfNeeded uses a flag so that
 * repeated calls register the types only once.
 */
using CU.Core.Test;
using CU;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.BondCurves;
using DORLABEX.Base.TimeSeries;
using DORLABEX.Base.DataPoint;
using DORLABEX.Base.Quotes;
using DORLABEX.Base.ForwardCurves;
using DORLABEX.Base.FormulaBuilder;
using DORLABEX.Base.TimeAndSales;

namespace TorsaTia
{
    public static class CalnoMexRunRegistry
    {
        public static bool IsInitialized { get; private set; }

        public static void InitIfNeeded()
        {
            if(IsInitialized)
                return;

            // The flag is set only after Init returns, so if a registration throws, the next
            // InitIfNeeded call runs every registration again.
            Init();
            IsInitialized = true;
        }

        /// <summary>
        /// Calling Init directly leaves IsInitialized unchanged, so a later InitIfNeeded still runs
        /// all twelve registrations again.
        /// </summary>
        public static void Init()
        {
            Register<CalnoMexRun_QuoteTableSvc>();
            Register<CalnoMexRun_DataPointSvc>();
            Register<CalnoMexRun_TimeSeriesSvc>();
            Register<CalnoMexRun_FormulaBuilderSvc>();
            Register<CalnoMexRun_ForwardCurvesSvc>();
            Register<CalnoMexRun_BondCurvesSvc>();
            Register<CalnoMexRun_TimeAndSalesSvc>();
            Register<CalnoMexRun_WaterfallSvc>();
            Register<CalnoMexRun_MarketDepthSvc>();
            Register<CalnoMexRun_OptionsSvc>();
            Register<CalnoMexRun_BondAnalyticsSvc>();
            Register<CalnoMexRun_FixedIncomeSvc>();
        }
        
        private static void Register<TestRunType>() where TestRunType:ITestRun
        {
            // The name is read from the type itself, so each run class must expose a static string
            // property named exactly SvcName.
            Register<TestRunType>(GetSvcName<TestRunType>());
        }
        
        private static string GetSvcName<TestRunType>()
        {
            return ReflectionUtil<TestRunType>.SafeGetStaticPropertyValue<string>("SvcName");
        }

        private static void Register<TestRunType>(string svcName) where TestRunType : ITestRun
        {
            TestRunRegistry.Instance.Register<TestRunType>(svcName);
        }
    }
}
