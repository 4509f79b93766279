using System;

namespace JaltaZa.Interfaces
{
    /// <summary>
    /// Represents a computed node value, that can hold many types of values.
    /// </summary>
    public interface IExpValue
    {


        /// <summary>
        /// Type tags which As accessor matches the stored value.
        /// </summary>
        ExpressionValueType Type { get; }
        object ObjectValue { get; }
        bool IsLong { get; }
        bool IsDouble { get; }
        bool IsString { get; }
        bool IsBool { get; }
        bool IsArray { get; }
        bool IsError { get; }
        long AsLong { get; }
        double AsDouble { get; }
        string AsString { get; }
        bool AsBool { get; }
        IExpValue[] AsArray { get; }
        string AsError { get; }
        DateTime AsDateTime { get; }

    }
}
