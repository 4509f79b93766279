using System;
using System.Linq;
using System.Collections.Generic;

using DORLABEX.Recognition.Data;
using DORLABEX.Recognition.Context;
using DORLABEX.Recognition.Context.Entities;

using static DORLABEX.Recognition.Data.Extensions;

namespace DORLABEX.Recognition.TimeAndSales {
    /// <summary>
    /// Simple extension of <see cref="Context.Entities.Recognition"/> message, having access to recognition fields.
    /// </summary>
    public class TimeAndSalesInfo {
        private readonly Context.Entities.Recognition _recognition;

        public TimeAndSalesInfo(Context.Entities.Recognition recognition) {
            _recognition = recognition;
            // Message values are parsed only on the first field read, then reused for every later
            // read on this instance.
            _values = new Lazy<IDictionary<RecognitionRecordField, object>>(() => _recognition.Message.GetRecognitionValues());
        }

        public DateTime DateTime => _recognition.SentDate;

        private RecognitionRecordField[] Fields => _values.Value.Keys.ToArray();

        private readonly Lazy<IDictionary<RecognitionRecordField, object>> _values;

        /// <summary>
        /// A field absent from the message yields null instead of throwing.
        /// </summary>
        internal object this[RecognitionRecordField field] {
            get {
                return
                    _values.Value.ContainsKey(field)
                        ? _values.Value[field]
                        : null;
            }
        }

        public object ReadField(RecognitionRecordField field) {
            return this[field];
        }

        /// <summary>
        /// The value is unboxed directly only when the field's declared type matches T; otherwise
        /// Convert.ChangeType converts it, so a stored 2.7 read as int gives 3 and a long beyond
        /// int range throws OverflowException. A missing field has a null value, which throws on
        /// either path instead of returning zero.
        /// </summary>
        private T ReadField<T>(RecognitionRecordField field) {
            return
                (T)(field.FieldType == typeof(T)
                    ? ReadField(field)
                    : Convert.ChangeType(ReadField(field), typeof(T)));
        }

        /// <summary>
        /// Read <see cref="double"/> field value from tick record.
        /// </summary>
        /// <param name="field"><see cref="RecognitionRecordField"/> object to read.</param>
        /// <returns>The read double field value.</returns>
        public double ReadDoubleField(RecognitionRecordField field) {
            // Works for any field type Convert can turn into a double.
            return ReadField<double>(field);
        }

        /// <summary>
        /// Read <see cref="int"/> field value from tick record.
        /// </summary>
        /// <param name="field"><see cref="RecognitionRecordField"/> object to read.</param>
        /// <returns>The read int field value.</returns>
        public int ReadIntField(RecognitionRecordField field) {
            return ReadField<int>(field);
        }

        /// <summary>
        /// Read <see cref="long"/> field value from tick record.
        /// </summary>
        /// <param name="field"><see cref="RecognitionRecordField"/> object to read.</param>
        /// <returns>The read long field value.</returns>
        public long ReadLongField(RecognitionRecordField field) {
            return ReadField<long>(field);
        }
    }
}
