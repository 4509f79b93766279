/*
 * Supplies a serializable SourceLocation subclass that adds no data and needs no constructor
 * arguments.
 */
using System;

namespace DalleZo.Avalanche.TimeSeriesSuite.StudyLanguage
{
	[Serializable] 
	public class DummySourceLocation : SourceLocation
	{	
		public DummySourceLocation()
		{
		}
	}

}
