/*
 * Shows a fixed title for a forward curve definition without any data service. The title's string
 * handle is allocated once in the constructor and released on dispose. BondCurvesManager is told
 * when the cell is created and dropped, keyed by the caller string.
 */
#region Uses

using CU.ShMem;
using CU.Core;

using UI.Managers;

using XL.Rtd;
#endregion


namespace XL.Rtd {
	/// <summary>
	/// Plain holder for the caller and title taken from the RTD arguments.
	/// </summary>
	class ForwardCurvesDefCellRtdParams {
		public string CallerStr { get; set; }
		public string Title { get; set; }
	}

	class ForwardCurvesDefCell : RtdTopicBase {
		ForwardCurvesDefCellRtdParams myRq;
		FlatHandle myRpHandle;

		public ForwardCurvesDefCell(IRtdTopicManager parent, int topicID, ForwardCurvesDefCellRtdParams rq) : base(parent, topicID) {
			myRq = rq;

			myRpHandle = FlatHandle.AllocString(rq.Title);

			// The handle is allocated before this first change notification.
			FireChanged();

			BondCurvesManager.OnDefinitionCellCreated(myRq.CallerStr);
		}

		public override void Dispose() {
			// The drop notice uses the same CallerStr as the creation notice.
			BondCurvesManager.OnDefinitionCellDropped(myRq.CallerStr);

			if (myRpHandle.NotNull) {
				myRpHandle.Release();
				myRpHandle = FlatHandle.Null;
			}

			base.Dispose();
		}

		protected override object getValue() {
			return myRq.Title;
		}

		protected override FlatHandle getValueHandle(bool addRef) {
			return myRpHandle.AddRefIf(addRef);
		}
	}
}
