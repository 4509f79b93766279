/*
 * Holds an RTD variant entirely in managed memory as a boxed value plus an ERtdTypeID tag, and
 * answers IVariantCLR through that pair. Each constructor and SetX method shown writes both fields
 * together, and Clear resets them to null and RV_Empty. The IsX predicates compare only the tag,
 * while the AsX getters unbox or cast myValue directly, so a getter for the wrong type throws
 * instead of converting. Static helpers copy text between .NET strings and native string objects
 * through temporary unmanaged buffers.
 */
using System;

using std;

using System.Runtime.InteropServices;
using IVariantCLR = RtdLibInterfaces.IVariantCLR;

using void_p = System.IntPtr;
using int8_t = System.SByte;
using int16_t = System.Int16;
using int32_t = System.Int32;
using int64_t = System.Int64;
using uint8_t = System.Byte;
using uint16_t = System.UInt16;
using uint32_t = System.UInt32;
using uint64_t = System.UInt64;
using size_t = System.Int64;

namespace RtdLibCLR
{
    public partial class RtdVariantCLR : IVariantCLR
    {
        // This class implements the IVariantCLR interface.
        // The IVariantCLR, in turn, provides a subset of RTD types
        // for usage in the managed part, i.e. .NET code.
        //
        // The value is held as an object together with its type ID.
        // The type of variant is selected by the constructor or by the respective setter.

        object myValue; // The variant value in the .NET form.
        /// <summary>
        /// Several tags share one .NET type: RV_AString, RV_WString, RV_AError and RV_WError all
        /// hold a string, and RV_Date and RV_Time both hold a DateTime, so only this tag tells them
        /// apart.
        /// </summary>
        ERtdTypeID myTypeID; // The type of value.

        // Constructor with parameters.
        public RtdVariantCLR(int code, string value)
        {
            // Set the value of RTD topic.
            int tmpCode = code;
            // Packs code and text into one string, e.g. code 42 and value "Timeout" give
            // "42|Timeout", stored as RV_WError; a null value gives "42|".
            string tmpValue = tmpCode + "|" + value;
            SetWError(tmpValue);
            GC.KeepAlive(this);
        }
        public RtdVariantCLR(DateTime value)
        { // Set the value of RTD topic.
            // A DateTime is tagged RV_Time here; use SetDate to get RV_Date.
            SetTime(value);
        }
        public RtdVariantCLR(string value)
        { // Set the value of RTD topic.
            // Strings from this constructor become RV_WString; SetAString is needed for
            // RV_AString.
            SetWString(value);
        }
        public RtdVariantCLR([MarshalAs(UnmanagedType.U1)] bool value)
        { // Set the value of RTD topic.
            SetBool(value);
        }
        public RtdVariantCLR(double value)
        { // Set the value of RTD topic.
            SetDouble(value);
        }
        public RtdVariantCLR(long value)
        { // Set the value of RTD topic.
            SetLong(value);
        }
        public RtdVariantCLR(int value)
        { // Set the value of RTD topic.
            SetInteger(value);
        }
        // Constructor with the native object.
        unsafe public RtdVariantCLR(SfVariant* rtdVariant)
        {
            SetSfVariant(rtdVariant);
        }
        public RtdVariantCLR(RtdVariantCLR other)
        {
            SetRtdVariantCLR(other);
        }
        // Default constructor.
        public RtdVariantCLR()
        {
            Clear();
        }
        public virtual void Clear()
        {
            myValue = null;
            myTypeID = ERtdTypeID.RV_Empty;
        }
        /// <summary>
        /// Copies the boxed reference and the tag. Strings and boxed numbers cannot be altered
        /// through this class, so the two objects stay independent. A null other throws
        /// NullReferenceException.
        /// </summary>
        public void SetRtdVariantCLR(RtdVariantCLR other)
        {
            myValue = other.myValue;
            myTypeID = other.myTypeID;
        }

        // Sets the value of RTD topic.
        public virtual void SetInteger(int value) {
            // The int is boxed as int, and unboxing needs the exact type: after SetInteger(5),
            // AsLong() throws InvalidCastException even though 5 fits a long.
            myValue = value;
            myTypeID = ERtdTypeID.RV_Integer;
        }
        public virtual void SetLong(long value) {
            myValue = value;
            myTypeID = ERtdTypeID.RV_Long;
        }
        public virtual void SetDouble(double value) {
            myValue = value;
            myTypeID = ERtdTypeID.RV_Double;
        }
        public virtual void SetBool([MarshalAs(UnmanagedType.U1)] bool value) {
            myValue = value;
            myTypeID = ERtdTypeID.RV_Boolean;
        }
        public virtual void SetAString(string value) {
            myValue = value;
            myTypeID = ERtdTypeID.RV_AString;
        }
        public virtual void SetWString(string value) {
            myValue = value;
            myTypeID = ERtdTypeID.RV_WString;
        }
        public virtual void SetDate(DateTime value) {
            myValue = value;
            myTypeID = ERtdTypeID.RV_Date;
        }
        public virtual void SetTime(DateTime value) {
            myValue = value;
            myTypeID = ERtdTypeID.RV_Time;
        }
        public virtual void SetWError(string value) {
            myValue = value;
            myTypeID = ERtdTypeID.RV_WError;
        }
        public virtual void SetAError(string value) {
            myValue = value;
            myTypeID = ERtdTypeID.RV_AError;
        }

        // Determines, what type of RTD topic value is. 
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsUndefined() {
            // True for the state Clear leaves, RV_Empty, in which myValue is null.
            return (myTypeID == ERtdTypeID.RV_Empty) ? true : false;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsInteger() {
            return (myTypeID == ERtdTypeID.RV_Integer) ? true : false;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsLong() {
            return (myTypeID == ERtdTypeID.RV_Long) ? true : false;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsDouble() {
            return (myTypeID == ERtdTypeID.RV_Double) ? true : false;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsBool() {
            return (myTypeID == ERtdTypeID.RV_Boolean) ? true : false;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsAString() {
            return (myTypeID == ERtdTypeID.RV_AString) ? true : false;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsWString() {
            return (myTypeID == ERtdTypeID.RV_WString) ? true : false;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsDate() {
            return (myTypeID == ERtdTypeID.RV_Date) ? true : false;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsTime() {
            return (myTypeID == ERtdTypeID.RV_Time) ? true : false;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsAError() {
            return (myTypeID == ERtdTypeID.RV_AError) ? true : false;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsWError() {
            return (myTypeID == ERtdTypeID.RV_WError) ? true : false;
        }

        // Gets the typed RTD topic value. 
        public virtual int AsInteger() {
            // Unboxes without looking at the tag. On an empty variant the null myValue makes this
            // throw NullReferenceException rather than return 0.
            return (int)myValue;
        }
        public virtual long AsLong() {
            return (long)myValue;
        }
        public virtual double AsDouble() {
            return (double)myValue;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AsBool() {
            return (bool)myValue;
        }
        /// <summary>
        /// The cast accepts null, so an empty variant returns null. It also returns the text of any
        /// string-tagged value, errors included.
        /// </summary>
        public virtual string AsString() {
            return (string)myValue;
        }
        public virtual DateTime AsDateTime() {
            // Serves both RV_Date and RV_Time values.
            return (DateTime)myValue;
        }
        /// <summary>
        /// Same cast as AsString, so it also returns ordinary string values; check IsWError or
        /// IsAError first.
        /// </summary>
        public virtual string AsError() {
            return (string)myValue;
        }
        /// <summary>
        /// Makes a temporary ANSI copy of clrStr in unmanaged memory, passes it to Module1.dxy with
        /// stdAStr, and frees it right after, so stdAStr must not keep the source pointer.
        /// </summary>
        unsafe public static void ClrToStdAnsiString(string clrStr,
            std.encoded_value* stdAStr)
        {
            // Get unmanaged.
            IntPtr stringPointer = Marshal.StringToHGlobalAnsi(clrStr);
            sbyte* source = (sbyte*)stringPointer.ToPointer();
            Module1.dxy(stdAStr, source); // Rewrite.
            Marshal.FreeHGlobal(stringPointer); // Free.
        }
        /// <summary>
        /// Wide counterpart: StringToHGlobalUni makes a UTF-16 copy that goes to Module1.gwm and is
        /// freed straight after.
        /// </summary>
        unsafe public static void ClrToStdWideString(string clrStr,
    std.basic_string* stdWStr)
        {
            // Get unmanaged.
            IntPtr stringPointer = Marshal.StringToHGlobalUni(clrStr);
            char* source = (char*)stringPointer.ToPointer();
            Module1.gwm(stdWStr, source); // Rewrite.
            Marshal.FreeHGlobal(stringPointer); // Free.
        }
        /// <summary>
        /// The pointer from Module1.ehw is read as null-terminated bytes. new string(sbyte*) copies
        /// up to the first zero byte and decodes with the platform default encoding, so later
        /// changes to stdAStr do not affect clrStr.
        /// </summary>
        unsafe public static void StdAnsiToClrString(
            std.encoded_value* stdAStr, ref string clrStr)
        {
            sbyte* str = Module1.ehw(stdAStr);
            clrStr = new string(str); // Copy.
        }
        unsafe public static void StdWideToClrString(
            std.encoded_value* stdWStr, ref string clrStr)
        {
            sbyte* str = Module1.ehw(stdWStr);
            clrStr = new string(str); // Copy.
        }
        /// <summary>
        /// Returning counterparts of the ref versions; each result is a managed copy built the same
        /// way.
        /// </summary>
        unsafe public static string ToClrString(std.basic_string* stdWStr)
        {
            sbyte* str = Module1.ehk(stdWStr);
            return new string(str);
        }
        unsafe public static string ToClrString(std.encoded_value* stdAStr)
        {
            sbyte* str = Module1.ehw(stdAStr);
            return new string(str);
        }
    }
}
