/*
 * Represents the absence of a value: its type is DLType.Null, its ObjValue is null, and every
 * typed accessor throws InvalidCastException instead of returning a default. Callers that may meet
 * a null should check Type or ObjValue, or use TryGet, which returns false and default(T) for
 * every T. A static Instance lets one object stand for any null.
 */
using System;

using CU;



namespace DORLABEX.Core.InProc
{
	internal class TNullValue : IDLValue
	 {
		public DLType Type	{	get { return DLType.Null; } }
		public object	ObjValue	{ get { return null; } }

		/// <summary>
		/// Each As accessor, scalar or array, throws, so reading a null never yields zero, an empty
		/// string or an empty array.
		/// </summary>
		public DLType AsType	{	get { throw new System.InvalidCastException(); } }
		public bool AsBool		{	get { throw new System.InvalidCastException(); } }
		public byte AsByte		{	get { throw new System.InvalidCastException(); } }
		public int	AsInt		{	get { throw new System.InvalidCastException(); } }
		public long	AsLong		{	get { throw new System.InvalidCastException(); } }
		public double	AsDouble	{	get { throw new System.InvalidCastException(); } }
		public string	AsString	{	get { throw new System.InvalidCastException(); } }
		public Date		AsDate		{	get { throw new System.InvalidCastException(); } }
		public DateTime	AsDateTime	{	get { throw new System.InvalidCastException(); } }

		public Error	AsError	{	get { throw new System.InvalidCastException(); } }

		public IDLField	AsField	{	get { throw new System.InvalidCastException(); } }
		public IDLRecord	AsRecord	{	get { throw new System.InvalidCastException(); } }
		public IDLRecordSet	AsRecordSet	{	get { throw new System.InvalidCastException(); } }

		public IDLVarArray	AsVarArray	{	get { throw new System.InvalidCastException(); } }
		public IDLArrayT<DLType>	AsTypeArray	{	get { throw new System.InvalidCastException(); } }
		public IDLArrayT<bool>	AsBoolArray	{	get { throw new System.InvalidCastException(); } }
		public IDLArrayT<byte>	AsByteArray	{	get { throw new System.InvalidCastException(); } }
		public IDLArrayT<int>	AsIntArray	{	get { throw new System.InvalidCastException(); } }
		public IDLArrayT<long>	AsLongArray	{	get { throw new System.InvalidCastException(); } }
		public IDLArrayT<double>	AsDoubleArray	{	get { throw new System.InvalidCastException(); } }
		public IDLArrayT<string>	AsStringArray	{	get { throw new System.InvalidCastException(); } }
		public IDLArrayT<Date>	AsDateArray	{	get { throw new System.InvalidCastException(); } }
		public IDLArrayT<DateTime>	AsDateTimeArray	{	get { throw new System.InvalidCastException(); } }
		public IDLArrayT<Error>	AsErrorArray	{	get { throw new System.InvalidCastException(); } }

		public IDLArrayT<IDLField>	AsFieldArray	{	get { throw new System.InvalidCastException(); } }
		public IDLArrayT<IDLRecord>	AsRecordArray	{	get { throw new System.InvalidCastException(); } }
		public IDLArrayT<IDLRecordSet> AsRecordSetArray	{	get { throw new System.InvalidCastException(); } }


		//-------------------------------------------------------------
		#region IDLValue

		public bool	TryGet<T> (out T value)
		 {
			// No T matches, not even object, so the out value is always default(T).
			value= default(T);
			return false;
		 }	// TryGet<T>

		#endregion
		//-------------------------------------------------------------

		public static TNullValue	Instance= new TNullValue();
	 }	// class TNullValue
}	// namespace DL.Core.InProc
