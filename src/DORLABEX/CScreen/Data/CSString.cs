/*
 * Implements ICSString with a Value that is always null.
 */
using DORLABEX.CScreen.Interfaces;

namespace DORLABEX.CScreen.Data
{
	public class CSString : ICSString
	{
		public string Value
		{
			get
			{
				return null;
			}
		}

		public CSString()
		{
		}

	}
}
