/*
 * Closed set of instrument kinds, each a shared static instance pairing a private enum id with a
 * display name. The private constructor means no other code can create new kinds. Equality,
 * hashing and TypeID all read the enum id, so two instances are equal exactly when their ids
 * match. A copy made by deserialization is a separate object but still equals its static
 * counterpart. ToString returns the name. The option checks and the defined-range check read that
 * same id.
 */
using System;

namespace DalleZo.Avalanche {
	
	/// <summary>
	/// Represents type of instrument -- futures, index option etc.
	/// </summary>
	/// 
	[Serializable]
	public class InstrumentType {
		
		
		// predefined instrument types
		
		public static readonly InstrumentType UNKNOWN_TYPE = 
            new InstrumentType (InternalTypeId.UNDEFINED, "Undefined instrument type");

		public static readonly InstrumentType INDEX =
			new InstrumentType (InternalTypeId.INDEX, "Index");
		
		public static readonly InstrumentType INDEXOPTION =
            new InstrumentType (InternalTypeId.INDEXOPTION, "Index Option");

		public static readonly InstrumentType FUTURE = 
            new InstrumentType (InternalTypeId.FUTURE, "Futures");

		public static readonly InstrumentType FUTUREOPTION = 
            new InstrumentType (InternalTypeId.FUTUREOPTION, "Futures Option");

		public static readonly InstrumentType EQUITY = 
            new InstrumentType (InternalTypeId.EQUITY, "Equity");

		public static readonly InstrumentType EQUITYOPTION = 
            new InstrumentType (InternalTypeId.EQUITYOPTION, "Equity Option");

		public static readonly InstrumentType PLATTS = 
            new InstrumentType (InternalTypeId.PLATTS, "PLATTS");

		public static readonly InstrumentType SPREAD = 
            new InstrumentType (InternalTypeId.SPREAD, "Spread");

		public static readonly InstrumentType CASHFORWARD = 
            new InstrumentType (InternalTypeId.CASHFORWARD, "Cash Forward");

		public static readonly InstrumentType CASH = 
            new InstrumentType (InternalTypeId.CASH, "Cash");

		public static readonly InstrumentType CASHBOND = 
            new InstrumentType (InternalTypeId.CASHBOND, "Cash Bond");

		public static readonly InstrumentType FXRATE = 
            new InstrumentType (InternalTypeId.FXRATE, "FX Rate");

		public static readonly InstrumentType FUTUREBOND = 
            new InstrumentType (InternalTypeId.FUTUREBOND, "Future Bond");

		public static readonly InstrumentType MUTUALFUND = 
            new InstrumentType (InternalTypeId.MUTUALFUND, "Mutual Fund");

		public static readonly InstrumentType MONEYFUND = 
            new InstrumentType (InternalTypeId.MONEYFUND, "Money Fund");

		public static readonly InstrumentType GARVINBOND = 
            new InstrumentType (InternalTypeId.GARVINBOND, "Garvin Bond");

		public static readonly InstrumentType GAINER = 
            new InstrumentType (InternalTypeId.GAINER, "Gainer");

		
		// Logic
		
		public bool IsDefined() {
			// Relies on the enum order: UNDEFINED is -1 and the rest run from INDEX (0) to GAINER
			// (16), so every predefined kind except UNKNOWN_TYPE is in range.
			return MIN_DEFINED <= this.myId && this.myId <= MAX_DEFINED;
		}
		
		public bool IsEquityOption() {
			return myId == InternalTypeId.EQUITYOPTION;
		}

		public bool IsFutureOption() {
			return myId == InternalTypeId.FUTUREOPTION;
		}

		public bool IsIndexOption() {
			return myId == InternalTypeId.INDEXOPTION;
		}
		
		public bool IsOption {
			get {
				// True for the three option kinds, the same ids the three single-kind option
				// methods test one at a time.
				return myId == InternalTypeId.EQUITYOPTION || 
					myId == InternalTypeId.FUTUREOPTION ||
					myId == InternalTypeId.INDEXOPTION;
			}

		}
		
		/// <summary>
		/// Compares by id only, so the name plays no part; a null or non-InstrumentType argument
		/// gives false.
		/// </summary>
		public override bool Equals(object other) {
			InstrumentType other_ = other as InstrumentType;
			if (other_ == null) return false;
			return this.myId == other_.myId;
		}
		
		/// <summary>
		/// The hash is the id itself, which keeps it consistent with Equals; UNKNOWN_TYPE hashes to
		/// -1.
		/// </summary>
		public override int GetHashCode() {
			return (int) myId;
		}
		
		public override string ToString() {
			return this.myName;
		}
		
		/// <summary>
		/// Gives -1 for UNKNOWN_TYPE and 0 to 16 for the rest; reordering the enum changes these
		/// numbers.
		/// </summary>
		public int TypeID {
			get { return (int)myId; }
		}
		
		// Tools

        // Internal Structure
        private enum InternalTypeId
        {
            /// <summary>
            /// Members after UNDEFINED get implicit ids counting up from 0 in declaration order, so
            /// inserting one shifts every later id. A member added after GAINER stays outside
            /// IsDefined unless MAX_DEFINED moves with it.
            /// </summary>
            UNDEFINED = -1, INDEX, INDEXOPTION, FUTURE, FUTUREOPTION, EQUITY, EQUITYOPTION, PLATTS, SPREAD, CASHFORWARD, CASH, CASHBOND, 
            FXRATE, FUTUREBOND, MUTUALFUND, MONEYFUND, GARVINBOND, GAINER
        }

		/// <summary>
		/// Private, so the static fields above are the only instances the class hands out.
		/// </summary>
		private InstrumentType (InternalTypeId typeId, string typeName) {
            myId = typeId;
			myName = typeName;
		}
		
		/// <summary>
		/// Inclusive bounds for IsDefined.
		/// </summary>
		private const InternalTypeId MIN_DEFINED = InternalTypeId.INDEX; 
		private const InternalTypeId MAX_DEFINED = InternalTypeId.GAINER;
		
		private InternalTypeId myId;		
		private string myName;
	}
}
