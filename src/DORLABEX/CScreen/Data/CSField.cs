/*
 * Defines data columns: each CSField carries a name, display name, value type, presentable flag
 * and a FieldID taken from a static counter by every constructor except the parameterless one. A
 * composite field builds one LegSpecificCSField per leg inside its own constructor, so the legs
 * take the IDs right after their parent and get 1-based name suffixes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORLABEX.CScreen.Interfaces;

namespace DORLABEX.CScreen.Data
{
    public class LegSpecificCSField : CSField
    {
        /// <summary>
        /// Leg 0 of "Symbol" becomes "Symbol.1"; the base call leaves the leg presentable and
        /// non-composite.
        /// </summary>
        public LegSpecificCSField(int legNo, string name, string displayName, Type type) : base(name + "." + (legNo+1),
                                                                                                displayName + "." +
                                                                                                (legNo+1), type)
        {
            myLegNo = legNo;
        }

        private int myLegNo;
    }
    public class CSField : ICSField
    {
        /// <summary>
        /// Draws no ID: FieldID stays 0 until it is set through the internal setters.
        /// </summary>
        public CSField()
        {
        }

        public CSField(string name, string displayName, Type type, bool isPresentable=true, bool isComposite = false, Type legType = null, int legsNo=0)
        {
            Name = name;
            DisplayName = displayName;
            Type = type;
            IsPresentable = isPresentable;
            FieldID = ourNextID++;
            IsComposite = isComposite;
            LegType = legType;
            LegsNo = legsNo;

            if (IsComposite)
            {
                var legFields = new List<CSField>();
                for (int x = 0; x < legsNo; x++)
                {
                    legFields.Add(new LegSpecificCSField(x, Name, DisplayName, legType));
                }

                LegFields = legFields.ToArray();
            }
        }

        /// <summary>
        /// Appends legNo unchanged, unlike the +1 in LegSpecificCSField, takes the parent's LegType
        /// and marks the result not presentable.
        /// </summary>
        public CSField(CSField other, int legNo)
        {
            Name = other.Name + "." + legNo;
            DisplayName = other.DisplayName + "." + legNo;
            Type = other.LegType;
            IsPresentable = false;
            FieldID = ourNextID++;
            IsComposite = false;
            LegType = null;
            LegsNo = 0;
        }

        /// <summary>
        /// Starts at 1 and only grows, so every ID depends on construction order.
        /// </summary>
        private static int ourNextID = 1;

        public override string ToString()
        {
            return Name;
        }

        #region ICSField Members

        public string Name { get; internal set; }

        public string DisplayName { get; internal set; }

        public Type Type { get; internal set; }

        public bool IsPresentable { get; internal set; }

        public int FieldID { get; internal set; }

        #endregion

        public bool IsComposite { get; private set; }
        public Type LegType { get; private set; }
        public int LegsNo { get; private set; }
        public CSField[] LegFields { get; private set; }
    }
}
