/*
 * Thrown for duplicate parameter names and for encoded text that cannot be decoded.
 */
using System;

namespace DalleZo.Utility
{
	public class NamedParameterException : Exception
	{
		public NamedParameterException( string msg) : base( msg) {}
	}
}
