/*
 * Wraps a five-value byte enum naming timeline merge modes, with None as the default value. Values
 * are built through the implicit conversion from EID, names come from parallel tables indexed by
 * the numeric ID, and two StrEnum codecs pair ALL with the long and short name tables.
 */
using System;

namespace CU
{
    public struct CUTimelineMerge : IEquatable<CUTimelineMerge>
    {
        #region Content

        public enum EID : byte
        {
            None = 0,
            Calendar = 1,
            Leftmost = 2,
            Union = 3,
            Intersection = 4
        }

        private EID myID;

        #endregion
        #region Operators

        public static implicit operator CUTimelineMerge(EID id)
        {
            return new CUTimelineMerge(id);
        }

        #endregion
        #region Static Results

        /// <summary>
        /// Each property goes through the implicit EID conversion, so None equals a
        /// default-initialized value.
        /// </summary>
        public static CUTimelineMerge None => EID.None;
        public static CUTimelineMerge Calendar => EID.Calendar;
        public static CUTimelineMerge Leftmost => EID.Leftmost;
        public static CUTimelineMerge Union => EID.Union;
        public static CUTimelineMerge Intersection => EID.Intersection;

        #endregion

        public CUTimelineMerge(EID id) { myID = id; }
        public void Clear() { myID = EID.None; }

        /// <summary>
        /// For example, Union has ID 3, giving AllNames[3] "Union" and AllShortNames[3] "U".
        /// </summary>
        public string Name => AllNames[(int)myID];
        public string ShortName => AllShortNames[(int)myID];
        public EID ID => myID;
        public bool IsNone => myID == EID.None;

        public bool Equals(CUTimelineMerge other) { return myID == other.myID; }
        public override bool Equals(object obj) { return (obj is CUTimelineMerge) && Equals((CUTimelineMerge)obj); }
        /// <summary>
        /// Equal values share an ID, so the ID alone is a consistent hash.
        /// </summary>
        public override int GetHashCode() { return (int)myID; }

        public static bool operator == (CUTimelineMerge m1, CUTimelineMerge m2) { return m1.myID == m2.myID; }
        public static bool operator != (CUTimelineMerge m1, CUTimelineMerge m2) { return m1.myID != m2.myID; }

        /// <summary>
        /// Position i must hold the value whose ID is i, matching both name tables, because the
        /// name lookups and the codecs rely on position.
        /// </summary>
        public static readonly CUTimelineMerge[] ALL = { None, Calendar, Leftmost, Union, Intersection };

        public static readonly string[] AllNames = { "None", "Calendar", "Leftmost", "Union", "Intersection" };
        public static readonly string[] AllShortNames = { "N", "C", "L", "U", "I" };

        /// <summary>
        /// These read ALL and the name tables, so those fields must stay declared above them, since
        /// static initializers run in textual order.
        /// </summary>
        public static readonly StrEnum<CUTimelineMerge> NameCodec = new StrEnum<CUTimelineMerge>(CUTimelineMerge.ALL, CUTimelineMerge.AllNames, false);
        public static readonly StrEnum<CUTimelineMerge> ShortNameCodec = new StrEnum<CUTimelineMerge>(CUTimelineMerge.ALL, CUTimelineMerge.AllShortNames, false);
    }
}
