/*
 * Wraps a dynamically typed value and unpacks it through tuple-style members Item1 to Item5 by
 * deconstruction, or converts it implicitly to string, RecordBatch or Liberator. Every member read
 * and conversion is bound at run time, so a value lacking a member or of another type fails only
 * when used.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using Apache.Arrow;

namespace GarnoZo
{
    public class DynamicWrapper
    {
        private readonly dynamic _obj;

        public DynamicWrapper(dynamic obj)
        {
            _obj = obj;
        }

        /// <summary>
        /// Five-value form; C# picks this overload when the deconstruction pattern has five
        /// targets, for example var (last, id, line, sockets, timeout) = wrapper.
        /// </summary>
        public void Deconstruct(out bool isLast, out Guid? id, out dynamic line,
            out Dictionary<nint, (bool, bool, Socket)> socketState, out long timeoutMuts)
        {
            isLast = _obj.Item1;
            id = _obj.Item2;
            line = _obj.Item3;
            socketState = _obj.Item4;
            timeoutMuts = _obj.Item5;
        }

        /// <summary>
        /// Three-value form for values that only need Item1 to Item3; any further members are not
        /// read.
        /// </summary>
        public void Deconstruct(out bool isLast, out Guid? id, out dynamic line)
        {
            isLast = _obj.Item1;
            id = _obj.Item2;
            line = _obj.Item3;
        }

        public static implicit operator string(DynamicWrapper wrapper)
        {
            return wrapper._obj;
        }

        public static implicit operator RecordBatch(DynamicWrapper wrapper)
        {
            return wrapper._obj;
        }

        public static implicit operator Liberator(DynamicWrapper wrapper)
        {
            return wrapper._obj;
        }
    }
}
