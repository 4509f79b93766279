using System.Collections.Generic;

using CU;



namespace DORLABEX.Core.InProc
 {
	/// <summary>
	/// Holds columns both in order and by name.
	/// </summary>
	internal class TRecordSet : IDLRecordSet
	 {
		//--------------------------------------------------------------------------

		private DLSetOfNamed<IDataColumn>	myByName;
		private List<IDataColumn>	myColumns;
	 }	// class TRecordSet
 }	// namespace DL.Core.InProc
