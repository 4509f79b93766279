/*
 * Defines flat record type 155, which carries one string array of identifiers, and a view struct
 * that reads that array from a record handle.
 */
namespace DORLABEX.Base.FixedIncome {
	using System.Collections.Generic;
	using CU.ShMem;

	public class XLIdentifierTypeParams : TFlatRecordT<XLIdentifierTypeParamsView> {
		public TStringArray IdentifierList = default!;

		public XLIdentifierTypeParams() : base(155) {
			AutoInit();
		}

		public override XLIdentifierTypeParamsView ConstructView(FlatHandle flatHandle) => new XLIdentifierTypeParamsView(flatHandle);
		public override XLIdentifierTypeParamsView GetView() => new XLIdentifierTypeParamsView(GetHandle());

		public static XLIdentifierTypeParams Construct(IEnumerable<string> identifiers) {
			var rq = new XLIdentifierTypeParams();
			// Relies on the constructor's AutoInit having set IdentifierList, which is declared as
			// default!.
			rq.IdentifierList.AppendRange(identifiers);
			return rq;
		}
	}

	public struct XLIdentifierTypeParamsView {
		FlatHandle myHandle;
		/// <summary>
		/// One template record shared by every view; its IdentifierList field locates the array
		/// inside whichever handle the view holds.
		/// </summary>
		static XLIdentifierTypeParams ourRecord = new XLIdentifierTypeParams();

		public XLIdentifierTypeParamsView(FlatHandle flatHandle) { myHandle = flatHandle; }


		public TStringArrayView IdentifierList => ourRecord.IdentifierList.GetRecordItemView(myHandle);
	}
}
