/*
 * Describes one field with a refresh value, the instrument type codes it applies to and an
 * optional default value. The constructor turns a slash-separated string of codes into a set, and
 * IsInstrumentTypeSupported checks a code against that set.
 */
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using System;
using System.Collections.Generic;

namespace com.dallezo.livecharts
{
    public class CCSField : StandardAdditionalyProvidedActiveField, WithDefaultValue
    {
        public readonly int Refresh;
        private HashSet<int> InstrumentTypes;

        private Object DefaultValue_Renamed;

        public CCSField(int ordinal, string name, string abbreviatedName, string displayName, string description, Type type, int refresh, string instrumentTypes) : base(ordinal, name, abbreviatedName, displayName, description, type)
        {
            this.Refresh = refresh;

            InstrumentTypes = new HashSet<int>();
            DefaultValue_Renamed = null;

            // For example, "3/7" gives {3, 7}. Empty pieces are dropped, so "" gives an empty set,
            // which means every type is supported. Convert.ToInt32 throws FormatException on a
            // non-numeric piece.
            string[] iTypes = instrumentTypes.Split(new char[] {'/'}, StringSplitOptions.RemoveEmptyEntries);
            foreach (string iType in iTypes)
            {
                InstrumentTypes.Add(System.Convert.ToInt32(iType));
            }
        }

        public virtual bool IsInstrumentTypeSupported(int instrumentType)
        {
            // The undefined sentinel is accepted, so callers without a known type are never
            // filtered out.
            return instrumentType == Price.undefinedInt || InstrumentTypes.Count == 0 || InstrumentTypes.Contains(instrumentType);
        }

        public virtual Object DefaultValue
        {
            get
            {
                return DefaultValue_Renamed;
            }
            set
            {
                this.DefaultValue_Renamed = value;
            }
        }

        public virtual bool HasDefaultValue()
        {
            // A null default counts as no default, so setting the property to null clears it.
            return DefaultValue_Renamed != null;
        }
    }
}
