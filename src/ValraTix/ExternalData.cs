/*
 * Defines one fixed external-data kind and a holder for one observation's settings.
 * ExternalDataType exposes a single predefined instance, and its private constructor stops other
 * code from creating more. ZEObservation keeps a required label/value pair, an optional attribute
 * pair and six string fields. save flattens these into a string dictionary under fixed keys, and
 * Load reads the same keys back, throwing on missing or empty required entries. The LabelValue
 * fields are stored and handed out through Clone, so a caller's object is never kept directly.
 */
using System;
using System.Collections.Generic;
using CommonUtility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace ValraTix {
   /// <summary>
   /// The constructor has no access modifier, so it is private and ZE_DATA is the only instance.
   /// DisplayName is virtual, so a subclass could replace the text, but none can be built outside
   /// this class.
   /// </summary>
   public class ExternalDataType {
      public static readonly ExternalDataType ZE_DATA = new ExternalDataType("Ze Data refresh");

      string myName;
      ExternalDataType(string name) {
         myName = name;
      }
      public virtual string DisplayName {
         get {
            return myName;
         }
      }
   }

   /// <summary>
   /// Equality covers all eight fields, so two observations loaded from the same dictionary compare
   /// equal and hash alike.
   /// </summary>
   public class ZEObservation {
      private LabelValue myObservation;
      private LabelValue myObservationAttr;
      private string myObservationDisplayName;
      private string myDataType;
      private string myNumerator;
      private string myDenominator;
      private string myCommodity;
      private string myObservationCategory;

      public ZEObservation() {
      }
      /// <summary>
      /// The source must have an observation set, because Clone is called on it unconditionally and
      /// a null throws; the attribute may be null and is copied as null.
      /// </summary>
      public ZEObservation(ZEObservation other) {
         myObservation = other.myObservation.Clone();
         myObservationAttr = other.myObservationAttr == null ? null : other.myObservationAttr.Clone();
         myObservationDisplayName = other.myObservationDisplayName;
         myDataType = other.myDataType;
         myNumerator = other.myNumerator;
         myDenominator = other.myDenominator;
         myCommodity = other.myCommodity;
         myObservationCategory = other.myObservationCategory;
      }
      /// <summary>
      /// Reading before any observation is set, or assigning null, throws, because Clone is called
      /// on the field or on the value.
      /// </summary>
      public LabelValue Observation {
         get {
            return myObservation.Clone();
         }
         set {
            myObservation = value.Clone();
         }
      }
      /// <summary>
      /// Unlike Observation, null is allowed both ways and clears the optional attribute.
      /// </summary>
      public LabelValue ObservationAttr {
         get {
            if (myObservationAttr == null) return null;
            return myObservationAttr.Clone();
         }
         set {
            if (value == null) {
               myObservationAttr = null;
            }
            else {
               myObservationAttr = value.Clone();
            }
         }
      }
      public string ObservationDisplayName {
         get {
            return myObservationDisplayName;
         }
         set {
            myObservationDisplayName = value;
         }
      }
      public string DataType {
         get {
            return myDataType;
         }
         set {
            myDataType = value;
         }
      }
      public string Numerator {
         get {
            return myNumerator;
         }
         set {
            myNumerator = value;
         }
      }
      public string Denominator {
         get {
            return myDenominator;
         }
         set {
            myDenominator = value;
         }
      }
      public string Commodity {
         get {
            return myCommodity;
         }
         set {
            myCommodity = value;
         }
      }
      public string ObservationCategory {
         get {
            return myObservationCategory;
         }
         set {
            myObservationCategory = value;
         }
      }
      /// <summary>
      /// The observation must be set, because its label and value are read without a null check.
      /// dataType is written even when null, while the other optional strings are left out. For
      /// example, an observation with no attribute, display name "D" and no numerator yields only
      /// obsLab, obsID, obsDispName and dataType.
      /// </summary>
      public Dictionary<string, string> save() {
         Dictionary<string, string> properties = new Dictionary<string, string>();
         properties["obsLab"] = myObservation.label;
         properties["obsID"] = myObservation.value;
         if (myObservationAttr != null) {
            properties["obsAttrLab"] = myObservationAttr.label;
            properties["obsAttrID"] = myObservationAttr.value;
         }
         if (myObservationDisplayName != null) {
            properties["obsDispName"] = myObservationDisplayName;
         }
         properties["dataType"] = myDataType;
         if (myNumerator != null) {
            properties["numerator"] = myNumerator;
         }
         if (myDenominator != null) {
            properties["denominator"] = myDenominator;
         }
         if (myCommodity != null) {
            properties["commodity"] = myCommodity;
         }
         if (myObservationCategory != null) {
            properties["obsCategory"] = myObservationCategory;
         }
         return properties;
      }
      /// <summary>
      /// Load reads the keys written by save. The observation, display name and data type are
      /// required, and an empty value or a missing key throws. Optional entries are checked only
      /// when their key is present, and then must be non-empty. Fields whose keys are absent keep
      /// their current values, so loading into a reused object can leave earlier optional settings
      /// in place.
      /// </summary>
      public void Load(Dictionary<string, string> properties) {
         // Either key is enough to enter the branch, but both must then hold text. For example,
         // {"obsLab":"A"} alone throws, because the ID comes back as "".
         if (properties.ContainsKey("obsLab") || properties.ContainsKey("obsID")) {
            string label = properties.SafeGetString("obsLab", "");
            string value = properties.SafeGetString("obsID", "");
            if (string.IsNullOrEmpty(label) || string.IsNullOrEmpty(value)) {
               throw new Exception("ZEObservation.setProperties() - Invalid observation.");
            }
            myObservation = new LabelValue(label, value);
         }
         else {
            throw new Exception("ZEObservation.setProperties() - Invalid observation.");
         }
         if (properties.ContainsKey("obsAttrLab") || properties.ContainsKey("obsAttrID")) {
            string label = properties.SafeGetString("obsAttrLab", "");
            string value = properties.SafeGetString("obsAttrID", "");
            if (string.IsNullOrEmpty(label) || string.IsNullOrEmpty(value)) {
               throw new Exception("ZEObservation.setProperties() - Invalid observation attribute.");
            }
            myObservationAttr = new LabelValue(label, value);
         }
         // save omits this key when the display name is null, so a display name must be set for a
         // saved observation to load again.
         if (properties.ContainsKey("obsDispName")) {
            string obsDispName = properties.SafeGetString("obsDispName", "");
            if (string.IsNullOrEmpty(obsDispName)) {
               throw new Exception("ZEObservation.setProperties() - Invalid observation display name.");
            }
            myObservationDisplayName = obsDispName;
         }
         else {
            throw new Exception("ZEObservation.setProperties() - Invalid observation display name.");
         }
         if (properties.ContainsKey("dataType")) {
            string dataType = properties.SafeGetString("dataType", "");
            if (string.IsNullOrEmpty(dataType)) {
               throw new Exception("ZEObservation.setProperties() - Invalid observation data type.");
            }
            myDataType = dataType;
         }
         else {
            throw new Exception("ZEObservation.setProperties() - Invalid observation data type.");
         }
         if (properties.ContainsKey("numerator")) {
            string numerator = properties.SafeGetString("numerator", "");
            if (string.IsNullOrEmpty(numerator)) {
               throw new Exception("ZEObservation.setProperties() - Invalid observation numerator.");
            }
            myNumerator = numerator;
         }
         if (properties.ContainsKey("denominator")) {
            string denominator = properties.SafeGetString("denominator", "");
            if (string.IsNullOrEmpty(denominator)) {
               throw new Exception("ZEObservation.setProperties() - Invalid observation denominator.");
            }
            myDenominator = denominator;
         }
         if (properties.ContainsKey("commodity")) {
            string comm = properties.SafeGetString("commodity", "");
            if (string.IsNullOrEmpty(comm)) {
               throw new Exception("ZEObservation.setProperties() - Invalid observation commodity.");
            }
            myCommodity = comm;
         }
         if (properties.ContainsKey("obsCategory")) {
            string obsCat = properties.SafeGetString("obsCategory", "");
            if (string.IsNullOrEmpty(obsCat)) {
               throw new Exception("ZEObservation.setProperties() - Invalid observation category.");
            }
            myObservationCategory = obsCat;
         }
      }

      /// <summary>
      /// Each line compares one field, treating two nulls as equal and a null against a value as
      /// different.
      /// </summary>
      public override bool Equals(object obj) {
         if (this == obj) return true;
         if (!(obj is ZEObservation)) return false;

         ZEObservation that = (ZEObservation)obj;

         if (myCommodity != null ? !myCommodity.Equals(that.myCommodity) : that.myCommodity != null) return false;
         if (myDataType != null ? !myDataType.Equals(that.myDataType) : that.myDataType != null) return false;
         if (myDenominator != null ? !myDenominator.Equals(that.myDenominator) : that.myDenominator != null)
            return false;
         if (myNumerator != null ? !myNumerator.Equals(that.myNumerator) : that.myNumerator != null) return false;
         if (myObservation != null ? !myObservation.Equals(that.myObservation) : that.myObservation != null)
            return false;
         if (myObservationAttr != null ? !myObservationAttr.Equals(that.myObservationAttr) : that.myObservationAttr != null)
            return false;
         if (myObservationCategory != null ? !myObservationCategory.Equals(that.myObservationCategory) : that.myObservationCategory != null)
            return false;
         if (myObservationDisplayName != null ? !myObservationDisplayName.Equals(that.myObservationDisplayName) : that.myObservationDisplayName != null)
            return false;

         return true;
      }

      public override int GetHashCode() {
         // Each field's hash is folded in with a multiplier of 31, in a fixed field order, and a
         // null field contributes 0. It uses the same eight fields as Equals, so equal objects
         // always produce equal hashes.
         int result = myObservation != null ? myObservation.GetHashCode() : 0;
         result = 31 * result + (myObservationAttr != null ? myObservationAttr.GetHashCode() : 0);
         result = 31 * result + (myObservationDisplayName != null ? myObservationDisplayName.GetHashCode() : 0);
         result = 31 * result + (myDataType != null ? myDataType.GetHashCode() : 0);
         result = 31 * result + (myNumerator != null ? myNumerator.GetHashCode() : 0);
         result = 31 * result + (myDenominator != null ? myDenominator.GetHashCode() : 0);
         result = 31 * result + (myCommodity != null ? myCommodity.GetHashCode() : 0);
         result = 31 * result + (myObservationCategory != null ? myObservationCategory.GetHashCode() : 0);
         return result;
      }
      public override string ToString() {
         // Throws if the observation is unset. Null strings concatenate as empty, so value "X",
         // display name "Y", no numerator and type "T" give "X->Y [] [T]".
         return myObservation.value + "->" + myObservationDisplayName + " [" + myNumerator + "] [" + myDataType + "]";
      }
   }
}
