/*
 * Replies once with every function name the expression engine knows, sorted by the default string
 * ordering, and then disposes itself, so the service ends within its constructor.
 */
using System.Linq;
using CU.ShMem;
using DORLABEX.Providers.Common.Services;
using DORTANEX.FormulaValue;
using DORLABEX.Common.DLValues;

namespace DORLABEX.Providers.StudyProvider.Services
{
    internal class FormulaListSvc : ProxyService
    {
        internal FormulaListSvc(NodeSvcLink service, DORTANEX.FormulaValue.ExpressionEngine engine)
            : base(service)
        {
            var minSuggestions = engine.GetFunctions()
                .Select(it => it.Name)
                .OrderBy(it => it);
            SetReply(SMValueFactory.Instance.ConstructStringArray(minSuggestions));
            Dispose();
        }
    }
}
