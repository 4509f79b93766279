/*
 * Turns the innermost exception into one readable line: its type name split into words, with a
 * trailing "Exception" dropped, followed by its message.
 */
using System;

namespace DalleZo.Utility
{
	public abstract class ExceptionFormatter
	{
		static public string Format(Exception e)
		{
			while(e.InnerException != null)
				e = e.InnerException;

			string typeName = e.GetType().Name;
			// Example: "ArgumentNullException" becomes "Argument Null Exception", then "Argument
			// Null". "IOException" splits only before "Exception", since O followed by E matches
			// neither rule, which keeps "IO" intact.
			for(int i = 1; i < typeName.Length - 1; )
			{
				if (Char.IsUpper(typeName[i]) && Char.IsLower(typeName[i+1]) || // STOP
						Char.IsLower(typeName[i-1]) && Char.IsUpper(typeName[i])) // going
				{
					// Wanted to insert a space between each lower and upper
					typeName = typeName.Substring(0, i) + " " + typeName.Substring(i);
					i += 2;
				}
				else
					++i;
			}
			if (typeName.EndsWith(" Exception"))
				typeName = typeName.Substring(0, typeName.Length - " Exception".Length);

			string message =  e.Message;
			if (message != null)
				return typeName + ": " + message;
			else
				return typeName;
		}
	}
}
