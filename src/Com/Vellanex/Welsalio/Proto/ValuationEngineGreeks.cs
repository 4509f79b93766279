#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace Com.Vellanex.Welsalio.Proto {
/// <summary>
/// Implementing IMessage&lt;ValuationEngineGreeks&gt; lets the protobuf runtime parse, size, write,
/// merge and compare instances through the members below; a fresh instance has all nine cases at
/// None.
/// </summary>
public sealed class ValuationEngineGreeks : pb::IMessage<ValuationEngineGreeks>
{
  /// <summary>
  /// Shared parser whose factory yields an empty instance for each message it reads, which
  /// MergeFrom(CodedInputStream) then fills; exposed through Parser for ParseFrom calls.
  /// </summary>
  private static readonly pb::MessageParser<ValuationEngineGreeks> _parser = new pb::MessageParser<ValuationEngineGreeks>(() => new ValuationEngineGreeks());
  /// <summary>
  /// Holds fields from the stream whose tags match none of the nine known ones; it is null until
  /// the first such field arrives, so each direct use below checks for null first.
  /// </summary>
  private pb::UnknownFieldSet _unknownFields;

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pb::MessageParser<ValuationEngineGreeks> Parser { get { return _parser; } }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public static pbr::MessageDescriptor Descriptor {
    // Index 2 selects the third message type declared in the file descriptor held by
    // MarketDataAnalyticsReflection, so reordering messages in that schema changes which
    // descriptor this returns.
    get { return global::Com.Vellanex.Welsalio.Proto.MarketDataAnalyticsReflection.Descriptor.MessageTypes[2]; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  pbr::MessageDescriptor pb::IMessage.Descriptor {
    get { return Descriptor; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ValuationEngineGreeks() {
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ValuationEngineGreeks(ValuationEngineGreeks other) : this() {
    switch (other.MaybeDeltaCase) {
      case MaybeDeltaOneofCase.Delta:
        Delta = other.Delta.Clone();
        break;
    }

    switch (other.MaybeGammaCase) {
      case MaybeGammaOneofCase.Gamma:
        Gamma = other.Gamma.Clone();
        break;
    }

    switch (other.MaybeThetaCase) {
      case MaybeThetaOneofCase.Theta:
        Theta = other.Theta.Clone();
        break;
    }

    switch (other.MaybeVegaCase) {
      case MaybeVegaOneofCase.Vega:
        Vega = other.Vega.Clone();
        break;
    }

    switch (other.MaybeVolatilityCase) {
      case MaybeVolatilityOneofCase.Volatility:
        Volatility = other.Volatility.Clone();
        break;
    }

    switch (other.MaybeOptionEquivalentVegaCase) {
      case MaybeOptionEquivalentVegaOneofCase.OptionEquivalentVega:
        OptionEquivalentVega = other.OptionEquivalentVega.Clone();
        break;
    }

    switch (other.MaybeRhoCase) {
      case MaybeRhoOneofCase.Rho:
        Rho = other.Rho.Clone();
        break;
    }

    switch (other.MaybeEpsilonCase) {
      case MaybeEpsilonOneofCase.Epsilon:
        Epsilon = other.Epsilon.Clone();
        break;
    }

    switch (other.MaybeDeltaDifferentialCase) {
      case MaybeDeltaDifferentialOneofCase.DeltaDifferential:
        DeltaDifferential = other.DeltaDifferential.Clone();
        break;
    }

    // Unknown fields are copied as well, so the copy writes back the same unrecognized fields as
    // its source.
    _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public ValuationEngineGreeks Clone() {
    // Delegates to the copy constructor, so the result shares no DecimalValue instance with this
    // message.
    return new ValuationEngineGreeks(this);
  }

  /// <summary>Field number for the "delta" field.</summary>
  public const int DeltaFieldNumber = 1;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue Delta {
    // Returns null unless the case is Delta, so a reading is never reported for an unset field;
    // the cast holds because the setter is the only writer that stores a non-null value into
    // maybeDelta_.
    get { return maybeDeltaCase_ == MaybeDeltaOneofCase.Delta ? (global::Com.Vellanex.Welsalio.Proto.DecimalValue) maybeDelta_ : null; }
    set {
      // Stores the given reference itself, not a copy; assigning null also moves the case to None,
      // which has the same effect as ClearMaybeDelta.
      maybeDelta_ = value;
      maybeDeltaCase_ = value == null ? MaybeDeltaOneofCase.None : MaybeDeltaOneofCase.Delta;
    }
  }

  /// <summary>Field number for the "gamma" field.</summary>
  public const int GammaFieldNumber = 2;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue Gamma {
    // Same pattern as Delta, keyed on field 2: null when the case is not Gamma.
    get { return maybeGammaCase_ == MaybeGammaOneofCase.Gamma ? (global::Com.Vellanex.Welsalio.Proto.DecimalValue) maybeGamma_ : null; }
    set {
      maybeGamma_ = value;
      // A null value sets the case to None instead of Gamma.
      maybeGammaCase_ = value == null ? MaybeGammaOneofCase.None : MaybeGammaOneofCase.Gamma;
    }
  }

  /// <summary>Field number for the "theta" field.</summary>
  public const int ThetaFieldNumber = 3;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue Theta {
    // Same pattern as Delta, keyed on field 3.
    get { return maybeThetaCase_ == MaybeThetaOneofCase.Theta ? (global::Com.Vellanex.Welsalio.Proto.DecimalValue) maybeTheta_ : null; }
    set {
      maybeTheta_ = value;
      maybeThetaCase_ = value == null ? MaybeThetaOneofCase.None : MaybeThetaOneofCase.Theta;
    }
  }

  /// <summary>Field number for the "vega" field.</summary>
  public const int VegaFieldNumber = 4;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue Vega {
    // Same pattern as Delta, keyed on field 4.
    get { return maybeVegaCase_ == MaybeVegaOneofCase.Vega ? (global::Com.Vellanex.Welsalio.Proto.DecimalValue) maybeVega_ : null; }
    set {
      maybeVega_ = value;
      maybeVegaCase_ = value == null ? MaybeVegaOneofCase.None : MaybeVegaOneofCase.Vega;
    }
  }

  /// <summary>Field number for the "volatility" field.</summary>
  public const int VolatilityFieldNumber = 5;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue Volatility {
    // Same pattern as Delta, keyed on field 5.
    get { return maybeVolatilityCase_ == MaybeVolatilityOneofCase.Volatility ? (global::Com.Vellanex.Welsalio.Proto.DecimalValue) maybeVolatility_ : null; }
    set {
      maybeVolatility_ = value;
      maybeVolatilityCase_ = value == null ? MaybeVolatilityOneofCase.None : MaybeVolatilityOneofCase.Volatility;
    }
  }

  /// <summary>Field number for the "optionEquivalentVega" field.</summary>
  public const int OptionEquivalentVegaFieldNumber = 6;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue OptionEquivalentVega {
    // Same pattern as Delta, keyed on field 6.
    get { return maybeOptionEquivalentVegaCase_ == MaybeOptionEquivalentVegaOneofCase.OptionEquivalentVega ? (global::Com.Vellanex.Welsalio.Proto.DecimalValue) maybeOptionEquivalentVega_ : null; }
    set {
      maybeOptionEquivalentVega_ = value;
      maybeOptionEquivalentVegaCase_ = value == null ? MaybeOptionEquivalentVegaOneofCase.None : MaybeOptionEquivalentVegaOneofCase.OptionEquivalentVega;
    }
  }

  /// <summary>Field number for the "rho" field.</summary>
  public const int RhoFieldNumber = 7;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue Rho {
    // Same pattern as Delta, keyed on field 7.
    get { return maybeRhoCase_ == MaybeRhoOneofCase.Rho ? (global::Com.Vellanex.Welsalio.Proto.DecimalValue) maybeRho_ : null; }
    set {
      maybeRho_ = value;
      maybeRhoCase_ = value == null ? MaybeRhoOneofCase.None : MaybeRhoOneofCase.Rho;
    }
  }

  /// <summary>Field number for the "epsilon" field.</summary>
  public const int EpsilonFieldNumber = 8;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue Epsilon {
    // Same pattern as Delta, keyed on field 8.
    get { return maybeEpsilonCase_ == MaybeEpsilonOneofCase.Epsilon ? (global::Com.Vellanex.Welsalio.Proto.DecimalValue) maybeEpsilon_ : null; }
    set {
      maybeEpsilon_ = value;
      maybeEpsilonCase_ = value == null ? MaybeEpsilonOneofCase.None : MaybeEpsilonOneofCase.Epsilon;
    }
  }

  /// <summary>Field number for the "deltaDifferential" field.</summary>
  public const int DeltaDifferentialFieldNumber = 9;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public global::Com.Vellanex.Welsalio.Proto.DecimalValue DeltaDifferential {
    // Same pattern as Delta, keyed on field 9, the last field and the largest tag written.
    get { return maybeDeltaDifferentialCase_ == MaybeDeltaDifferentialOneofCase.DeltaDifferential ? (global::Com.Vellanex.Welsalio.Proto.DecimalValue) maybeDeltaDifferential_ : null; }
    set {
      maybeDeltaDifferential_ = value;
      maybeDeltaDifferentialCase_ = value == null ? MaybeDeltaDifferentialOneofCase.None : MaybeDeltaDifferentialOneofCase.DeltaDifferential;
    }
  }

  /// <summary>
  /// Untyped slot for the delta reading; its content counts only while maybeDeltaCase_ is Delta.
  /// </summary>
  private object maybeDelta_;
  /// <summary>Enum of possible cases for the "maybeDelta" oneof.</summary>
  public enum MaybeDeltaOneofCase {
    None = 0,
    /// <summary>
    /// The non-None value equals the field number, 1, and GetHashCode folds it into the hash.
    /// </summary>
    Delta = 1,
  }
  /// <summary>
  /// Starts at None, so a new or cleared message reports no delta.
  /// </summary>
  private MaybeDeltaOneofCase maybeDeltaCase_ = MaybeDeltaOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeDeltaOneofCase MaybeDeltaCase {
    get { return maybeDeltaCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeDelta() {
    maybeDeltaCase_ = MaybeDeltaOneofCase.None;
    maybeDelta_ = null;
  }

  private object maybeGamma_;
  /// <summary>Enum of possible cases for the "maybeGamma" oneof.</summary>
  public enum MaybeGammaOneofCase {
    None = 0,
    /// <summary>
    /// Equals field number 2, as in each case enum here.
    /// </summary>
    Gamma = 2,
  }
  private MaybeGammaOneofCase maybeGammaCase_ = MaybeGammaOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeGammaOneofCase MaybeGammaCase {
    get { return maybeGammaCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeGamma() {
    maybeGammaCase_ = MaybeGammaOneofCase.None;
    maybeGamma_ = null;
  }

  private object maybeTheta_;
  /// <summary>Enum of possible cases for the "maybeTheta" oneof.</summary>
  public enum MaybeThetaOneofCase {
    None = 0,
    /// <summary>
    /// Equals field number 3.
    /// </summary>
    Theta = 3,
  }
  private MaybeThetaOneofCase maybeThetaCase_ = MaybeThetaOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeThetaOneofCase MaybeThetaCase {
    get { return maybeThetaCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeTheta() {
    maybeThetaCase_ = MaybeThetaOneofCase.None;
    maybeTheta_ = null;
  }

  private object maybeVega_;
  /// <summary>Enum of possible cases for the "maybeVega" oneof.</summary>
  public enum MaybeVegaOneofCase {
    None = 0,
    /// <summary>
    /// Equals field number 4.
    /// </summary>
    Vega = 4,
  }
  private MaybeVegaOneofCase maybeVegaCase_ = MaybeVegaOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeVegaOneofCase MaybeVegaCase {
    get { return maybeVegaCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeVega() {
    maybeVegaCase_ = MaybeVegaOneofCase.None;
    maybeVega_ = null;
  }

  private object maybeVolatility_;
  /// <summary>Enum of possible cases for the "maybeVolatility" oneof.</summary>
  public enum MaybeVolatilityOneofCase {
    None = 0,
    /// <summary>
    /// Equals field number 5.
    /// </summary>
    Volatility = 5,
  }
  private MaybeVolatilityOneofCase maybeVolatilityCase_ = MaybeVolatilityOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeVolatilityOneofCase MaybeVolatilityCase {
    get { return maybeVolatilityCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeVolatility() {
    maybeVolatilityCase_ = MaybeVolatilityOneofCase.None;
    maybeVolatility_ = null;
  }

  private object maybeOptionEquivalentVega_;
  /// <summary>Enum of possible cases for the "maybeOptionEquivalentVega" oneof.</summary>
  public enum MaybeOptionEquivalentVegaOneofCase {
    None = 0,
    /// <summary>
    /// Equals field number 6.
    /// </summary>
    OptionEquivalentVega = 6,
  }
  private MaybeOptionEquivalentVegaOneofCase maybeOptionEquivalentVegaCase_ = MaybeOptionEquivalentVegaOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeOptionEquivalentVegaOneofCase MaybeOptionEquivalentVegaCase {
    get { return maybeOptionEquivalentVegaCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeOptionEquivalentVega() {
    maybeOptionEquivalentVegaCase_ = MaybeOptionEquivalentVegaOneofCase.None;
    maybeOptionEquivalentVega_ = null;
  }

  private object maybeRho_;
  /// <summary>Enum of possible cases for the "maybeRho" oneof.</summary>
  public enum MaybeRhoOneofCase {
    None = 0,
    /// <summary>
    /// Equals field number 7.
    /// </summary>
    Rho = 7,
  }
  private MaybeRhoOneofCase maybeRhoCase_ = MaybeRhoOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeRhoOneofCase MaybeRhoCase {
    get { return maybeRhoCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeRho() {
    maybeRhoCase_ = MaybeRhoOneofCase.None;
    maybeRho_ = null;
  }

  private object maybeEpsilon_;
  /// <summary>Enum of possible cases for the "maybeEpsilon" oneof.</summary>
  public enum MaybeEpsilonOneofCase {
    None = 0,
    /// <summary>
    /// Equals field number 8.
    /// </summary>
    Epsilon = 8,
  }
  private MaybeEpsilonOneofCase maybeEpsilonCase_ = MaybeEpsilonOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeEpsilonOneofCase MaybeEpsilonCase {
    get { return maybeEpsilonCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeEpsilon() {
    maybeEpsilonCase_ = MaybeEpsilonOneofCase.None;
    maybeEpsilon_ = null;
  }

  private object maybeDeltaDifferential_;
  /// <summary>Enum of possible cases for the "maybeDeltaDifferential" oneof.</summary>
  public enum MaybeDeltaDifferentialOneofCase {
    None = 0,
    /// <summary>
    /// Equals field number 9.
    /// </summary>
    DeltaDifferential = 9,
  }
  private MaybeDeltaDifferentialOneofCase maybeDeltaDifferentialCase_ = MaybeDeltaDifferentialOneofCase.None;
  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public MaybeDeltaDifferentialOneofCase MaybeDeltaDifferentialCase {
    get { return maybeDeltaDifferentialCase_; }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void ClearMaybeDeltaDifferential() {
    maybeDeltaDifferentialCase_ = MaybeDeltaDifferentialOneofCase.None;
    maybeDeltaDifferential_ = null;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override bool Equals(object other) {
    // The as cast turns null or any other type into null, which the typed overload answers with
    // false.
    return Equals(other as ValuationEngineGreeks);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public bool Equals(ValuationEngineGreeks other) {
    // A null argument is never equal, and the same reference is always equal without checking
    // fields.
    if (ReferenceEquals(other, null)) {
      return false;
    }
    if (ReferenceEquals(other, this)) {
      return true;
    }
    // object.Equals treats two nulls as equal and otherwise defers to DecimalValue.Equals, so
    // readings compare by value and an unset field matches only another unset field.
    if (!object.Equals(Delta, other.Delta)) return false;
    if (!object.Equals(Gamma, other.Gamma)) return false;
    if (!object.Equals(Theta, other.Theta)) return false;
    if (!object.Equals(Vega, other.Vega)) return false;
    if (!object.Equals(Volatility, other.Volatility)) return false;
    if (!object.Equals(OptionEquivalentVega, other.OptionEquivalentVega)) return false;
    if (!object.Equals(Rho, other.Rho)) return false;
    if (!object.Equals(Epsilon, other.Epsilon)) return false;
    if (!object.Equals(DeltaDifferential, other.DeltaDifferential)) return false;
    // The case checks follow the value checks; the message is equal only when all nine cases match
    // as well.
    if (MaybeDeltaCase != other.MaybeDeltaCase) return false;
    if (MaybeGammaCase != other.MaybeGammaCase) return false;
    if (MaybeThetaCase != other.MaybeThetaCase) return false;
    if (MaybeVegaCase != other.MaybeVegaCase) return false;
    if (MaybeVolatilityCase != other.MaybeVolatilityCase) return false;
    if (MaybeOptionEquivalentVegaCase != other.MaybeOptionEquivalentVegaCase) return false;
    if (MaybeRhoCase != other.MaybeRhoCase) return false;
    if (MaybeEpsilonCase != other.MaybeEpsilonCase) return false;
    if (MaybeDeltaDifferentialCase != other.MaybeDeltaDifferentialCase) return false;
    // Unknown fields take part in equality, so two messages that differ only in unrecognized
    // fields are not equal.
    return Equals(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override int GetHashCode() {
    // Combines with XOR, starting at 1: with nothing set and no unknown fields every case is 0 and
    // the hash stays 1; with only Gamma set it is 1 ^ Gamma.GetHashCode() ^ 2.
    int hash = 1;
    // Only set readings contribute, matching Equals, which ignores unset slots through the
    // getters.
    if (maybeDeltaCase_ == MaybeDeltaOneofCase.Delta) hash ^= Delta.GetHashCode();
    if (maybeGammaCase_ == MaybeGammaOneofCase.Gamma) hash ^= Gamma.GetHashCode();
    if (maybeThetaCase_ == MaybeThetaOneofCase.Theta) hash ^= Theta.GetHashCode();
    if (maybeVegaCase_ == MaybeVegaOneofCase.Vega) hash ^= Vega.GetHashCode();
    if (maybeVolatilityCase_ == MaybeVolatilityOneofCase.Volatility) hash ^= Volatility.GetHashCode();
    if (maybeOptionEquivalentVegaCase_ == MaybeOptionEquivalentVegaOneofCase.OptionEquivalentVega) hash ^= OptionEquivalentVega.GetHashCode();
    if (maybeRhoCase_ == MaybeRhoOneofCase.Rho) hash ^= Rho.GetHashCode();
    if (maybeEpsilonCase_ == MaybeEpsilonOneofCase.Epsilon) hash ^= Epsilon.GetHashCode();
    if (maybeDeltaDifferentialCase_ == MaybeDeltaDifferentialOneofCase.DeltaDifferential) hash ^= DeltaDifferential.GetHashCode();
    // Folds in each case value, which equals its field number when set and 0 when not.
    hash ^= (int) maybeDeltaCase_;
    hash ^= (int) maybeGammaCase_;
    hash ^= (int) maybeThetaCase_;
    hash ^= (int) maybeVegaCase_;
    hash ^= (int) maybeVolatilityCase_;
    hash ^= (int) maybeOptionEquivalentVegaCase_;
    hash ^= (int) maybeRhoCase_;
    hash ^= (int) maybeEpsilonCase_;
    hash ^= (int) maybeDeltaDifferentialCase_;
    // Unknown fields count only when present, in line with Equals comparing them.
    if (_unknownFields != null) {
      hash ^= _unknownFields.GetHashCode();
    }
    return hash;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public override string ToString() {
    // Renders the message as JSON through the library's diagnostic formatter.
    return pb::JsonFormatter.ToDiagnosticString(this);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void WriteTo(pb::CodedOutputStream output) {
    // Tag 10 is field number 1 shifted left three bits plus wire type 2 for length-delimited data:
    // 1 × 8 + 2; each later tag follows the same rule, up to 74 = 9 × 8 + 2.
    if (maybeDeltaCase_ == MaybeDeltaOneofCase.Delta) {
      output.WriteRawTag(10);
      // WriteMessage writes the reading's length before its bytes, which is what the
      // length-delimited wire type requires.
      output.WriteMessage(Delta);
    }
    if (maybeGammaCase_ == MaybeGammaOneofCase.Gamma) {
      output.WriteRawTag(18);
      output.WriteMessage(Gamma);
    }
    if (maybeThetaCase_ == MaybeThetaOneofCase.Theta) {
      output.WriteRawTag(26);
      output.WriteMessage(Theta);
    }
    if (maybeVegaCase_ == MaybeVegaOneofCase.Vega) {
      output.WriteRawTag(34);
      output.WriteMessage(Vega);
    }
    if (maybeVolatilityCase_ == MaybeVolatilityOneofCase.Volatility) {
      output.WriteRawTag(42);
      output.WriteMessage(Volatility);
    }
    if (maybeOptionEquivalentVegaCase_ == MaybeOptionEquivalentVegaOneofCase.OptionEquivalentVega) {
      output.WriteRawTag(50);
      output.WriteMessage(OptionEquivalentVega);
    }
    if (maybeRhoCase_ == MaybeRhoOneofCase.Rho) {
      output.WriteRawTag(58);
      output.WriteMessage(Rho);
    }
    if (maybeEpsilonCase_ == MaybeEpsilonOneofCase.Epsilon) {
      output.WriteRawTag(66);
      output.WriteMessage(Epsilon);
    }
    if (maybeDeltaDifferentialCase_ == MaybeDeltaDifferentialOneofCase.DeltaDifferential) {
      output.WriteRawTag(74);
      output.WriteMessage(DeltaDifferential);
    }
    // Unrecognized fields go last, after the nine known ones, so parsed data survives a write.
    if (_unknownFields != null) {
      _unknownFields.WriteTo(output);
    }
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public int CalculateSize() {
    // Must count exactly what WriteTo emits, since the runtime sizes buffers from it; a field
    // added to one method needs the same change in the other.
    int size = 0;
    if (maybeDeltaCase_ == MaybeDeltaOneofCase.Delta) {
      // The 1 is the single tag byte, enough because every field number here is below 16;
      // ComputeMessageSize adds the length prefix and the body, so an empty DecimalValue costs 1 +
      // 1 = 2 bytes.
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Delta);
    }
    if (maybeGammaCase_ == MaybeGammaOneofCase.Gamma) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Gamma);
    }
    if (maybeThetaCase_ == MaybeThetaOneofCase.Theta) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Theta);
    }
    if (maybeVegaCase_ == MaybeVegaOneofCase.Vega) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Vega);
    }
    if (maybeVolatilityCase_ == MaybeVolatilityOneofCase.Volatility) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Volatility);
    }
    if (maybeOptionEquivalentVegaCase_ == MaybeOptionEquivalentVegaOneofCase.OptionEquivalentVega) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(OptionEquivalentVega);
    }
    if (maybeRhoCase_ == MaybeRhoOneofCase.Rho) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Rho);
    }
    if (maybeEpsilonCase_ == MaybeEpsilonOneofCase.Epsilon) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(Epsilon);
    }
    if (maybeDeltaDifferentialCase_ == MaybeDeltaDifferentialOneofCase.DeltaDifferential) {
      size += 1 + pb::CodedOutputStream.ComputeMessageSize(DeltaDifferential);
    }
    if (_unknownFields != null) {
      // Adds the bytes WriteTo will emit for unknown fields.
      size += _unknownFields.CalculateSize();
    }
    return size;
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(ValuationEngineGreeks other) {
    // A null source leaves this message unchanged.
    if (other == null) {
      return;
    }
    // Only readings set on other are touched; anything set here but unset on other is kept.
    switch (other.MaybeDeltaCase) {
      case MaybeDeltaOneofCase.Delta:
        // When this message has no delta yet, an empty DecimalValue is created first, so
        // DecimalValue.MergeFrom combines the two readings instead of replacing them, and the
        // assignment sets the case to Delta.
        if (Delta == null) {
          Delta = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        Delta.MergeFrom(other.Delta);
        break;
    }
    switch (other.MaybeGammaCase) {
      case MaybeGammaOneofCase.Gamma:
        // Same merge rule as Delta for field 2.
        if (Gamma == null) {
          Gamma = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        Gamma.MergeFrom(other.Gamma);
        break;
    }
    switch (other.MaybeThetaCase) {
      case MaybeThetaOneofCase.Theta:
        // Same merge rule as Delta for field 3.
        if (Theta == null) {
          Theta = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        Theta.MergeFrom(other.Theta);
        break;
    }
    switch (other.MaybeVegaCase) {
      case MaybeVegaOneofCase.Vega:
        // Same merge rule as Delta for field 4.
        if (Vega == null) {
          Vega = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        Vega.MergeFrom(other.Vega);
        break;
    }
    switch (other.MaybeVolatilityCase) {
      case MaybeVolatilityOneofCase.Volatility:
        // Same merge rule as Delta for field 5.
        if (Volatility == null) {
          Volatility = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        Volatility.MergeFrom(other.Volatility);
        break;
    }
    switch (other.MaybeOptionEquivalentVegaCase) {
      case MaybeOptionEquivalentVegaOneofCase.OptionEquivalentVega:
        // Same merge rule as Delta for field 6.
        if (OptionEquivalentVega == null) {
          OptionEquivalentVega = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        OptionEquivalentVega.MergeFrom(other.OptionEquivalentVega);
        break;
    }
    switch (other.MaybeRhoCase) {
      case MaybeRhoOneofCase.Rho:
        // Same merge rule as Delta for field 7.
        if (Rho == null) {
          Rho = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        Rho.MergeFrom(other.Rho);
        break;
    }
    switch (other.MaybeEpsilonCase) {
      case MaybeEpsilonOneofCase.Epsilon:
        // Same merge rule as Delta for field 8.
        if (Epsilon == null) {
          Epsilon = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        Epsilon.MergeFrom(other.Epsilon);
        break;
    }
    switch (other.MaybeDeltaDifferentialCase) {
      case MaybeDeltaDifferentialOneofCase.DeltaDifferential:
        // Same merge rule as Delta for field 9.
        if (DeltaDifferential == null) {
          DeltaDifferential = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
        }
        DeltaDifferential.MergeFrom(other.DeltaDifferential);
        break;
    }
    // Unknown fields from both messages are combined through the library helper.
    _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
  }

  [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
  public void MergeFrom(pb::CodedInputStream input) {
    uint tag;
    // ReadTag returns 0 at the end of input, which ends the loop; each pass handles exactly one
    // field.
    while ((tag = input.ReadTag()) != 0) {
    switch(tag) {
        default:
          // Any tag not listed below, including a known field number arriving with a different
          // wire type, is stored in unknown fields, not dropped.
          _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, input);
          break;
        case 10: {
          // Starts from a fresh instance and merges any current delta into it before reading, so a
          // field that appears twice in the stream combines with its earlier occurrence; assigning
          // subBuilder then sets the case to Delta.
          global::Com.Vellanex.Welsalio.Proto.DecimalValue subBuilder = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          if (maybeDeltaCase_ == MaybeDeltaOneofCase.Delta) {
            subBuilder.MergeFrom(Delta);
          }
          input.ReadMessage(subBuilder);
          Delta = subBuilder;
          break;
        }
        case 18: {
          // Same read-and-merge steps as tag 10, for field 2.
          global::Com.Vellanex.Welsalio.Proto.DecimalValue subBuilder = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          if (maybeGammaCase_ == MaybeGammaOneofCase.Gamma) {
            subBuilder.MergeFrom(Gamma);
          }
          input.ReadMessage(subBuilder);
          Gamma = subBuilder;
          break;
        }
        case 26: {
          // Same read-and-merge steps as tag 10, for field 3.
          global::Com.Vellanex.Welsalio.Proto.DecimalValue subBuilder = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          if (maybeThetaCase_ == MaybeThetaOneofCase.Theta) {
            subBuilder.MergeFrom(Theta);
          }
          input.ReadMessage(subBuilder);
          Theta = subBuilder;
          break;
        }
        case 34: {
          // Same read-and-merge steps as tag 10, for field 4.
          global::Com.Vellanex.Welsalio.Proto.DecimalValue subBuilder = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          if (maybeVegaCase_ == MaybeVegaOneofCase.Vega) {
            subBuilder.MergeFrom(Vega);
          }
          input.ReadMessage(subBuilder);
          Vega = subBuilder;
          break;
        }
        case 42: {
          // Same read-and-merge steps as tag 10, for field 5.
          global::Com.Vellanex.Welsalio.Proto.DecimalValue subBuilder = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          if (maybeVolatilityCase_ == MaybeVolatilityOneofCase.Volatility) {
            subBuilder.MergeFrom(Volatility);
          }
          input.ReadMessage(subBuilder);
          Volatility = subBuilder;
          break;
        }
        case 50: {
          // Same read-and-merge steps as tag 10, for field 6.
          global::Com.Vellanex.Welsalio.Proto.DecimalValue subBuilder = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          if (maybeOptionEquivalentVegaCase_ == MaybeOptionEquivalentVegaOneofCase.OptionEquivalentVega) {
            subBuilder.MergeFrom(OptionEquivalentVega);
          }
          input.ReadMessage(subBuilder);
          OptionEquivalentVega = subBuilder;
          break;
        }
        case 58: {
          // Same read-and-merge steps as tag 10, for field 7.
          global::Com.Vellanex.Welsalio.Proto.DecimalValue subBuilder = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          if (maybeRhoCase_ == MaybeRhoOneofCase.Rho) {
            subBuilder.MergeFrom(Rho);
          }
          input.ReadMessage(subBuilder);
          Rho = subBuilder;
          break;
        }
        case 66: {
          // Same read-and-merge steps as tag 10, for field 8.
          global::Com.Vellanex.Welsalio.Proto.DecimalValue subBuilder = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          if (maybeEpsilonCase_ == MaybeEpsilonOneofCase.Epsilon) {
            subBuilder.MergeFrom(Epsilon);
          }
          input.ReadMessage(subBuilder);
          Epsilon = subBuilder;
          break;
        }
        case 74: {
          // Same read-and-merge steps as tag 10, for field 9.
          global::Com.Vellanex.Welsalio.Proto.DecimalValue subBuilder = new global::Com.Vellanex.Welsalio.Proto.DecimalValue();
          if (maybeDeltaDifferentialCase_ == MaybeDeltaDifferentialOneofCase.DeltaDifferential) {
            subBuilder.MergeFrom(DeltaDifferential);
          }
          input.ReadMessage(subBuilder);
          DeltaDifferential = subBuilder;
          break;
        }
      }
    }
  }
}
}

#endregion
