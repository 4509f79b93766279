/*
 * Holds the description of one quote field: an ordinal, several names, a value type, a one-byte
 * kind, and flags for currency and unit conversion and for presentation. Every shorter constructor
 * chains to the eight-argument one and passes kind 0, which is SERVER_FIELD. Missing names are
 * filled from name or from the display name. After construction, only the ordinal, name, display
 * name and kind stay fixed; the other properties have setters.
 */
using System;
using com.dallezo.jmaf.util;
using com.dallezo.util;

namespace com.dallezo.jmaf.tuple
{
    /// <summary>
    /// Describes one quote field: its names, value type and kind (server, client or position).
    /// </summary>
    public class StandardActiveField : ActiveField
    {
        /// <summary>
        /// These codes are the values stored in myFieldType. Constructors without a fieldType
        /// argument always pass 0, so they produce a server field.
        /// </summary>
        public const byte SERVER_FIELD = 0;
        public const byte CLIENT_FIELD = 1;
        public const byte POSITION_FIELD = 2;
        /// <summary>
        /// This prefix is exposed through TranslatePrefix.
        /// </summary>
        private static readonly string TRANSLATE_PREFIX = "fld.";
        private int myOrdinal;
        private string myName;
        private string myExternalName;
        private string myAbbreviatedName;
        private string myDisplayName;
        private string myDescription;
        private Type myType;
        private byte myFieldType;
        private bool myIsCurrencyConvertable;
        private bool myIsUnitConvertable;

        /// <summary>
        /// The display name, description and external name all become name. For example, a field
        /// named "Bid" gets "Bid" for all three.
        /// </summary>
        public StandardActiveField(int ordinal, string name, string abbreviatedName, Type type) :
            this(ordinal, name, abbreviatedName, name, name, name, type, 0)
        { // Do nothing
        }


        /// <summary>
        /// displayName is passed as the description too, and name is the external name. If
        /// displayName is null, both the display name and the description fall back to name.
        /// </summary>
        public StandardActiveField(int ordinal, string name, string abbreviatedName, string displayName, Type type) :
            this(ordinal, name, abbreviatedName, displayName, displayName, name, type, 0)
        { // Do nothing
        }

        /// <summary>
        /// Only the external name is defaulted here, to name.
        /// </summary>
        public StandardActiveField(int ordinal, string name, string abbreviatedName, string displayName, string description, Type type) :
            this(ordinal, name, abbreviatedName, displayName, description, name, type, 0)
        { // Do nothing
        }


        /// <summary>
        /// Fills in kind 0 and nothing else.
        /// </summary>
        public StandardActiveField(int ordinal, string name, string abbreviatedName, string displayName, string description, string externalName, Type type) :
            this(ordinal, name, abbreviatedName, displayName, description, externalName, type, 0)
        { // Do nothing
        }

        /// <summary>
        /// Starts true whichever constructor is used, because the shorter constructors all chain to
        /// the one that runs this field initializer.
        /// </summary>
        bool myIsPresentable = true;

        /// <summary>
        /// A null abbreviated or display name falls back to name, and a null description falls back
        /// to the display name.
        /// </summary>
        public StandardActiveField(int ordinal, string name, string abbreviatedName, string displayName, string description, string externalName, Type type, byte fieldType)
        {
            // externalName is stored as given, even when null; unlike the other names, it has no
            // fallback.
            this.myOrdinal = ordinal;
            this.myName = name;
            this.myExternalName = externalName;
            if (abbreviatedName != null)
            {
                this.myAbbreviatedName = abbreviatedName;
            }
            else
            {
                this.myAbbreviatedName = name;
            }
            if (displayName != null)
            {
                this.myDisplayName = displayName;
            }
            else
            {
                this.myDisplayName = name;
            }
            if (description != null)
            {
                this.myDescription = description;
            }
            else
            {
                this.myDescription = this.myDisplayName;
            }
            this.myType = type;
            this.myFieldType = fieldType;
            // Fields of type Price or double start out both currency and unit convertible; every
            // other type starts out as neither. Both can be changed later through their setters.
            this.myIsCurrencyConvertable = (this.myIsUnitConvertable = this.myType == typeof(Price) || this.myType == typeof(double));
        }

        public virtual string Name
        {
            get
            {
                return this.myName;
            }
        }

        public virtual string ExternalName
        {
            get
            {
                return this.myExternalName;
            }
            set
            {
                this.myExternalName = value;
            }
        }

        public virtual string AbbreviatedName
        {
            get
            {
                return this.myAbbreviatedName;
            }
            set
            {
                this.myAbbreviatedName = value;
            }
        }

        /// <summary>
        /// There is no setter, so the display name is fixed once the constructor applies its
        /// fallback.
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                return this.myDisplayName;
            }
        }

        /// <summary>
        /// This property reads and writes the description, not the display name.
        /// </summary>
        public virtual string Description
        {
            get
            {
                return this.myDescription;
            }
            set
            {
                this.myDescription = value;
            }
        }


        public virtual Type Type
        {
            get
            {
                return this.myType;
            }
            set
            {
                this.myType = value;
            }
        }

        /// <summary>
        /// Starts null, since no constructor assigns it.
        /// </summary>
        public virtual Type FormatType { get; set; }

        public virtual int Ordinal
        {
            get
            {
                return this.myOrdinal;
            }
        }

        /// <summary>
        /// The hash is the ordinal alone, so fields with the same ordinal share a hash.
        /// </summary>
        public override int GetHashCode()
        {
            return this.myOrdinal;
        }

        /// <summary>
        /// Shows the display name. That is name itself when no display name was given.
        /// </summary>
        public override string ToString()
        {
            return this.DisplayName;
        }

        /// <summary>
        /// Read-only, so the kind chosen at construction never changes.
        /// </summary>
        public virtual byte FieldType
        {
            get
            {
                return this.myFieldType;
            }
        }

        public virtual bool CurrencyConvertable
        {
            get
            {
                return this.myIsCurrencyConvertable;
            }
            set
            {
                this.myIsCurrencyConvertable = value;
            }
        }


        public virtual bool UnitConvertable
        {
            get
            {
                return this.myIsUnitConvertable;
            }
            set
            {
                this.myIsUnitConvertable = value;
            }
        }

        /// <summary>
        /// This class always reports false.
        /// </summary>
        public virtual bool IsCompoundActiveField
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Starts at 0, since no constructor assigns it.
        /// </summary>
        public int LRTCode { get; set; }

        public bool IsPresentable
        {
            get { return myIsPresentable; }
            set { myIsPresentable = value; }
        }

        /// <summary>
        /// Returns the shared "fld." constant. Because the property is virtual, a subclass can
        /// supply a different prefix.
        /// </summary>
        protected internal virtual string TranslatePrefix
        {
            get
            {
                return StandardActiveField.TRANSLATE_PREFIX;
            }
        }
    }

}
