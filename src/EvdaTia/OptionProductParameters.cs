/*
 * Holds a product's option settings as a protocol buffer message and moves them between objects
 * and the protobuf wire format. Scalar settings use proto3 defaults, so zero, false and empty
 * values are not written and read back as defaults. Six single-member oneofs (Product,
 * BaseProduct, ArchiveId, ProductId, BaseProductId, ExtensionData) instead record whether a value
 * was set at all. Writing runs WriteTo into InternalWriteTo in ascending field order, and
 * CalculateSize predicts the same byte count; reading runs MergeFrom(CodedInputStream) into
 * InternalMergeFrom, a tag-dispatch loop that keeps unrecognised fields in _unknownFields so they
 * survive a round trip. The copy constructor, Equals, GetHashCode, CalculateSize and both merge
 * paths each walk the same fields and must be kept in step when a field is added.
 */
#pragma warning disable 1591, 0612, 3021, 8981
#region Designer generated code

using pb = global::Google.Protobuf;
using pbc = global::Google.Protobuf.Collections;
using pbr = global::Google.Protobuf.Reflection;
using scg = global::System.Collections.Generic;
namespace EvdaTia {

  /// <summary>
  /// Implements IBufferMessage so the library's parser and writer call InternalMergeFrom and
  /// InternalWriteTo directly instead of going through the stream overloads.
  /// </summary>
  public sealed class OptionProductParameters : pb::IMessage<OptionProductParameters>, pb::IBufferMessage {
    /// <summary>
    /// One shared parser whose factory makes a fresh empty instance, so each parse starts from
    /// default values.
    /// </summary>
    private static readonly pb::MessageParser<OptionProductParameters> _parser = new pb::MessageParser<OptionProductParameters>(() => new OptionProductParameters());
    /// <summary>
    /// Holds fields whose tags InternalMergeFrom does not recognise; it stays null until the first
    /// such field arrives, and these bytes are written back after all known fields.
    /// </summary>
    private pb::UnknownFieldSet _unknownFields;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pb::MessageParser<OptionProductParameters> Parser { get { return _parser; } }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public static pbr::MessageDescriptor Descriptor {
      // Picks the third entry of the reflection descriptor's message list by position, so the
      // index must track the order of message definitions there.
      get { return global::EvdaTia.UpdateDataDefinitionsReflection.Descriptor.MessageTypes[2]; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    pbr::MessageDescriptor pb::IMessage.Descriptor {
      // The explicit interface member forwards to the static descriptor so both access paths
      // return the same object.
      get { return Descriptor; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public OptionProductParameters() {
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public OptionProductParameters(OptionProductParameters other) : this() {
      modelType_ = other.modelType_;
      smileType_ = other.smileType_;
      pivotType_ = other.pivotType_;
      expiryDayType_ = other.expiryDayType_;
      volDifferentialMethod_ = other.volDifferentialMethod_;
      contractInterpolationMethod_ = other.contractInterpolationMethod_;
      deltaMethod_ = other.deltaMethod_;
      deltaIncrement_ = other.deltaIncrement_;
      useManagedInterestRates_ = other.useManagedInterestRates_;
      useParameterDifferentials_ = other.useParameterDifferentials_;
      primaryContract_ = other.primaryContract_;
      hedgeWithPrimaryContract_ = other.hedgeWithPrimaryContract_;
      alertOnParameterChanges_ = other.alertOnParameterChanges_;
      // A null breakpoint message stays null in the copy rather than becoming an empty instance,
      // which keeps the copy's presence state and its serialized form the same.
      breakpointStyleLocations_ = other.breakpointStyleLocations_ != null ? other.breakpointStyleLocations_.Clone() : null;
      contractParameters_ = other.contractParameters_.Clone();
      vegaMethod_ = other.vegaMethod_;
      // Oneof members are copied only when set, through their setters, so the copy ends up with
      // the same case markers as the original.
      if (other.MaybeProductCase == MaybeProductOneofCase.Product) {
        Product = other.Product.Clone();
      }
      if (other.MaybeBaseProductCase == MaybeBaseProductOneofCase.BaseProduct) {
        BaseProduct = other.BaseProduct.Clone();
      }
      if (other.MaybeArchiveIdCase == MaybeArchiveIdOneofCase.ArchiveId) {
        ArchiveId = other.ArchiveId;
      }
      if (other.MaybeProductIdCase == MaybeProductIdOneofCase.ProductId) {
        ProductId = other.ProductId;
      }
      if (other.MaybeBaseProductIdCase == MaybeBaseProductIdOneofCase.BaseProductId) {
        BaseProductId = other.BaseProductId;
      }
      if (other.MaybeExtensionDataCase == MaybeExtensionDataOneofCase.ExtensionData) {
        ExtensionData = other.ExtensionData.Clone();
      }
      // Unknown fields are cloned as well, so bytes that this type cannot interpret survive a
      // copy.
      _unknownFields = pb::UnknownFieldSet.Clone(other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public OptionProductParameters Clone() {
      // Delegates to the copy constructor, so Clone gives the same deep copy.
      return new OptionProductParameters(this);
    }

    /// <summary>
    /// Each field number feeds the wire tag as field number × 8 + wire type; field 1 as a
    /// length-delimited message (type 2) gives tag 10.
    /// </summary>
    public const int ProductFieldNumber = 1;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.UpdateProductDefinition Product {
      // Returns null whenever the case is not Product, even if the backing slot still holds an
      // object.
      get { return maybeProductCase_ == MaybeProductOneofCase.Product ? (global::EvdaTia.UpdateProductDefinition) maybeProduct_ : null; }
      set {
        maybeProduct_ = value;
        // Assigning null clears the case, so null and unset are one and the same state.
        maybeProductCase_ = value == null ? MaybeProductOneofCase.None : MaybeProductOneofCase.Product;
      }
    }

    public const int BaseProductFieldNumber = 2;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.UpdateProductDefinition BaseProduct {
      // Same null-means-unset rule as Product, tracked by its own case field.
      get { return maybeBaseProductCase_ == MaybeBaseProductOneofCase.BaseProduct ? (global::EvdaTia.UpdateProductDefinition) maybeBaseProduct_ : null; }
      set {
        maybeBaseProduct_ = value;
        maybeBaseProductCase_ = value == null ? MaybeBaseProductOneofCase.None : MaybeBaseProductOneofCase.BaseProduct;
      }
    }

    public const int ModelTypeFieldNumber = 3;
    /// <summary>
    /// Stored as a plain int with 0 as default; a 0 is omitted on the wire, so a value set to 0 and
    /// one never set cannot be told apart after a round trip.
    /// </summary>
    private int modelType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int ModelType {
      get { return modelType_; }
      set {
        modelType_ = value;
      }
    }

    public const int SmileTypeFieldNumber = 4;
    private int smileType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int SmileType {
      get { return smileType_; }
      set {
        smileType_ = value;
      }
    }

    public const int PivotTypeFieldNumber = 5;
    private int pivotType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int PivotType {
      get { return pivotType_; }
      set {
        pivotType_ = value;
      }
    }

    public const int ExpiryDayTypeFieldNumber = 6;
    private int expiryDayType_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int ExpiryDayType {
      get { return expiryDayType_; }
      set {
        expiryDayType_ = value;
      }
    }

    public const int VolDifferentialMethodFieldNumber = 7;
    private int volDifferentialMethod_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int VolDifferentialMethod {
      get { return volDifferentialMethod_; }
      set {
        volDifferentialMethod_ = value;
      }
    }

    public const int ContractInterpolationMethodFieldNumber = 8;
    private int contractInterpolationMethod_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int ContractInterpolationMethod {
      get { return contractInterpolationMethod_; }
      set {
        contractInterpolationMethod_ = value;
      }
    }

    public const int DeltaMethodFieldNumber = 9;
    private int deltaMethod_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int DeltaMethod {
      get { return deltaMethod_; }
      set {
        deltaMethod_ = value;
      }
    }

    public const int DeltaIncrementFieldNumber = 10;
    /// <summary>
    /// Written as an 8-byte fixed64 under tag 81 (10 × 8 + 1); a value of -0.0 compares equal to 0D
    /// and is skipped, so it reads back as 0.0.
    /// </summary>
    private double deltaIncrement_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public double DeltaIncrement {
      get { return deltaIncrement_; }
      set {
        deltaIncrement_ = value;
      }
    }

    public const int UseManagedInterestRatesFieldNumber = 11;
    private bool useManagedInterestRates_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool UseManagedInterestRates {
      get { return useManagedInterestRates_; }
      set {
        useManagedInterestRates_ = value;
      }
    }

    public const int UseParameterDifferentialsFieldNumber = 12;
    private bool useParameterDifferentials_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool UseParameterDifferentials {
      get { return useParameterDifferentials_; }
      set {
        useParameterDifferentials_ = value;
      }
    }

    public const int PrimaryContractFieldNumber = 13;
    /// <summary>
    /// Starts as the empty string rather than null, so the Length checks in GetHashCode,
    /// InternalWriteTo, CalculateSize and MergeFrom cannot hit a null.
    /// </summary>
    private string primaryContract_ = "";
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string PrimaryContract {
      get { return primaryContract_; }
      set {
        // CheckNotNull throws ArgumentNullException for null; assign an empty string to clear the
        // field instead.
        primaryContract_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
      }
    }

    public const int HedgeWithPrimaryContractFieldNumber = 14;
    private bool hedgeWithPrimaryContract_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool HedgeWithPrimaryContract {
      get { return hedgeWithPrimaryContract_; }
      set {
        hedgeWithPrimaryContract_ = value;
      }
    }

    public const int AlertOnParameterChangesFieldNumber = 15;
    private bool alertOnParameterChanges_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool AlertOnParameterChanges {
      get { return alertOnParameterChanges_; }
      set {
        alertOnParameterChanges_ = value;
      }
    }

    public const int BreakpointStyleLocationsFieldNumber = 16;
    /// <summary>
    /// A singular message outside any oneof: presence is just the null check, and it is written
    /// whenever it is non-null, even when it is empty.
    /// </summary>
    private global::EvdaTia.BreakpointStyleLocations breakpointStyleLocations_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.BreakpointStyleLocations BreakpointStyleLocations {
      get { return breakpointStyleLocations_; }
      set {
        breakpointStyleLocations_ = value;
      }
    }

    public const int ContractParametersFieldNumber = 17;
    /// <summary>
    /// Codec for field 17 with tag 17 × 8 + 2 = 138; it writes that tag and a length before every
    /// element.
    /// </summary>
    private static readonly pb::FieldCodec<global::EvdaTia.OptionContractParameters> _repeated_contractParameters_codec
        = pb::FieldCodec.ForMessage(138, global::EvdaTia.OptionContractParameters.Parser);
    /// <summary>
    /// The field is readonly and only has a getter, so it is never null and callers change the list
    /// in place.
    /// </summary>
    private readonly pbc::RepeatedField<global::EvdaTia.OptionContractParameters> contractParameters_ = new pbc::RepeatedField<global::EvdaTia.OptionContractParameters>();
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public pbc::RepeatedField<global::EvdaTia.OptionContractParameters> ContractParameters {
      get { return contractParameters_; }
    }

    public const int VegaMethodFieldNumber = 18;
    private int vegaMethod_;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int VegaMethod {
      get { return vegaMethod_; }
      set {
        vegaMethod_ = value;
      }
    }

    public const int ArchiveIdFieldNumber = 19;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ArchiveId {
      // Returns an empty string when unset. Setting an empty string still marks the case, so an
      // explicit empty ArchiveId is written (tag bytes 154,1 then length 0) while an unset one is
      // not.
      get { return maybeArchiveIdCase_ == MaybeArchiveIdOneofCase.ArchiveId ? (string) maybeArchiveId_ : ""; }
      set {
        // The setter cannot unset the field; ClearMaybeArchiveId is the way to return to the unset
        // state.
        maybeArchiveId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        maybeArchiveIdCase_ = MaybeArchiveIdOneofCase.ArchiveId;
      }
    }

    public const int ProductIdFieldNumber = 20;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string ProductId {
      // Same presence rules as ArchiveId: an empty string when unset, and any assigned value, even
      // an empty one, marks the case.
      get { return maybeProductIdCase_ == MaybeProductIdOneofCase.ProductId ? (string) maybeProductId_ : ""; }
      set {
        maybeProductId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        maybeProductIdCase_ = MaybeProductIdOneofCase.ProductId;
      }
    }

    public const int BaseProductIdFieldNumber = 21;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public string BaseProductId {
      // Same presence rules as ArchiveId, tracked by maybeBaseProductIdCase_.
      get { return maybeBaseProductIdCase_ == MaybeBaseProductIdOneofCase.BaseProductId ? (string) maybeBaseProductId_ : ""; }
      set {
        maybeBaseProductId_ = pb::ProtoPreconditions.CheckNotNull(value, "value");
        maybeBaseProductIdCase_ = MaybeBaseProductIdOneofCase.BaseProductId;
      }
    }

    public const int ExtensionDataFieldNumber = 22;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public global::EvdaTia.OptionProductParameterExtensionData ExtensionData {
      // Same null-means-unset rule as Product, for the extension message under field 22.
      get { return maybeExtensionDataCase_ == MaybeExtensionDataOneofCase.ExtensionData ? (global::EvdaTia.OptionProductParameterExtensionData) maybeExtensionData_ : null; }
      set {
        maybeExtensionData_ = value;
        maybeExtensionDataCase_ = value == null ? MaybeExtensionDataOneofCase.None : MaybeExtensionDataOneofCase.ExtensionData;
      }
    }

    /// <summary>
    /// Untyped backing slot that is read only when maybeProductCase_ says Product; the getter casts
    /// it back.
    /// </summary>
    private object maybeProduct_;
    /// <summary>
    /// Enum values equal the field numbers, and GetHashCode XORs them in, so a set Product
    /// contributes 1.
    /// </summary>
    public enum MaybeProductOneofCase {
      None = 0,
      Product = 1,
    }
    private MaybeProductOneofCase maybeProductCase_ = MaybeProductOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeProductOneofCase MaybeProductCase {
      get { return maybeProductCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeProduct() {
      // Resets the case and drops the reference, so the getter then returns null and nothing is
      // written for field 1.
      maybeProductCase_ = MaybeProductOneofCase.None;
      maybeProduct_ = null;
    }

    private object maybeBaseProduct_;
    public enum MaybeBaseProductOneofCase {
      None = 0,
      BaseProduct = 2,
    }
    private MaybeBaseProductOneofCase maybeBaseProductCase_ = MaybeBaseProductOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeBaseProductOneofCase MaybeBaseProductCase {
      get { return maybeBaseProductCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeBaseProduct() {
      // Returns BaseProduct to the unset state in the same way as ClearMaybeProduct.
      maybeBaseProductCase_ = MaybeBaseProductOneofCase.None;
      maybeBaseProduct_ = null;
    }

    private object maybeArchiveId_;
    public enum MaybeArchiveIdOneofCase {
      None = 0,
      /// <summary>
      /// The value 19 matches ArchiveId's field number and is the value GetHashCode XORs in when
      /// the field is set.
      /// </summary>
      ArchiveId = 19,
    }
    private MaybeArchiveIdOneofCase maybeArchiveIdCase_ = MaybeArchiveIdOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeArchiveIdOneofCase MaybeArchiveIdCase {
      get { return maybeArchiveIdCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeArchiveId() {
      // After clearing, ArchiveId reads as an empty string and is no longer written.
      maybeArchiveIdCase_ = MaybeArchiveIdOneofCase.None;
      maybeArchiveId_ = null;
    }

    private object maybeProductId_;
    public enum MaybeProductIdOneofCase {
      None = 0,
      ProductId = 20,
    }
    private MaybeProductIdOneofCase maybeProductIdCase_ = MaybeProductIdOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeProductIdOneofCase MaybeProductIdCase {
      get { return maybeProductIdCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeProductId() {
      // After clearing, ProductId reads as an empty string and is no longer written.
      maybeProductIdCase_ = MaybeProductIdOneofCase.None;
      maybeProductId_ = null;
    }

    private object maybeBaseProductId_;
    public enum MaybeBaseProductIdOneofCase {
      None = 0,
      BaseProductId = 21,
    }
    private MaybeBaseProductIdOneofCase maybeBaseProductIdCase_ = MaybeBaseProductIdOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeBaseProductIdOneofCase MaybeBaseProductIdCase {
      get { return maybeBaseProductIdCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeBaseProductId() {
      // After clearing, BaseProductId reads as an empty string and is no longer written.
      maybeBaseProductIdCase_ = MaybeBaseProductIdOneofCase.None;
      maybeBaseProductId_ = null;
    }

    private object maybeExtensionData_;
    public enum MaybeExtensionDataOneofCase {
      None = 0,
      ExtensionData = 22,
    }
    private MaybeExtensionDataOneofCase maybeExtensionDataCase_ = MaybeExtensionDataOneofCase.None;
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public MaybeExtensionDataOneofCase MaybeExtensionDataCase {
      get { return maybeExtensionDataCase_; }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void ClearMaybeExtensionData() {
      // After clearing, ExtensionData reads as null and field 22 is no longer written.
      maybeExtensionDataCase_ = MaybeExtensionDataOneofCase.None;
      maybeExtensionData_ = null;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override bool Equals(object other) {
      // The as-cast turns any argument of another type into null, which the typed overload answers
      // with false.
      return Equals(other as OptionProductParameters);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public bool Equals(OptionProductParameters other) {
      if (ReferenceEquals(other, null)) {
        return false;
      }
      if (ReferenceEquals(other, this)) {
        return true;
      }
      // Compares through the getters, so an unset oneof message reads as null and an unset oneof
      // string as an empty string.
      if (!object.Equals(Product, other.Product)) return false;
      if (!object.Equals(BaseProduct, other.BaseProduct)) return false;
      if (ModelType != other.ModelType) return false;
      if (SmileType != other.SmileType) return false;
      if (PivotType != other.PivotType) return false;
      if (ExpiryDayType != other.ExpiryDayType) return false;
      if (VolDifferentialMethod != other.VolDifferentialMethod) return false;
      if (ContractInterpolationMethod != other.ContractInterpolationMethod) return false;
      if (DeltaMethod != other.DeltaMethod) return false;
      // Compares the raw 64-bit patterns: a NaN equals a NaN with the same bits, but 0.0 and -0.0
      // are unequal.
      if (!pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.Equals(DeltaIncrement, other.DeltaIncrement)) return false;
      if (UseManagedInterestRates != other.UseManagedInterestRates) return false;
      if (UseParameterDifferentials != other.UseParameterDifferentials) return false;
      if (PrimaryContract != other.PrimaryContract) return false;
      if (HedgeWithPrimaryContract != other.HedgeWithPrimaryContract) return false;
      if (AlertOnParameterChanges != other.AlertOnParameterChanges) return false;
      if (!object.Equals(BreakpointStyleLocations, other.BreakpointStyleLocations)) return false;
      // RepeatedField equality needs the same count and equal elements in the same order.
      if(!contractParameters_.Equals(other.contractParameters_)) return false;
      if (VegaMethod != other.VegaMethod) return false;
      // An unset ArchiveId and an explicitly empty one both read as an empty string, so only the
      // case comparison below tells them apart.
      if (ArchiveId != other.ArchiveId) return false;
      if (ProductId != other.ProductId) return false;
      if (BaseProductId != other.BaseProductId) return false;
      if (!object.Equals(ExtensionData, other.ExtensionData)) return false;
      // Case markers are compared separately because the value checks above cannot separate unset
      // from set to a default.
      if (MaybeProductCase != other.MaybeProductCase) return false;
      if (MaybeBaseProductCase != other.MaybeBaseProductCase) return false;
      if (MaybeArchiveIdCase != other.MaybeArchiveIdCase) return false;
      if (MaybeProductIdCase != other.MaybeProductIdCase) return false;
      if (MaybeBaseProductIdCase != other.MaybeBaseProductIdCase) return false;
      if (MaybeExtensionDataCase != other.MaybeExtensionDataCase) return false;
      // The static Equals treats two null unknown-field sets as equal.
      return Equals(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override int GetHashCode() {
      // Starts at 1 and XORs in each field only when it differs from its default, which matches
      // the fields that InternalWriteTo writes.
      int hash = 1;
      if (maybeProductCase_ == MaybeProductOneofCase.Product) hash ^= Product.GetHashCode();
      if (maybeBaseProductCase_ == MaybeBaseProductOneofCase.BaseProduct) hash ^= BaseProduct.GetHashCode();
      if (ModelType != 0) hash ^= ModelType.GetHashCode();
      if (SmileType != 0) hash ^= SmileType.GetHashCode();
      if (PivotType != 0) hash ^= PivotType.GetHashCode();
      if (ExpiryDayType != 0) hash ^= ExpiryDayType.GetHashCode();
      if (VolDifferentialMethod != 0) hash ^= VolDifferentialMethod.GetHashCode();
      if (ContractInterpolationMethod != 0) hash ^= ContractInterpolationMethod.GetHashCode();
      if (DeltaMethod != 0) hash ^= DeltaMethod.GetHashCode();
      // Uses the same bit-pattern hash as the equality check on DeltaIncrement, so hashing agrees
      // with that comparison.
      if (DeltaIncrement != 0D) hash ^= pbc::ProtobufEqualityComparers.BitwiseDoubleEqualityComparer.GetHashCode(DeltaIncrement);
      if (UseManagedInterestRates != false) hash ^= UseManagedInterestRates.GetHashCode();
      if (UseParameterDifferentials != false) hash ^= UseParameterDifferentials.GetHashCode();
      if (PrimaryContract.Length != 0) hash ^= PrimaryContract.GetHashCode();
      if (HedgeWithPrimaryContract != false) hash ^= HedgeWithPrimaryContract.GetHashCode();
      if (AlertOnParameterChanges != false) hash ^= AlertOnParameterChanges.GetHashCode();
      if (breakpointStyleLocations_ != null) hash ^= BreakpointStyleLocations.GetHashCode();
      // The list's hash is always mixed in, even when the list is empty.
      hash ^= contractParameters_.GetHashCode();
      if (VegaMethod != 0) hash ^= VegaMethod.GetHashCode();
      if (maybeArchiveIdCase_ == MaybeArchiveIdOneofCase.ArchiveId) hash ^= ArchiveId.GetHashCode();
      if (maybeProductIdCase_ == MaybeProductIdOneofCase.ProductId) hash ^= ProductId.GetHashCode();
      if (maybeBaseProductIdCase_ == MaybeBaseProductIdOneofCase.BaseProductId) hash ^= BaseProductId.GetHashCode();
      if (maybeExtensionDataCase_ == MaybeExtensionDataOneofCase.ExtensionData) hash ^= ExtensionData.GetHashCode();
      // Case markers are mixed in too; for example, a set empty ArchiveId adds the empty string's
      // hash and 19, while an unset one adds nothing.
      hash ^= (int) maybeProductCase_;
      hash ^= (int) maybeBaseProductCase_;
      hash ^= (int) maybeArchiveIdCase_;
      hash ^= (int) maybeProductIdCase_;
      hash ^= (int) maybeBaseProductIdCase_;
      hash ^= (int) maybeExtensionDataCase_;
      if (_unknownFields != null) {
        hash ^= _unknownFields.GetHashCode();
      }
      return hash;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public override string ToString() {
      // Produces the JSON diagnostic form of the message, meant for debugging and logs rather than
      // as a wire format.
      return pb::JsonFormatter.ToDiagnosticString(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void WriteTo(pb::CodedOutputStream output) {
      // WriteRawMessage routes to InternalWriteTo below.
      output.WriteRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalWriteTo(ref pb::WriteContext output) {
      // Fields go out in ascending field-number order. Each raw tag is field × 8 + wire type; for
      // example, ModelType is 3 × 8 + 0 = 24, and message field 1 is 1 × 8 + 2 = 10.
      if (maybeProductCase_ == MaybeProductOneofCase.Product) {
        output.WriteRawTag(10);
        output.WriteMessage(Product);
      }
      if (maybeBaseProductCase_ == MaybeBaseProductOneofCase.BaseProduct) {
        output.WriteRawTag(18);
        output.WriteMessage(BaseProduct);
      }
      if (ModelType != 0) {
        output.WriteRawTag(24);
        output.WriteInt32(ModelType);
      }
      if (SmileType != 0) {
        output.WriteRawTag(32);
        output.WriteInt32(SmileType);
      }
      if (PivotType != 0) {
        output.WriteRawTag(40);
        output.WriteInt32(PivotType);
      }
      if (ExpiryDayType != 0) {
        output.WriteRawTag(48);
        output.WriteInt32(ExpiryDayType);
      }
      if (VolDifferentialMethod != 0) {
        output.WriteRawTag(56);
        output.WriteInt32(VolDifferentialMethod);
      }
      if (ContractInterpolationMethod != 0) {
        output.WriteRawTag(64);
        output.WriteInt32(ContractInterpolationMethod);
      }
      if (DeltaMethod != 0) {
        output.WriteRawTag(72);
        output.WriteInt32(DeltaMethod);
      }
      if (DeltaIncrement != 0D) {
        // Tag 81 is field 10 with wire type 1, the fixed 64-bit type used for doubles.
        output.WriteRawTag(81);
        output.WriteDouble(DeltaIncrement);
      }
      if (UseManagedInterestRates != false) {
        output.WriteRawTag(88);
        output.WriteBool(UseManagedInterestRates);
      }
      if (UseParameterDifferentials != false) {
        output.WriteRawTag(96);
        output.WriteBool(UseParameterDifferentials);
      }
      // An empty PrimaryContract is skipped, so it reads back as an empty string.
      if (PrimaryContract.Length != 0) {
        output.WriteRawTag(106);
        output.WriteString(PrimaryContract);
      }
      if (HedgeWithPrimaryContract != false) {
        output.WriteRawTag(112);
        output.WriteBool(HedgeWithPrimaryContract);
      }
      if (AlertOnParameterChanges != false) {
        output.WriteRawTag(120);
        output.WriteBool(AlertOnParameterChanges);
      }
      if (breakpointStyleLocations_ != null) {
        // Field 16 gives tag 16 × 8 + 2 = 130, which needs two varint bytes: 130 (low seven bits 2
        // plus the continuation bit), then 1.
        output.WriteRawTag(130, 1);
        output.WriteMessage(BreakpointStyleLocations);
      }
      // Writes each element with tag bytes 138,1 and its length; an empty list writes nothing.
      contractParameters_.WriteTo(ref output, _repeated_contractParameters_codec);
      if (VegaMethod != 0) {
        // VegaMethod is 18 × 8 + 0 = 144, encoded as the two varint bytes 144,1.
        output.WriteRawTag(144, 1);
        output.WriteInt32(VegaMethod);
      }
      // Written whenever the case is set, even for an empty string, which keeps its presence
      // through a round trip.
      if (maybeArchiveIdCase_ == MaybeArchiveIdOneofCase.ArchiveId) {
        output.WriteRawTag(154, 1);
        output.WriteString(ArchiveId);
      }
      if (maybeProductIdCase_ == MaybeProductIdOneofCase.ProductId) {
        output.WriteRawTag(162, 1);
        output.WriteString(ProductId);
      }
      if (maybeBaseProductIdCase_ == MaybeBaseProductIdOneofCase.BaseProductId) {
        output.WriteRawTag(170, 1);
        output.WriteString(BaseProductId);
      }
      if (maybeExtensionDataCase_ == MaybeExtensionDataOneofCase.ExtensionData) {
        output.WriteRawTag(178, 1);
        output.WriteMessage(ExtensionData);
      }
      // Unknown fields go last, after every known field.
      if (_unknownFields != null) {
        _unknownFields.WriteTo(ref output);
      }
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public int CalculateSize() {
      // Mirrors InternalWriteTo. A parent that nests this message uses this value as its length
      // prefix, so both methods must count the same fields under the same conditions.
      int size = 0;
      if (maybeProductCase_ == MaybeProductOneofCase.Product) {
        // One tag byte plus ComputeMessageSize, which covers both the length prefix and the body.
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(Product);
      }
      if (maybeBaseProductCase_ == MaybeBaseProductOneofCase.BaseProduct) {
        size += 1 + pb::CodedOutputStream.ComputeMessageSize(BaseProduct);
      }
      if (ModelType != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ModelType);
      }
      if (SmileType != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(SmileType);
      }
      if (PivotType != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(PivotType);
      }
      if (ExpiryDayType != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ExpiryDayType);
      }
      if (VolDifferentialMethod != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(VolDifferentialMethod);
      }
      if (ContractInterpolationMethod != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(ContractInterpolationMethod);
      }
      if (DeltaMethod != 0) {
        size += 1 + pb::CodedOutputStream.ComputeInt32Size(DeltaMethod);
      }
      if (DeltaIncrement != 0D) {
        // One tag byte plus the fixed 8 bytes of a double.
        size += 1 + 8;
      }
      if (UseManagedInterestRates != false) {
        // One tag byte plus one varint byte for the bool.
        size += 1 + 1;
      }
      if (UseParameterDifferentials != false) {
        size += 1 + 1;
      }
      if (PrimaryContract.Length != 0) {
        size += 1 + pb::CodedOutputStream.ComputeStringSize(PrimaryContract);
      }
      if (HedgeWithPrimaryContract != false) {
        size += 1 + 1;
      }
      if (AlertOnParameterChanges != false) {
        size += 1 + 1;
      }
      if (breakpointStyleLocations_ != null) {
        // Fields 16 and above need two tag bytes, as the raw tags in InternalWriteTo show.
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(BreakpointStyleLocations);
      }
      // The repeated field counts its own tag and length prefix for each element.
      size += contractParameters_.CalculateSize(_repeated_contractParameters_codec);
      if (VegaMethod != 0) {
        size += 2 + pb::CodedOutputStream.ComputeInt32Size(VegaMethod);
      }
      if (maybeArchiveIdCase_ == MaybeArchiveIdOneofCase.ArchiveId) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(ArchiveId);
      }
      if (maybeProductIdCase_ == MaybeProductIdOneofCase.ProductId) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(ProductId);
      }
      if (maybeBaseProductIdCase_ == MaybeBaseProductIdOneofCase.BaseProductId) {
        size += 2 + pb::CodedOutputStream.ComputeStringSize(BaseProductId);
      }
      if (maybeExtensionDataCase_ == MaybeExtensionDataOneofCase.ExtensionData) {
        size += 2 + pb::CodedOutputStream.ComputeMessageSize(ExtensionData);
      }
      if (_unknownFields != null) {
        size += _unknownFields.CalculateSize();
      }
      return size;
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(OptionProductParameters other) {
      // Merging null is a no-op.
      if (other == null) {
        return;
      }
      // Scalars are overwritten only when other holds a non-default value, so a merge cannot reset
      // a field to 0, false or an empty string.
      if (other.ModelType != 0) {
        ModelType = other.ModelType;
      }
      if (other.SmileType != 0) {
        SmileType = other.SmileType;
      }
      if (other.PivotType != 0) {
        PivotType = other.PivotType;
      }
      if (other.ExpiryDayType != 0) {
        ExpiryDayType = other.ExpiryDayType;
      }
      if (other.VolDifferentialMethod != 0) {
        VolDifferentialMethod = other.VolDifferentialMethod;
      }
      if (other.ContractInterpolationMethod != 0) {
        ContractInterpolationMethod = other.ContractInterpolationMethod;
      }
      if (other.DeltaMethod != 0) {
        DeltaMethod = other.DeltaMethod;
      }
      if (other.DeltaIncrement != 0D) {
        DeltaIncrement = other.DeltaIncrement;
      }
      if (other.UseManagedInterestRates != false) {
        UseManagedInterestRates = other.UseManagedInterestRates;
      }
      if (other.UseParameterDifferentials != false) {
        UseParameterDifferentials = other.UseParameterDifferentials;
      }
      if (other.PrimaryContract.Length != 0) {
        PrimaryContract = other.PrimaryContract;
      }
      if (other.HedgeWithPrimaryContract != false) {
        HedgeWithPrimaryContract = other.HedgeWithPrimaryContract;
      }
      if (other.AlertOnParameterChanges != false) {
        AlertOnParameterChanges = other.AlertOnParameterChanges;
      }
      // Merged field by field into the existing instance, with an empty instance created first if
      // none exists yet.
      if (other.breakpointStyleLocations_ != null) {
        if (breakpointStyleLocations_ == null) {
          BreakpointStyleLocations = new global::EvdaTia.BreakpointStyleLocations();
        }
        BreakpointStyleLocations.MergeFrom(other.BreakpointStyleLocations);
      }
      // Appends other's elements instead of replacing them; the same element objects then appear
      // in both lists.
      contractParameters_.Add(other.contractParameters_);
      if (other.VegaMethod != 0) {
        VegaMethod = other.VegaMethod;
      }
      if (other.MaybeProductCase == MaybeProductOneofCase.Product) {
        // Product reads as null whenever the case is not Product, so creating the instance here
        // also switches the case on before the merge.
        if (Product == null) {
          Product = new global::EvdaTia.UpdateProductDefinition();
        }
        Product.MergeFrom(other.Product);
      }
      if (other.MaybeBaseProductCase == MaybeBaseProductOneofCase.BaseProduct) {
        if (BaseProduct == null) {
          BaseProduct = new global::EvdaTia.UpdateProductDefinition();
        }
        BaseProduct.MergeFrom(other.BaseProduct);
      }
      // Oneof strings are overwritten whenever they are set in other, even when empty, unlike
      // PrimaryContract.
      if (other.MaybeArchiveIdCase == MaybeArchiveIdOneofCase.ArchiveId) {
        ArchiveId = other.ArchiveId;
      }
      if (other.MaybeProductIdCase == MaybeProductIdOneofCase.ProductId) {
        ProductId = other.ProductId;
      }
      if (other.MaybeBaseProductIdCase == MaybeBaseProductIdOneofCase.BaseProductId) {
        BaseProductId = other.BaseProductId;
      }
      if (other.MaybeExtensionDataCase == MaybeExtensionDataOneofCase.ExtensionData) {
        if (ExtensionData == null) {
          ExtensionData = new global::EvdaTia.OptionProductParameterExtensionData();
        }
        ExtensionData.MergeFrom(other.ExtensionData);
      }
      // Combines both unknown-field sets, so unrecognised data from either side is kept.
      _unknownFields = pb::UnknownFieldSet.MergeFrom(_unknownFields, other._unknownFields);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    public void MergeFrom(pb::CodedInputStream input) {
      // ReadRawMessage routes to InternalMergeFrom below and merges into this instance instead of
      // clearing it first.
      input.ReadRawMessage(this);
    }

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
    [global::System.CodeDom.Compiler.GeneratedCode("protoc", null)]
    void pb::IBufferMessage.InternalMergeFrom(ref pb::ParseContext input) {
      uint tag;
      // ReadTag returns 0 at the end of the message, which ends the loop. Fields can arrive in any
      // order and can repeat; for scalars, the last value read wins.
      while ((tag = input.ReadTag()) != 0) {
        switch(tag) {
          default:
            // Unrecognised tags are stored rather than dropped and are written back by
            // InternalWriteTo.
            _unknownFields = pb::UnknownFieldSet.MergeFieldFrom(_unknownFields, ref input);
            break;
          case 10: {
            // Builds a new instance, seeds it with any Product already read, then reads into it. A
            // repeated field 1 therefore merges with the earlier occurrence, and the earlier
            // object itself is left unchanged.
            global::EvdaTia.UpdateProductDefinition subBuilder = new global::EvdaTia.UpdateProductDefinition();
            if (maybeProductCase_ == MaybeProductOneofCase.Product) {
              subBuilder.MergeFrom(Product);
            }
            input.ReadMessage(subBuilder);
            // Assigning through the setter also sets the case to Product.
            Product = subBuilder;
            break;
          }
          case 18: {
            global::EvdaTia.UpdateProductDefinition subBuilder = new global::EvdaTia.UpdateProductDefinition();
            if (maybeBaseProductCase_ == MaybeBaseProductOneofCase.BaseProduct) {
              subBuilder.MergeFrom(BaseProduct);
            }
            input.ReadMessage(subBuilder);
            BaseProduct = subBuilder;
            break;
          }
          case 24: {
            ModelType = input.ReadInt32();
            break;
          }
          case 32: {
            SmileType = input.ReadInt32();
            break;
          }
          case 40: {
            PivotType = input.ReadInt32();
            break;
          }
          case 48: {
            ExpiryDayType = input.ReadInt32();
            break;
          }
          case 56: {
            VolDifferentialMethod = input.ReadInt32();
            break;
          }
          case 64: {
            ContractInterpolationMethod = input.ReadInt32();
            break;
          }
          case 72: {
            DeltaMethod = input.ReadInt32();
            break;
          }
          case 81: {
            // Tag 81 carries the fixed 64-bit double, read as 8 bytes.
            DeltaIncrement = input.ReadDouble();
            break;
          }
          case 88: {
            UseManagedInterestRates = input.ReadBool();
            break;
          }
          case 96: {
            UseParameterDifferentials = input.ReadBool();
            break;
          }
          case 106: {
            // Reads the string as UTF-8; if the field repeats, the later value replaces the
            // earlier one.
            PrimaryContract = input.ReadString();
            break;
          }
          case 112: {
            HedgeWithPrimaryContract = input.ReadBool();
            break;
          }
          case 120: {
            AlertOnParameterChanges = input.ReadBool();
            break;
          }
          // Tag 130 is the decoded value of the wire bytes 130,1. Unlike the oneof members, this
          // field is read straight into the existing instance, so repeats merge in place.
          case 130: {
            if (breakpointStyleLocations_ == null) {
              BreakpointStyleLocations = new global::EvdaTia.BreakpointStyleLocations();
            }
            input.ReadMessage(BreakpointStyleLocations);
            break;
          }
          case 138: {
            // AddEntriesFrom appends to the list and does not clear it first, so parsing into a
            // used instance adds to its elements.
            contractParameters_.AddEntriesFrom(ref input, _repeated_contractParameters_codec);
            break;
          }
          case 144: {
            VegaMethod = input.ReadInt32();
            break;
          }
          case 154: {
            // Sets the case even when the string read is empty, so presence survives the round
            // trip.
            ArchiveId = input.ReadString();
            break;
          }
          case 162: {
            ProductId = input.ReadString();
            break;
          }
          case 170: {
            BaseProductId = input.ReadString();
            break;
          }
          case 178: {
            // Same seed-then-read pattern as Product, so a repeated field 22 merges into one
            // ExtensionData value.
            global::EvdaTia.OptionProductParameterExtensionData subBuilder = new global::EvdaTia.OptionProductParameterExtensionData();
            if (maybeExtensionDataCase_ == MaybeExtensionDataOneofCase.ExtensionData) {
              subBuilder.MergeFrom(ExtensionData);
            }
            input.ReadMessage(subBuilder);
            ExtensionData = subBuilder;
            break;
          }
        }
      }
    }

  }
}

#endregion Designer generated code
