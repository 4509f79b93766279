/*
 * Describes a typed field known by a name, a short name and a long name.
 */
using CU;

namespace DORLABEX.Core
{
	public interface IDLField: IDLMultiNamed
	{
		DLType Type { get; }

		string ShortName { get; }

		string LongName { get; }

		string[] GetNames();
	}
}
