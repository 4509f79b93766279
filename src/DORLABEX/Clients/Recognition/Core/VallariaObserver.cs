/*
 * Adapts a callback to IObserver: it keeps the filter list, field list and count it was built with
 * as read-only data, and passes each recognition it is notified of straight to the callback.
 */
using System;
using System.Collections.Generic;
using DORLABEX.Recognition.Context.Entities;
using DORLABEX.Recognition.Context.Interfaces;

namespace DORLABEX.Clients.Recognition.Core
{
    internal class VallariaObserver : IObserver
    {
        private readonly Action<global::DORLABEX.Recognition.Context.Entities.Recognition> _callback;
        public IEnumerable<string> Filters { get; }
        public IEnumerable<string> Fields { get; }
        public int Count { get; }

        public VallariaObserver(
            IEnumerable<string> filters,
            IEnumerable<string> fields,
            int count,
            Action<global::DORLABEX.Recognition.Context.Entities.Recognition> callback)
        {
            Filters = filters;
            Fields = fields;
            Count = count;
            _callback = callback;
        }

        /// <summary>
        /// Explicit implementation, so Update can be called only through an IObserver reference,
        /// not on the class itself.
        /// </summary>
        void IObserver.Update(global::DORLABEX.Recognition.Context.Entities.Recognition vallaria)
        {
            _callback.Invoke(vallaria);
        }
    }
}
