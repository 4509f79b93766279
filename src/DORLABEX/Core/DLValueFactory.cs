/*
 * Holds one shared static IDLValueFactory, which stays null until SetDefault stores one.
 */
namespace DORLABEX.Core
{
	public static class DLValueFactory
	{
		static IDLValueFactory ourDefault;

		public static void SetDefault(IDLValueFactory valueFactory, bool replaceExisting = false)
		{
			// A later call takes effect only with replaceExisting true; otherwise the first
			// factory stays.
			if ((ourDefault != null) && !replaceExisting)
			{
				return;
			}

			ourDefault = valueFactory;
		}

		public static IDLValueFactory GetDefault(bool ignoreNull = false)
		{
			return ourDefault;
		}

		public static IDLValueFactory Instance { get { return GetDefault(); } }
	}
}
