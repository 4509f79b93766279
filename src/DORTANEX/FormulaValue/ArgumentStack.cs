/*
 * Keeps formula parameter views in two process-wide stores: a per-formula FIFO queue of id/params
 * pairs, and an id-keyed table of reference-counted entries. Callers enqueue params under a
 * formula's text with an id taken from a counter or derived from a 16-bit hash, and later dequeue
 * them in insertion order. The id table is filled with Add, shared through Attach and released
 * through Detach, which drops an entry once its count falls to zero. Dispose empties both stores.
 */
using DORLABEX.Base;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace DORTANEX.FormulaValue
{
    internal sealed class ArgumentStack : IDisposable
    {
        public static ArgumentStack Instance { get; } = new ArgumentStack();
        /// <summary>
        /// Shared counter behind GetNextId; the first call returns 1.
        /// </summary>
        private int _idSeed;
        public bool IsEmpty => _params.IsEmpty && _args.IsEmpty;
        private readonly ConcurrentDictionary<string, Queue<Param>> _params = new ConcurrentDictionary<string, Queue<Param>>();
        private readonly ConcurrentDictionary<long, Arg> _args = new ConcurrentDictionary<long, Arg>();
        private readonly object _paramsLock = new object();
        volatile bool _disposedValue;

        private ArgumentStack() { }

        public int GetNextId()
        {
            return Interlocked.Increment(ref _idSeed);
        }

        public long Add(XLFormulaValueParamsView @params, string formula)
        {
            long finalId = GetNextId();
            Add(@params, formula, finalId);
            return finalId;
        }

        public long Add(XLFormulaValueParamsView @params, string formula, ushort hashCode)
        {
            // Offsets the hash past int.MaxValue so these ids sit above any positive id from
            // GetNextId; hashCode 5 gives 2147483653.
            long finalId = 2147483648 + hashCode;
            Add(@params, formula, finalId);
            return finalId;
        }

        public void Add(XLFormulaValueParamsView @params, string formula, long id)
        {
            // The lock guards only this statement, but the update delegate enqueues into a plain
            // Queue that TryRemove dequeues under the same lock, so the two never interleave.
            lock (_paramsLock)
            _params.AddOrUpdate(formula,
                (e) =>
                {
                    var queue = new Queue<Param>();
                    queue.Enqueue(new Param(id, @params));
                    return queue;
                },
                (x, queue) =>
                {
                    queue.Enqueue(new Param(id, @params));
                    return queue;
                });
        }

        public bool TryRemove(string formula, out Param @params)
        {
            lock (_paramsLock)
            {
                if (_params.TryGetValue(formula, out Queue<Param> queue))
                {
                    @params = queue.Dequeue();
                    // Dropping an emptied queue makes the next lookup for this formula miss
                    // instead of dequeuing from an empty queue, which would throw.
                    if (queue.Count == 0)
                    {
                        _params.TryRemove(formula, out queue);
                    }
                    return true;
                }
                @params = null;
                return false;
            }
        }

        public bool Add(long id, XLFormulaValueParamsView @params)
        {
            // Returns false when the id is already present, keeping the existing entry and its
            // count.
            if (_args.ContainsKey(id))
                return false;

            return _args.TryAdd(id, new Arg(@params));
        }

        public bool Remove(long id)
        {
            return _args.TryRemove(id, out Arg _);
        }

        public bool Attach(long id)
        {
            if (_args.TryGetValue(id, out Arg arg))
            {
                // RefCount starts at 0, so after one Attach a single Detach brings it back to 0
                // and removes the entry.
                Interlocked.Increment(ref arg.RefCount);
                return true;
            }
            return false;
        }

        public bool Detach(long id, out XLFormulaValueParamsView @params)
        {
            if (_args.TryGetValue(id, out Arg arg))
            {
                @params = arg.Params;
                // A Detach without a prior Attach goes to -1 and also removes the entry; the
                // params are still returned to the caller.
                if (Interlocked.Decrement(ref arg.RefCount) <= 0)
                {
                    Remove(id);
                }
                return true;
            }
            @params = default;
            return false;
        }

        public bool TryPeek(long id, out XLFormulaValueParamsView @params)
        {
            if (_args.TryGetValue(id, out Arg arg))
            {
                @params = arg.Params;
                return true;
            }
            @params = default;
            return false;
        }

        private void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                // Clears the stores without disposing the params views themselves.
                _params?.Clear();
                _args?.Clear();
                _disposedValue = true;
            }
        }

        ~ArgumentStack()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        class Arg
        {
            public XLFormulaValueParamsView Params { get; }
            /// <summary>
            /// A public field rather than a property so Attach and Detach can update it with
            /// Interlocked by reference.
            /// </summary>
            public int RefCount;

            public Arg(XLFormulaValueParamsView @params)
            {
                Params = @params;
            }
        }

        internal class Param
        {
            public long Id { get; }
            public XLFormulaValueParamsView Params { get; }

            public Param(long id, XLFormulaValueParamsView @params)
            {
                this.Id = id;
                Params = @params;
            }
        }
    }
}
