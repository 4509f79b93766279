/*
 * Describes a typed expression value: the Is properties test whether it is a long, double, string,
 * bool, array or error, the As properties read it as that kind, and ObjectValue returns it
 * untyped.
 */
namespace UI.Common.Data.Interfaces
{
	public interface IExpValue
	{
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
	}
}
