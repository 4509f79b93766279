/*
 * Builds four fields named "d" to "a" in descending order, then reads them back through a view. It
 * enumerates their names and looks up field types by name, including "B" in a different case from
 * the stored "b". There are no checks; results are only kept in local variables.
 */
using System.Collections.Generic;

using CU.ShMem;



namespace DORLABEX.Base.Quotes
{
	//======================================================================
	// TQuoteFieldListUnitTest
	//----------------------------------------------------------------------
	public class TQuoteFieldListUnitTest
	{
		//------------------
		public static void Execute()
		{
			var list = new TQuoteFieldList();

			list.AddNew().
				SetName("d").
				SetFieldType(FlatType.DateTime);

			list.AddNew().
				SetName("c").
				SetFieldType(FlatType.String);

			list.AddNew().
				SetName("b").
				SetFieldType(FlatType.Double);

			list.AddNew().
				SetName("a").
				SetFieldType(FlatType.Int);


			// The implicit conversion wraps the list's pointer without taking a reference.
			var view = (TQuoteFieldListView) list;
			int count = view.Count;

			var names = new List<string>();
			// foreach disposes the reader returned by GetEnumerator, which releases the reference
			// that the reader took.
			foreach (var fieldInfo in view)
			{
				names.Add(fieldInfo.Name);
			}

			var reader = view.GetReader();
			reader.FindByName("a");
			var t = reader.FieldType;

			// The stored name is "b", so this lookup depends on how NameIndexer.ContainsX compares
			// case.
			reader.FindByName("B");
			t = reader.FieldType;

			var c = names.Count;
		}
	}
}
