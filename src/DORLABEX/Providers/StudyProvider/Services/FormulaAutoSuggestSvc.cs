/*
 * Answers a formula auto-suggest request at once. The engine's function names that start with the
 * keyword, ignoring case, are sorted, cut to the requested maximum and set as a string array
 * reply, and the service then disposes itself.
 */
using System.Linq;
using CU.ShMem;
using DORLABEX.Providers.Common.Services;
using DORTANEX.FormulaValue;
using DORLABEX.Common.DLValues;

namespace DORLABEX.Providers.StudyProvider.Services
{
    internal class FormulaAutoSuggestSvc : ProxyService
    {
        internal FormulaAutoSuggestSvc(string keyword, int maxNumberOfSuggestions, NodeSvcLink service, 
            DORTANEX.FormulaValue.ExpressionEngine engine)
            : base(service)
        {
            var minSuggestions = engine.GetFunctions()
                .Where(it => it.Name.StartsWith(keyword, System.StringComparison.OrdinalIgnoreCase))
                .Select(it => it.Name)
                .OrderBy(it => it);
            SetReply(SMValueFactory.Instance.ConstructStringArray(
                maxNumberOfSuggestions <= 0 ? minSuggestions : minSuggestions.Take(maxNumberOfSuggestions)));
            Dispose();
        }
    }
}
