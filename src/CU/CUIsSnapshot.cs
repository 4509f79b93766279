/*
 * Wraps a byte enum as a three-state boolean whose default value is Undefined, with implicit
 * conversions from the enum and from bool. Name lookups index parallel string tables by the
 * numeric ID, and two StrEnum codecs pair ALL with those tables so each value maps to its long or
 * short text.
 */
using System;

namespace CU
{
    public struct CUIsSnapshot : IEquatable<CUIsSnapshot>
    {
        #region Content

        public enum EID : byte
        {
            Undefined = 0,
            False = 1,
            True = 2
        }

        private EID myID;

        #endregion
        #region Operators

        public static implicit operator CUIsSnapshot(EID id)
        {
            return new CUIsSnapshot(id);
        }

        public static implicit operator CUIsSnapshot(bool value)
        {
            return new CUIsSnapshot(value);
        }

        #endregion
        #region Static Results

        /// <summary>
        /// new CUIsSnapshot() leaves myID at zero, which is EID.Undefined, so a default-initialized
        /// field equals this value too.
        /// </summary>
        public static CUIsSnapshot Undefined => new CUIsSnapshot();
        public static CUIsSnapshot False => new CUIsSnapshot(EID.False);
        public static CUIsSnapshot True => new CUIsSnapshot(EID.True);

        #endregion

        public CUIsSnapshot(EID id) { myID = id; }
        public CUIsSnapshot(bool value)
        {
            myID = value ? EID.True : EID.False;
        }

        public void Clear()
        {
            myID = EID.Undefined;
        }

        public EID ID => myID;
        /// <summary>
        /// Undefined reads as false here, so check IsDefined when the difference between false and
        /// unknown matters.
        /// </summary>
        public bool Value => myID == EID.True;
        public bool IsDefined => myID == EID.False || myID == EID.True;
        public bool IsUndefined => !IsDefined;

        public string Name => AllNames[(int)myID];
        /// <summary>
        /// Any ID other than False or True yields the text at index 0, "?", instead of using that
        /// ID as an index.
        /// </summary>
        public string SafeName => (IsDefined ? Name : Undefined.Name);
        public string ShortName => AllShortNames[(int)myID];
        public string SafeShortName => (IsDefined ? ShortName : Undefined.ShortName);

        public bool Equals(CUIsSnapshot other) { return myID == other.myID; }
        public override bool Equals(object obj) { return (obj is CUIsSnapshot) && Equals((CUIsSnapshot)obj); }
        public override int GetHashCode() { return (int)myID; }

        public static bool operator == (CUIsSnapshot f1, CUIsSnapshot f2) { return f1.myID == f2.myID; }
        public static bool operator != (CUIsSnapshot f1, CUIsSnapshot f2) { return f1.myID != f2.myID; }
        
        /// <summary>
        /// Element order must match the numeric EID values and the order of both name tables, since
        /// the codecs pair entries by position.
        /// </summary>
        public static readonly CUIsSnapshot[] ALL = { Undefined, False, True };

        public static readonly string[] AllNames = { "?", "False", "True" };
        public static readonly string[] AllShortNames = { "?", "F", "T" };

        /// <summary>
        /// Static initializers run in textual order, so ALL and the name arrays must stay declared
        /// above these codecs that read them.
        /// </summary>
        public static readonly StrEnum<CUIsSnapshot> LongValueCodec = new StrEnum<CUIsSnapshot>(CUIsSnapshot.ALL, CUIsSnapshot.AllNames, true);
        public static readonly StrEnum<CUIsSnapshot> ShortValueCodec = new StrEnum<CUIsSnapshot>(CUIsSnapshot.ALL, CUIsSnapshot.AllShortNames, true);
    }
}
