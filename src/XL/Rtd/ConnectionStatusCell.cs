/*
 * Reduces a record of named connection flags to one status word. The service supplies name and
 * boolean pairs, and only names in serviceNames count. The cell reports Connected only when every
 * listed name present is true. The value and the handle both come from getStrValue.
 */
#region Uses
using System;

using CU.ShMem;
using CU.Core;
using DORLABEX.Base;
using DORLABEX.Common.Services;
#endregion

namespace XL.Rtd {
	class ConnectionStatusCell : RtdTopicBase {
		XLConnectionStatusParams myRq;
		ConnectionStatusService mySvc;

		public ConnectionStatusCell(IRtdTopicManager parent, int topicID, XLConnectionStatusParams rq)
			:base(parent, topicID) {

			myRq = rq;

			mySvc = new ConnectionStatusService(myRq,
				onChanged);
		}

		public override void Dispose() {
			if(mySvc!=null) {
				mySvc.Dispose();
				mySvc = null;
			}
			if(myRq!=null) {
				myRq.Dispose();
				myRq = null;
			}

			base.Dispose();
		}

		void onChanged(INodeSvcT<XLConnectionStatusParamsView, TVarRecordView> svc) {
			FireChanged();
		}

		static System.Collections.Generic.List<string> serviceNames = new System.Collections.Generic.List<string>() {
			@"ELJ",
			@"CSCREEN",
			@"IPA"
		};

		/// <summary>
		/// Names are trimmed and upper-cased before lookup, so " ipa " matches IPA; null or empty
		/// names never count.
		/// </summary>
		bool isRelevantService(string name) {
			if(string.IsNullOrEmpty(name)) {
				return false;
			}

			return serviceNames.Contains(name.Trim().ToUpperInvariant());
		}

		string getStrValue() {
			if(mySvc.IsError) {
				return mySvc.ErrorView.ToString();
			}

			if(mySvc.IsReady) {
				uint cnt = mySvc.RpView.Count;
				// Starts true, so a record with no listed names, or no entries at all, still gives
				// Connected.
				bool isAllConnected = true;

				for(uint uix=0; uix<cnt; uix+=1) {
					if(isRelevantService(mySvc.RpView.GetNameAt(uix).ToString())) {
						// Once a listed flag is false, && skips GetBool for later entries.
						// Example: ELJ true and IPA false give Not Connected.
						isAllConnected = isAllConnected && mySvc.RpView.GetValueAt(uix).GetBool();
					}
				}

				if(!isAllConnected) {
					return "Not Connected";
				}

				return "Connected";
			}

			return null;
		}

		protected override object getValue() {
			return getStrValue();
		}

		protected override FlatHandle getValueHandle(bool addRef) {
			var s = getStrValue();

			// The previous handle is released before a new string handle replaces it, so each call
			// holds at most one allocation.
			if(myRpTextHandle.NotNull) {
				myRpTextHandle.Release();
			}
			myRpTextHandle = FlatHandle.AllocString(s);

			return myRpTextHandle;
		}

		FlatHandle myRpTextHandle;

	}
}
