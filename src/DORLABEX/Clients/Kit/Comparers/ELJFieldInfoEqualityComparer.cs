/*
 * Compares ELJFieldInfo values without regard to case, for use wherever an IEqualityComparer is
 * accepted. Equals requires all seven string properties to match under ordinal ignore-case
 * comparison. GetHashCode hashes only Name with the same rule, so values Equals treats as equal
 * always share a hash.
 */
using System;
using System.Collections.Generic;
using EvbeRix;

namespace DORLABEX.Clients.Kit.Comparers
{
    public class ELJFieldInfoEqualityComparer : IEqualityComparer<ELJFieldInfo>
    {
        /// <summary>
        /// Properties are checked in order from Name to FieldType, and the first mismatch falls
        /// through to false.
        /// </summary>
        public bool Equals(ELJFieldInfo x, ELJFieldInfo y)
        {
            // Two null properties compare equal; a null against a non-null value does not.
            if (string.Equals(x.Name, y.Name, StringComparison.OrdinalIgnoreCase))
            {
                if (string.Equals(x.Identifier, y.Identifier, StringComparison.OrdinalIgnoreCase))
                {
                    if (string.Equals(x.RtdFieldType, y.RtdFieldType, StringComparison.OrdinalIgnoreCase))
                    {
                        if (string.Equals(x.Caption, y.Caption, StringComparison.OrdinalIgnoreCase))
                        {
                            if (string.Equals(x.Description, y.Description, StringComparison.OrdinalIgnoreCase))
                            {
                                if (string.Equals(x.ParentName, y.ParentName, StringComparison.OrdinalIgnoreCase))
                                {
                                    if (string.Equals(x.FieldType, y.FieldType, StringComparison.OrdinalIgnoreCase))
                                    {
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Hashing Name alone stays consistent with Equals; a null Name hashes to 0, and values
        /// differing only elsewhere collide but Equals still tells them apart.
        /// </summary>
        public int GetHashCode(ELJFieldInfo obj)
        {
            return obj.Name != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Name) : 0;
        }
    }
}
