using System;
using System.Linq;
using com.dallezo.jmaf.charts;
using CU.ShMem;
using DORLABEX.Common;

namespace DORLABEX.Clients.MELVORIX.Responses {
    public partial class TimeSeriesColumnResponse {
        /// <summary>
        /// The named field's value at the iterator's bar; prices are stored as doubles, as
        /// Extensions.ToFlatStorageID types them. A name the series lacks gives a null handle.
        /// </summary>
        private FlatHandle GetValue(string field, TimeSeriesIterator iterator) {
            var tsField = _timeSeries.TimeSeriesFields
                .FirstOrDefault(it => string.Equals(it.Name, field, StringComparison.OrdinalIgnoreCase));
            if (tsField == null)
                return FlatHandle.Null;

            var value = iterator.ReadField(tsField);
            if (value is com.dallezo.jmaf.util.ConstPrice price)
                return FlatHandle.AllocScalar(price.Value);
            return value.GetFlatHandle();
        }
    }
}
