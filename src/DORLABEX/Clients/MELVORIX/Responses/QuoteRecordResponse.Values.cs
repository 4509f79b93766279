using com.dallezo.jmaf.tuple;
using CU.ShMem;
using DORLABEX.Common;

namespace DORLABEX.Clients.MELVORIX.Responses {
    public partial class QuoteRecordResponse {
        /// <summary>
        /// The field's current value as a new handle; prices are stored as doubles, as
        /// Extensions.ToFlatStorageID types them. A field never set gives a null handle.
        /// </summary>
        private FlatHandle GetValue(ActiveField field) {
            var value = _activeRecord.ReadField(field);
            if (value is com.dallezo.jmaf.util.ConstPrice price)
                return FlatHandle.AllocScalar(price.Value);
            return value.GetFlatHandle();
        }
    }
}
