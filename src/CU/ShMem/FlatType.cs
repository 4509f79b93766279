using System;
using System.Diagnostics;
using System.Diagnostics.Contracts;

namespace CU.ShMem {
    /// <summary>
    /// Int-wrapper by purpose exposing a type ID: It enumerates all
    /// information in respect to a type in the related <see cref="FlatStorage"></see>.
    /// The id is composed by 8bit storage-id and a 16bit user-id.
    /// The storage-id indentifies a special storage:
    /// this means a purpose safe indentification mean to select and operate on a certain storage implemenation, 
    ///  independent of the concrete implemenation (for example 0-NoValue, 5-LongValue, 17-LongArray...))
    /// and like interfaces somtimes (in difference to) offer type-information 
    /// and in the sense of giving [(target) type] translation/conversion/cast information, 
    /// this is also offered herein.
    /// For instance, <see cref="ToDbType()" />  translates to <see cref="System.Data.DbType"/>;
    /// this information could be stated in an interface, too.
    /// the additional user-id is designed to split further the calling users 
    /// * this enables licence verification and the like
    /// * gives the option to open the storage implemenation-code 
    ///   without inheriting any liabilities (the user is the liable one)
    ///   by splitting the storage ids usage into segments
    /// * backends(client/web) could use storage-IDs to map flat-values to class-properties 
    ///   and vice versa - with the user-id exactly those sources 
    ///   could be flaged so that no corrupted source code 
    ///   is accepted anymore in multi-backend development
    /// </summary>
    public struct FlatType :
        IEquatable<FlatType>,
        IComparable<FlatType>
    {
        /// <summary>
        /// Unknown or unset type-info
        /// Distinction to null-values via <see cref="IsScalar"/> and <see cref="IsArray"/>
        /// Does not describe a null-valued array
        /// </summary>
        public static readonly FlatType None = 0;
        // Storage IDs of the predefined types, for switches on FlatType.StorageID.
        public const byte StorageID_Bool = FlatStorageID.Bool;
        public const byte StorageID_Byte = FlatStorageID.Byte;
        public const byte StorageID_Short = FlatStorageID.Short;
        public const byte StorageID_Int = FlatStorageID.Int;
        public const byte StorageID_Long = FlatStorageID.Long;
        public const byte StorageID_Date = FlatStorageID.Date;
        public const byte StorageID_DateTime = FlatStorageID.DateTime;
        public const byte StorageID_Double = FlatStorageID.Double;
        public const byte StorageID_String = FlatStorageID.String;
        public const byte StorageID_Error = FlatStorageID.Error;
        /// <summary>
        /// Every predefined constant such as Long = 5 goes through this conversion. The number is
        /// split like any other ID, so those constants carry user-id 0.
        /// </summary>
        public static implicit operator FlatType(uint id) {
            return new FlatType(id);
        }

        #region Scalar
        #region Value
        /// <summary>
        /// See <see cref="bool"/>
        /// </summary>
        public static readonly FlatType Bool = 1;
        /// <summary>
        /// See <see cref="byte"/>
        /// </summary>
        public static readonly FlatType Byte = 2;
        /// <summary>
        /// See <see cref="short"/>
        /// </summary>
        public static readonly FlatType Short = 3;
        /// <summary>
        /// See <see cref="int"/>
        /// </summary>
        public static readonly FlatType Int = 4;
        /// <summary>
        /// See <see cref="long"/>
        /// </summary>
        public static readonly FlatType Long = 5;

        /// <summary>
        /// See <see cref="System.DateTime"/>
        /// </summary>
        public static readonly FlatType Date = 6;
        /// <summary>
        /// See <see cref="System.DateTime"/>
        /// </summary>
        public static readonly FlatType DateTime = 7;

        /// <summary>
        /// See <see cref="double"/>
        /// </summary>
        public static readonly FlatType Double = 8;
        /// <summary>
        /// See <see cref="FlatType"/>
        /// </summary>
        public static readonly FlatType _FlatType = 14;
        #endregion
        #region Blocks
        /// <summary>
        /// See <see cref="byte"/>[]
        /// </summary>
        public static readonly FlatType Blob = 66;
        /// <summary>
        /// See <see cref="string"/>
        /// </summary>
        public static readonly FlatType String = 34;
        #endregion
        #region Error
        /// <summary>
        /// See System.Exception.
        /// Determined to be the the only Error-Type in the system.
        /// </summary>
        public static readonly FlatType Error = 98;
        #endregion
        #endregion

        #region Array
        /// <summary>
        /// See <see cref="byte"/>[]
        /// </summary>
        public static readonly FlatType VarArray = 143;

        /// <summary>
        /// See <see cref="bool"/>[]
        /// </summary>
        public static readonly FlatType BoolArray = 17;
        /// <summary>
        /// See <see cref="byte"/>[]
        /// </summary>
        public static readonly FlatType ByteArray = 18;
        /// <summary>
        /// See <see cref="short"/>[]
        /// </summary>
        public static readonly FlatType ShortArray = 19;
        /// <summary>
        /// See <see cref="int"/>[]
        /// </summary>
        public static readonly FlatType IntArray = 20;
        /// <summary>
        /// See <see cref="long"/>[]
        /// </summary>
        public static readonly FlatType LongArray = 21;
        /// <summary>
        /// See <see cref="System.DateTime"/>[]
        /// </summary>
        public static readonly FlatType DateArray = 22;
        /// <summary>
        /// See <see cref="System.DateTime"/>[]
        /// </summary>
        public static readonly FlatType DateTimeArray = 23;
        /// <summary>
        /// See <see cref="double"/>[]
        /// </summary>
        public static readonly FlatType DoubleArray = 24;
        /// <summary>
        /// See <see cref="FlatType"/>[]
        /// </summary>
        public static readonly FlatType FlatTypeArray = 30;

        /// <summary>
        /// See <see cref="byte"/>[][]
        /// </summary>
        public static readonly FlatType BlobArray = 194;
        /// <summary>
        /// See <see cref="string"/>[]
        /// </summary>
        public static readonly FlatType StringArray = 162;
        #endregion

        #region Construction
        public FlatType(
            byte storageID,
            ushort userID) {
            StorageID = storageID;
            UserID = userID;
        }
        /// <summary>
        /// The this() call sets the auto-property backing fields to their defaults, which the
        /// struct rules require before the properties can be assigned.
        /// </summary>
        public FlatType(uint id) : this() {
            StorageID = ExtractStorageID(id);
            UserID = ExtractUserID(id);
        }
        private static uint JoinID(byte storageID, ushort userID) {
            // The user-id takes bits 8 to 23 and the storage-id takes bits 0 to 7, so bits 24 to
            // 31 are always zero. For example, storage 5 with user 3 gives (3 << 8) | 5 = 0x305 =
            // 773.
            return (((uint)userID) << 8) | storageID;
        }
        private static byte ExtractStorageID(uint id) {
            // Only the low 8 bits are kept. For example, 773 (0x305) gives storage 5.
            return (byte)(id);
        }
        private static ushort ExtractUserID(uint id) {
            // The shift drops the storage byte and the cast drops bits 24 to 31. For example,
            // 0x01ABCD05 gives user 0xABCD, and the top byte 0x01 is lost. Because of this, new
            // FlatType(id).ID does not give id back when id uses more than 24 bits.
            return (ushort)(id >> 8);
        }
        #endregion

        #region Data
        public byte StorageID { get; private set; }
        /// <summary>
        /// Functions as high UInt16 of the overall ID
        /// * inet user: Used to register the calling user
        ///   to allow the opening of additional (freeware) templates
        /// * web: Used as low Int16 of the actual CmdID
        ///   to differentiate between ajxForms and ajxControls
        /// </summary>
        public ushort UserID { get; private set; }
        public uint ID {
            get { return JoinID(StorageID, UserID); }
            // Setting the ID splits the value the same way the uint constructor does, so any bits
            // above bit 23 are dropped here too.
            set {
                StorageID = ExtractStorageID(value);
                UserID = ExtractUserID(value);
            }
        }
        /// <summary>
        /// The result keeps this storage-id and takes the given user-id. For example,
        /// Long.ApplyUserID(3) gives ID 0x305. The current value is left unchanged.
        /// </summary>
        public FlatType ApplyUserID(ushort userID) {
            return new FlatType(this.StorageID, userID);
        }
        #endregion

        #region Similarity
        #region Is
        /// <summary>
        /// Compares storageID only
        /// </summary>
        public bool IsStorage(byte storageID) {
            return StorageID == storageID;
        }
        /// <summary>
        /// Compares userID only
        /// </summary>
        public bool IsUser(ushort userID) {
            return UserID == userID;
        }
        public bool Is(byte storageID, ushort userID) {
            return IsStorage(storageID) && IsUser(userID);
        }
        /// <summary>
        /// Compares complete IDs
        /// </summary>
        public bool Is(FlatType other) {
            // Both the storage-id and the user-id must be equal, so Long and Long.ApplyUserID(3)
            // are different types here.
            return Is(other.StorageID, other.UserID);
        }
        #endregion
        #region Match
        /// <summary>
        /// Compares storageID only
        /// </summary>
        public bool IsStorageMatch(byte storageID) {
            // A storage-id of 0 on this side acts as a wildcard and matches any requested
            // storage-id. The match is one-sided: the argument's 0 is not treated as a wildcard.
            // So None.IsStorageMatch(5) is true, but Long.IsStorageMatch(0) is false.
            return this.StorageID.Equals(0)
                || StorageID == storageID;
        }
        /// <summary>
        /// Compares userID only
        /// </summary>
        public bool IsUserMatch(ushort userID) {
            // A user-id of 0 on this side matches every user, so all predefined constants match
            // any user segment. As above, a 0 passed in as the argument is not a wildcard.
            return this.UserID.Equals(0)
                || UserID == userID;
        }
        public bool IsMatch(byte storageID, ushort userID) {
            return IsStorageMatch(storageID) && IsUserMatch(userID);
        }
        /// <summary>
        /// Compares complete IDs
        /// </summary>
        public bool IsMatch(FlatType other) {
            // IsMatch is not symmetric. a.IsMatch(b) can be true while b.IsMatch(a) is false,
            // because only this side's zero fields are wildcards.
            return IsMatch(other.StorageID, other.UserID);
        }
        #endregion
        #endregion

        #region Basic
        /// <summary>
        /// The kind checks below look at the storage-id only. A user-id set through ApplyUserID
        /// does not change any of their results.
        /// </summary>
        public bool IsNone { get { return FlatStorageID.IsNone(this.StorageID); } }
        public bool IsBool { get { return FlatStorageID.IsBool(this.StorageID); } }
        public bool IsByte { get { return FlatStorageID.IsByte(this.StorageID); } }
        public bool IsShort { get { return FlatStorageID.IsShort(this.StorageID); } }
        public bool IsInt { get { return FlatStorageID.IsInt(this.StorageID); } }
        public bool IsLong { get { return FlatStorageID.IsLong(this.StorageID); } }
        public bool IsDate { get { return FlatStorageID.IsDate(this.StorageID); } }
        public bool IsDateTime { get { return FlatStorageID.IsDateTime(this.StorageID); } }
        public bool IsDouble { get { return FlatStorageID.IsDouble(this.StorageID); } }

        #region Blocks
        public bool IsFlatType { get { return FlatStorageID.IsFlatType(this.StorageID); } }
        public bool IsBlob { get { return FlatStorageID.IsBlob(this.StorageID); } }
        public bool IsString { get { return FlatStorageID.IsString(this.StorageID); } }
        #endregion

        public bool IsError { get { return FlatStorageID.IsError(this.StorageID); } }

        /// <summary>
        /// Only the storage-id is compared, so this also holds for a type that carries a non-zero
        /// user-id.
        /// </summary>
        public bool IsSystemValueType<T>() {
            return FlatTypeInfo<T>.StorageID == this.StorageID;
        }
        /// <summary>
        /// The item kind is found from TX as a scalar storage-id and is then checked against this
        /// storage-id as an array of that item.
        /// </summary>
        public bool IsArrayOf<TX>() {
            return FlatStorageID.IsArrayOf(this.StorageID, FlatStorageID.FromSystemValueType<TX>());
        }
        #endregion

        #region Array
        public bool IsBoolArray { get { return FlatStorageID.IsBoolArray(this.StorageID); } }
        public bool IsByteArray { get { return FlatStorageID.IsByteArray(this.StorageID); } }
        public bool IsShortArray { get { return FlatStorageID.IsShortArray(this.StorageID); } }
        public bool IsIntArray { get { return FlatStorageID.IsIntArray(this.StorageID); } }
        public bool IsLongArray { get { return FlatStorageID.IsLongArray(this.StorageID); } }
        public bool IsDateArray { get { return FlatStorageID.IsDateArray(this.StorageID); } }
        public bool IsDateTimeArray { get { return FlatStorageID.IsDateTimeArray(this.StorageID); } }
        public bool IsDoubleArray { get { return FlatStorageID.IsDoubleArray(this.StorageID); } }
        public bool IsFlatTypeArray { get { return FlatStorageID.IsFlatTypeArray(this.StorageID); } }

        public bool IsBlobArray { get { return FlatStorageID.IsBlobArray(this.StorageID); } }
        public bool IsStringArray { get { return FlatStorageID.IsStringArray(this.StorageID); } }
        #endregion

        #region Group
        #region Category
        /// <summary>
        /// Not determined whether value or array
        /// </summary>
        public bool IsLongBased { get { return FlatStorageID.IsLongBased(this.StorageID); } }
        /// <summary>
        /// Not determined whether value or array
        /// </summary>
        public bool IsDoubleBased { get { return FlatStorageID.IsDoubleBased(this.StorageID); } }
        /// <summary>
        /// Not determined whether value or array
        /// </summary>
        public bool IsFlatArray { get { return FlatStorageID.IsArrayBased(this.StorageID); } }
        #endregion
        public bool IsScalar { get { return FlatStorageID.IsAnyScalar(this.StorageID); } }
        public bool IsArray { get { return FlatStorageID.IsAnyArray(this.StorageID); } }
        public bool IsBlockValue { get { return FlatStorageID.IsBlockValue(this.StorageID); } }
        public bool IsValue { get { return FlatStorageID.IsAnyValue(this.StorageID); } }
        /// <summary>
        /// IsValueOrNull is true for None as well as for values. Use IsValue when an unset type
        /// must be rejected.
        /// </summary>
        public bool IsValueOrNull { get { return this.IsValue || this.IsNone; } }
        public bool IsScalarArray { get { return FlatStorageID.IsScalarArray(this.StorageID); } }
        public bool IsValueArray { get { return FlatStorageID.IsValueArray(this.StorageID); } }
        public bool IsVarArray { get { return FlatStorageID.IsVarArray(this.StorageID); } }
        public bool IsBlockArray { get { return FlatStorageID.IsBlockArray(this.StorageID); } }
        #endregion
        #region Array-Switch
        /// <summary>
        /// The item type is built from the storage-id only, so the returned FlatType always has
        /// user-id 0.
        /// </summary>
        public FlatType ArrayItemType { get { return FlatType.ItemFromArray(this.StorageID); } }
        /// <summary>
        /// Returns '0' for non-array-types.
        /// </summary>
        public byte ArrayItemSize { get { return FlatType.GetArrayItemSize(this.StorageID); } }
        #endregion

        #region string conversions
        /// <summary>
        /// The name comes from the storage-id alone, so two types that differ only in user-id print
        /// the same.
        /// </summary>
        public override string ToString() {
            return FlatStorageID.GetName(this.StorageID);
        }
        #endregion
        #region system-cast
        /// <summary>
        /// The mapping uses the storage-id only, and the user-id plays no part in the result.
        /// </summary>
        public Type ToSystemType() {
            return FlatStorageID.ToSystemType(this.StorageID);
        }
        public System.Data.DbType ToDbType() {
            return FlatStorageID.ToDbType(this.StorageID);
        }
        #endregion

        #region generic operations
        /// <summary>
        /// Equality compares both segments, and it agrees with GetHashCode, which hashes the joined
        /// ID.
        /// </summary>
        public bool Equals(FlatType other) {
            return this.Is(other);
        }
        public override bool Equals(object obj) {
            return (obj is FlatType) && Equals((FlatType)obj);
        }
        public override int GetHashCode() {
            // The joined ID is at most 24 bits wide, so the cast to int never makes it negative
            // and distinct types get distinct hashes.
            return (int)this.ID;
        }
        public static bool operator == (FlatType t1, FlatType t2) {
            return t1.Equals(t2);
        }
        public static bool operator != (FlatType t1, FlatType t2) {
            return !t1.Equals(t2);
        }
        #endregion
        #region comparison
        public int CompareTo(FlatType other) {
            // The difference is computed in uint and then cast to int, so for IDs more than
            // int.MaxValue apart the sign wraps. For example, 0 minus 0x80000001 gives 0x7FFFFFFF,
            // a positive result, although the left ID is smaller. With the 24-bit layout the
            // largest ID is 0xFFFFFF, so every result stays in range and keeps its sign.
            return (int)(this.ID - other.ID);
        }
        #endregion

        #region cast from system type
        public static FlatType FromSystemValueType(Type systemType) {
            // Each FromSystem and FromDbType factory below returns a type with user-id 0. Call
            // ApplyUserID afterwards to put it in a user segment.
            return (FlatType)(uint)FlatStorageID.FromSystemValueType(systemType);
        }
        public static FlatType FromSystemValueType<T>() {
            return (FlatType)(uint)FlatStorageID.FromSystemValueType<T>();
        }
        public static FlatType FromSystemArrayType<TItem>() {
            return (FlatType)(uint)FlatStorageID.FromSystemArrayType<TItem>();
        }
        public static FlatType FromSystemArrayType(Type itemSystemType) {
            return (FlatType)(uint)FlatStorageID.FromSystemArrayType(itemSystemType);
        }
        public static FlatType FromSystemType(Type systemType) {
            return (FlatType)(uint)FlatStorageID.FromSystemType(systemType);
        }
        public static FlatType FromSystemType<T>() {
            return (FlatType)(uint)FlatStorageID.FromSystemType<T>();
        }
        #endregion
        public static FlatType FromDbType(System.Data.DbType dbType) {
            return (FlatType)(uint)FlatStorageID.FromDbType(dbType);
        }

        #region ArrayTypes
        public static FlatType ItemFromArray(byte arrayTypeID) {
            return (FlatType)(uint)FlatStorageID.ItemFromArray(arrayTypeID);
        }
        /// <summary>
        /// The size is looked up by storage-id. As stated above, it is 0 for non-array types.
        /// </summary>
        public static byte GetArrayItemSize(byte arrayTypeID) {
            return FlatStorageID.GetArrayItemSize(arrayTypeID);
        }
        #endregion
    }
}
