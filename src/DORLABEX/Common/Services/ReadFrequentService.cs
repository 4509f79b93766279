/*
 * Declares the node service for ServiceType.ReadFrequent, plus an extension that turns a
 * TVarRecordView of names and numeric values into the names ranked by value.
 */
using System.Collections.Generic;
using CU.ShMem;
using DORLABEX.Base;
        using System.Linq;

namespace DORLABEX.Common.Services
{
    public class ReadFrequentService : NodeSvcT<XLReadFrequent, XLReadFileView, TVarRecordView>
    {
        #region constructors
        public ReadFrequentService() : base(new TSvcType(ServiceType.ReadFrequent))
        { }

        public ReadFrequentService(XLReadFrequent rqData, System.Action<INodeSvcT<XLReadFileView, TVarRecordView>> onChanged)
            : base(new TSvcType(ServiceType.ReadFrequent), rqData, onChanged)
        { }
        #endregion
    }

    public static class ReadFrequentServiceExtensions
    {
        /// <summary>
        /// Returns nothing when either column is null. Otherwise it pairs each name with the double
        /// at the same index and sorts by that value, highest first: names x, y, z with values 2,
        /// 5, 1 give y, x, z, and equal values keep their index order.
        /// </summary>
        public static IEnumerable<string> GetFrequentNames(this TVarRecordView varRecordView)
        {
            var names = varRecordView.Names;
            var values = varRecordView.Values;
            if (names.IsNull || values.IsNull)
            {
                return Enumerable.Empty<string>();
            }
            return Enumerable.Range(0, (int) names.Count).Select(index => new {Name = names.GetStringAt((uint) index), Value = values.GetScalarAt<double>((uint)index)})
                .OrderByDescending(it => it.Value).Select(it => it.Name);
        }
    }
}
