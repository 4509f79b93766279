/*
 * Holds one of six kinds of value, chosen by the constructor that ran, and records that kind in
 * _type. Each implicit conversion, and GetEnumerator, checks _type and hands back the stored value
 * only when it matches; otherwise it throws InvalidOperationException, so a caller must know which
 * kind a given Result carries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Apache.Arrow;

namespace GarnoZo
{
    public class Result : IEnumerable<DynamicWrapper>
    {
        /// <summary>
        /// Tags which single field is populated; every constructor sets it together with that field
        /// and leaves the other value fields null.
        /// </summary>
        private enum ResultType
        {
            Wrappers,
            Guid,
            String,
            JsonDocument,
            Batch,
            Liberator
        }

        private readonly IEnumerable<DynamicWrapper> _wrappers;
        private readonly Guid? _guid;
        private readonly string? _string;
        private readonly Dictionary<string, object>? _jsonDocument;
        private readonly RecordBatch? _batch;
        private readonly Liberator? _liberator;
        private readonly ResultType _type;

        /// <summary>
        /// A null sequence throws here, at construction, rather than later when it is enumerated.
        /// </summary>
        public Result(IEnumerable<DynamicWrapper> wrappers)
        {
            _wrappers = wrappers ?? throw new ArgumentNullException(nameof(wrappers));
            _guid = null;
            _string = null;
            _jsonDocument = null;
            _type = ResultType.Wrappers;
            _batch = null;
            _liberator = null;
        }

        /// <summary>
        /// Unlike the wrappers, string and dictionary constructors, this one does not reject null;
        /// a Result built from null converts back to null.
        /// </summary>
        public Result(Liberator liberator)
        {
            _guid = null;
            _wrappers = null;
            _string = null;
            _jsonDocument = null;
            _batch = null;
            _type = ResultType.Liberator;
            _liberator = liberator;
        }

        /// <summary>
        /// Null is accepted here as well, so the RecordBatch conversion can return null.
        /// </summary>
        public Result(RecordBatch batch)
        {
            _guid = null;
            _wrappers = null;
            _string = null;
            _jsonDocument = null;
            _batch = batch;
            _type = ResultType.Batch;
            _liberator = null;
        }

        /// <summary>
        /// Guid is a value type, so this case always holds a value and the conversion's .Value
        /// cannot fail.
        /// </summary>
        public Result(Guid guid)
        {
            _guid = guid;
            _wrappers = null;
            _string = null;
            _jsonDocument = null;
            _type = ResultType.Guid;
            _batch = null;
            _liberator = null;
        }

        public Result(string str)
        {
            _guid = null;
            _wrappers = null;
            _string = str ?? throw new ArgumentNullException(nameof(str));
            _jsonDocument = null;
            _type = ResultType.String;
            _batch = null;
            _liberator = null;
        }

        public Result(Dictionary<string, object> jsonDoc)
        {
            _guid = null;
            _wrappers = null;
            _string = null;
            _jsonDocument = jsonDoc ?? throw new ArgumentNullException(nameof(jsonDoc));
            _type = ResultType.JsonDocument;
            _batch = null;
            _liberator = null;
        }

        /// <summary>
        /// Only the wrappers case is enumerable; a foreach over any other kind throws as soon as
        /// the enumerator is requested, before any item is produced.
        /// </summary>
        public IEnumerator<DynamicWrapper> GetEnumerator()
        {
            if (_type == ResultType.Wrappers)
            {
                return _wrappers!.GetEnumerator();
            }

            throw new InvalidOperationException("Result does not contain an IEnumerable<DynamicWrapper>.");
        }

        /// <summary>
        /// Non-generic enumeration goes through the typed method, so it carries the same type
        /// check.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public static implicit operator Guid(Result r)
        {
            if (r._type == ResultType.Guid)
            {
                return r._guid!.Value;
            }

            throw new InvalidOperationException("Result does not contain a Guid value.");
        }

        public static implicit operator string(Result r)
        {
            if (r._type == ResultType.String)
            {
                return r._string!;
            }

            throw new InvalidOperationException("Result does not contain a string value.");
        }

        /// <summary>
        /// Returns the stored dictionary itself, so changes the caller makes to it are visible
        /// through this Result as well.
        /// </summary>
        public static implicit operator Dictionary<string, object>(Result r)
        {
            if (r._type == ResultType.JsonDocument)
            {
                return r._jsonDocument!;
            }

            throw new InvalidOperationException("Result does not contain a JsonDocument value.");
        }

        public static implicit operator RecordBatch(Result r)
        {
            if (r._type == ResultType.Batch)
            {
                return r._batch!;
            }

            throw new InvalidOperationException("Result does not contain a Apche.Arrow.RecordBatch value.");
        }
        
        /// <summary>
        /// The check uses the tag, not a null test: a Result made from a string throws here.
        /// </summary>
        public static implicit operator Liberator(Result r)
        {
            if (r._type == ResultType.Liberator)
            {
                return r._liberator!;
            }

            throw new InvalidOperationException("Result does not contain a Liberator value.");
        }
    }
}
