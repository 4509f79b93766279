/*
 * Drives the evaluation-measure controls for one field: a market-convention toggle, a snapshot
 * choice and two flags, price (Dirty/Clean) and adjustment (Unadjusted/Adjusted). It turns the
 * chosen combination into a field name passed to the ChangeField callback. Setting Field or
 * calling InitControls reads the field's eval flavor and sets the toggle's enabled state and
 * value. The IsMarketConventionOn setter then cascades into SnapshotButtonEnabled and
 * PriceAndAdjustedButtonsEnabled, whose setters fill in defaults or clear values. Each flag or
 * snapshot change rebuilds a flavor code through GetNewEvaluationFlavor, but no rename is sent
 * while myAreControlsInitialized is false or no field is set.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using UI.Common.Data;

namespace UI.Common.ViewModel
{
    public class EvaluationMeasuresViewModel : BindableBase
    {
        private string myPriceFlag, myAdjustedFlag, myEvaluatedSnap;
        private bool myIsPriceFlagOpen, myIsAdjustedFlagOpen, myIsEvaluatedSnapOpen;
        private bool myEMToggleEnabled, mySnapshotButtonEnabled, myPriceAndAdjustedButtonsEnabled;

        /// <summary>
        /// Receives the new field name: the base name plus the flavor code, or the bare base name
        /// when the snapshot is disabled.
        /// </summary>
        public Action<string> ChangeField;

        public ObservableCollection<string> PriceFlags { get; } = new ObservableCollection<string>{ "Dirty", "Clean" };
        public ObservableCollection<string> AdjustedFlags { get; } = new ObservableCollection<string>{ "Unadjusted", "Adjusted" };
        public ObservableCollection<string> EvaluatedSnaps { get; } = new ObservableCollection<string>{ "1500 New York", "1600 New York", "1300 London", "1615 London", "1930 Australia" };

        /// <summary>
        /// Only a changed value rebuilds the field name, but the drop-down is closed on every set,
        /// even when the same item is picked again; the other two choices behave the same way.
        /// </summary>
        public string PriceFlag
        {
            get { return myPriceFlag; }
            set
            {
                if (myPriceFlag != value)
                {
                    SetField(ref myPriceFlag, value, "PriceFlag");
                    AddEvaluationMeasureToField();
                }
                IsPriceFlagOpen = false;
            }
        }

        public string AdjustedFlag
        {
            get { return myAdjustedFlag; }
            set
            {
                if (myAdjustedFlag != value)
                {
                    SetField(ref myAdjustedFlag, value, "AdjustedFlag");
                    AddEvaluationMeasureToField();
                }
                IsAdjustedFlagOpen = false;
            }
        }

        public string EvaluatedSnap
        {
            get { return myEvaluatedSnap; }
            set
            {
                if (myEvaluatedSnap != value)
                {
                    SetField(ref myEvaluatedSnap, value, "EvaluatedSnap");
                    AddEvaluationMeasureToField();
                }

                IsEvaluatedSnapOpen = false;
            }
        }

        public bool IsPriceFlagOpen
        {
            get { return myIsPriceFlagOpen; }
            set { SetField(ref myIsPriceFlagOpen, value, "IsPriceFlagOpen"); }
        }

        public bool IsAdjustedFlagOpen
        {
            get { return myIsAdjustedFlagOpen; }
            set { SetField(ref myIsAdjustedFlagOpen, value, "IsAdjustedFlagOpen"); }
        }

        public bool IsEvaluatedSnapOpen
        {
            get { return myIsEvaluatedSnapOpen; }
            set { SetField(ref myIsEvaluatedSnapOpen, value, "IsEvaluatedSnapOpen"); }
        }

        private bool myIsMarketConventionOn = true;
        public bool IsMarketConventionOn
        {
            get { return myIsMarketConventionOn; }
            // Snapshot must be updated before the price and adjusted buttons, because their
            // enabled state reads SnapshotButtonEnabled.
            set
            {
                SetField(ref myIsMarketConventionOn, value, "IsMarketConventionOn");
                UpdateSnapshotButtonEnabled();
                UpdatePriceAndAdjustedButtonsEnabled();
            }
        }

        public bool EMToggleEnabled
        {
            get { return myEMToggleEnabled; }
            set { SetField(ref myEMToggleEnabled, value, "EMToggleEnabled"); }
        }

        public bool SnapshotButtonEnabled
        {
            get { return mySnapshotButtonEnabled; }
            // Acts on every set, not only on a change: enabling resets the snapshot to the first
            // entry, and disabling clears it and restores the base field name.
            set
            {
                SetField(ref mySnapshotButtonEnabled, value, "SnapshotButtonEnabled");
                if (mySnapshotButtonEnabled)
                {
                    SetDefaultEvaluatedSnap();
                }
                else
                {
                    RemoveEvaluatedSnap();
                    RemoveEvaluationMeasureFromFieldName();
                }
            }
        }

        public bool PriceAndAdjustedButtonsEnabled
        {
            get { return myPriceAndAdjustedButtonsEnabled; }
            set
            {
                SetField(ref myPriceAndAdjustedButtonsEnabled, value, "PriceAndAdjustedButtonsEnabled");
                if (myPriceAndAdjustedButtonsEnabled)
                {
                    SetDefaultPriceAndAdjustedFlags();
                }
                else
                {
                    RemovePriceAndAdjustedFlags();
                }
            }
        }

        private FieldTreeItem myField;
        public FieldTreeItem Field
        {
            get { return myField; }
            // A null value is ignored and keeps the previous field. The snapshot-only mark is
            // cleared here, and InitControls recomputes it only for flavors other than empty, MC
            // and AE.
            set
            {
                if (value == null) { return; }

                myField = value;
                myDefaultFieldName = myField.FlexParentName;
                myEvalFlavor = myField.EvalFlavor;
                myHasOnlySnapshotFlavor = false;

                InitControls(myEvalFlavor);
            }
        }

        private bool myAreFieldsExpanded = false;
        private bool myAreControlsInitialized = false;
        private bool myHasOnlySnapshotFlavor = false;
        private string myDefaultFieldName = null;
        private string myEvalFlavor = null;

        /// <summary>
        /// Maps displayed choices to the codes used in flavor strings; myEvalSnaps below maps
        /// snapshot codes back to display text.
        /// </summary>
        private Dictionary<string, string> myQualifiers = new Dictionary<string, string>
        {
            { "Dirty", "D" },
            { "Clean", "C" },
            { "Adjusted", "A" },
            { "Unadjusted", "U" },
            { "1300 London", "1300 LDN" },
            { "1615 London", "1615 LDN" },
            { "1500 New York", "1500 NYC" },
            { "1600 New York", "1600 NYC" },
            { "1930 Australia", "1930 AUS" }
        };

        private Dictionary<string, string> myEvalSnaps = new Dictionary<string, string>
        {
            { "1300 LDN", "1300 London" },
            { "1615 LDN", "1615 London" },
            { "1500 NYC", "1500 New York" },
            { "1600 NYC", "1600 New York" },
            { "1930 AUS", "1930 Australia" }
        };

        /// <summary>
        /// Only stores the flavor; the controls change on the next InitControls call or
        /// SetFieldsExpandedFlag(value, false).
        /// </summary>
        public void SetEvalFlavor(string evalFlavor)
        {
            myEvalFlavor = evalFlavor;
        }

        /// <summary>
        /// While fields are expanded, the toggle is disabled and market convention is forced on,
        /// which disables the snapshot and both flags. A true resetControl also drops the current
        /// field.
        /// </summary>
        public void SetFieldsExpandedFlag(bool value, bool resetControl)
        {
            myAreFieldsExpanded = value;

            if (resetControl)
            {
                ResetControl();
            }
            else
            {
                InitControls(myEvalFlavor);
            }
        }

        /// <summary>
        /// Clearing myField before the updates means no later flag change can send a rename until a
        /// new Field is set.
        /// </summary>
        private void ResetControl()
        {
            myAreControlsInitialized = false;
            myField = null;

            UpdateEMToggleEnabled(false);
            UpdateMarketConventionButton(true);

            myAreControlsInitialized = true;
        }

        /// <summary>
        /// EMToggleEnabled is set first because the IsMarketConventionOn setter reads it. Example:
        /// flavor "AD 1500 NYC" with fields collapsed enables the toggle and turns market
        /// convention off. That enables the snapshot and the flags with defaults, and
        /// SetFlagsFromEvalFlavor then replaces them with Adjusted, Dirty and 1500 New York.
        /// </summary>
        public void InitControls(string evalFlavor)
        {
            myAreControlsInitialized = false;

            if (String.IsNullOrEmpty(evalFlavor))
            {
                UpdateEMToggleEnabled(false);
                UpdateMarketConventionButton(true);
            }
            else if (evalFlavor == "MC" || evalFlavor == "AE")
            {
                UpdateEMToggleEnabled(true);
                UpdateMarketConventionButton(true);
            }
            else
            {
                myHasOnlySnapshotFlavor = IsOnlySnapshotFlavor(evalFlavor);
                UpdateEMToggleEnabled(true);
                UpdateMarketConventionButton(false);
                SetFlagsFromEvalFlavor(evalFlavor);
            }

            // Set back to true only after the flags are taken from the flavor, so the loading
            // itself sends no rename.
            myAreControlsInitialized = true;
        }

        private void UpdateSnapshotButtonEnabled()
        {
            SnapshotButtonEnabled = !IsMarketConventionOn && EMToggleEnabled;
        }

        private void UpdatePriceAndAdjustedButtonsEnabled()
        {
            PriceAndAdjustedButtonsEnabled = !IsFieldAEOrOnlySnapshotFlavor() && SnapshotButtonEnabled;
        }

        private void UpdateEMToggleEnabled(bool hasEvalFlavor)
        {
            EMToggleEnabled = !myAreFieldsExpanded & hasEvalFlavor;
        }

        private void UpdateMarketConventionButton(bool hasNoneOrMCEvalFlavor)
        {
            IsMarketConventionOn = myAreFieldsExpanded | hasNoneOrMCEvalFlavor;
        }

        /// <summary>
        /// Example: "AD 1500 NYC" splits into "AD" and "1500 NYC", giving Adjusted, Dirty and 1500
        /// New York. A snapshot-only flavor such as "1300 LDN" clears both flags and looks up the
        /// whole string. An unknown snapshot code leaves the current snapshot as it was.
        /// </summary>
        private void SetFlagsFromEvalFlavor(string evalFlavor)
        {
            if (!myHasOnlySnapshotFlavor)
            {
                string[] split = evalFlavor.Split(new char[] { ' ' }, 2);
                string flags = split[0], snap = split[1];

                AdjustedFlag = flags.Contains("A") ? "Adjusted" : "Unadjusted";
                PriceFlag = flags.Contains("C") ? "Clean" : "Dirty";

                if (!myEvalSnaps.TryGetValue(snap, out var value)) { return; }
                EvaluatedSnap = value;
            }
            else
            {
                AdjustedFlag = null;
                PriceFlag = null;

                if (!myEvalSnaps.TryGetValue(evalFlavor, out var value)) { return; }
                EvaluatedSnap = value;
            }
        }

        /// <summary>
        /// True when the first space-separated token holds any character other than A, U, C or D,
        /// as "1300" does in "1300 LDN"; "AC 1300 LDN" gives false.
        /// </summary>
        public bool IsOnlySnapshotFlavor(string evalFlavor)
        {
            return !evalFlavor.Split(new char[] { ' ' }, 2)[0]
                .All(c => c == 'A' || c == 'U' || c == 'C' || c == 'D');
        }

        private void SetDefaultPriceAndAdjustedFlags()
        {
            PriceFlag = PriceFlags[0];
            AdjustedFlag = AdjustedFlags[0];
        }

        private void SetDefaultEvaluatedSnap()
        {
            EvaluatedSnap = EvaluatedSnaps[0];
        }

        private void RemovePriceAndAdjustedFlags()
        {
            PriceFlag = null;
            AdjustedFlag = null;
        }

        private void RemoveEvaluatedSnap()
        {
            EvaluatedSnap = null;
        }

        /// <summary>
        /// While defaults are filled in one at a time, a flag that is still null makes the code
        /// "MC", so no half-built rename is sent. Example: base name N with code "AC 1300 LDN"
        /// yields "N AC 1300 LDN Close".
        /// </summary>
        private void AddEvaluationMeasureToField()
        {
            if (myField == null || !myAreControlsInitialized) { return; }

            string newEvalFlavor = GetNewEvaluationFlavor();
            if (newEvalFlavor == "AE" || newEvalFlavor == "MC") { return; }

            var newFieldName = myDefaultFieldName + " " + newEvalFlavor + " Close";
            ChangeField.Invoke(newFieldName);
        }

        private void RemoveEvaluationMeasureFromFieldName()
        {
            if (myField == null || !myAreControlsInitialized || String.IsNullOrEmpty(myEvalFlavor)) { return; }

            var newFieldName = myDefaultFieldName;
            ChangeField.Invoke(newFieldName);
        }

        private bool IsFieldAEOrOnlySnapshotFlavor()
        {
            if (myEvalFlavor == "AE" || myHasOnlySnapshotFlavor)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// For AE or snapshot-only fields, the code is just the snapshot qualifier, or "AE" when
        /// there is none. Otherwise Adjusted, Clean and 1300 London, for example, give "AC 1300
        /// LDN", and any missing or unknown part gives "MC".
        /// </summary>
        public string GetNewEvaluationFlavor()
        {
            if (IsFieldAEOrOnlySnapshotFlavor())
            {
                if (myEvaluatedSnap == null || !myQualifiers.TryGetValue(myEvaluatedSnap, out var _value))
                {
                    return "AE";
                }

                return _value;
            }

            if (myAdjustedFlag == null || !myQualifiers.TryGetValue(myAdjustedFlag, out var adjustedValue))
            {
                return "MC";
            }

            if (myPriceFlag == null || !myQualifiers.TryGetValue(myPriceFlag, out var priceValue))
            {
                return "MC";
            }

            if (myEvaluatedSnap == null || !myQualifiers.TryGetValue(myEvaluatedSnap, out var evalSnapValue))
            {
                return "MC";
            }

            return adjustedValue + priceValue + " " + evalSnapValue;
        }
    }
}
