using System;
using System.Collections.Generic;
using EvbeRix;

namespace DORLABEX.Clients.Kit.Comparers
{
    /// <summary>
    /// Equality over seven string properties, compared ordinally and ignoring case.
    /// </summary>
    public class ELJFieldInfoEqualityComparer : IEqualityComparer<ELJFieldInfo>
    {
        public bool Equals(ELJFieldInfo x, ELJFieldInfo y)
        {
            // A null property on x makes the pair unequal even when y's is also null.
            if (x.Name?.Equals(y.Name, StringComparison.OrdinalIgnoreCase) ?? false)
            {
                if (x.Identifier?.Equals(y.Identifier, StringComparison.OrdinalIgnoreCase) ?? false)
                {
                    if (x.RtdFieldType?.Equals(y.RtdFieldType, StringComparison.OrdinalIgnoreCase) ?? false)
                    {
                        if (x.Caption?.Equals(y.Caption, StringComparison.OrdinalIgnoreCase) ?? false)
                        {
                            if (x.Description?.Equals(y.Description, StringComparison.OrdinalIgnoreCase) ?? false)
                            {
                                if (x.ParentName?.Equals(y.ParentName, StringComparison.OrdinalIgnoreCase) ?? false)
                                {
                                    if (x.FieldType?.Equals(y.FieldType, StringComparison.OrdinalIgnoreCase) ?? false)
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
        /// Hashes only the name, case-insensitively, so hashes match whenever Equals returns true;
        /// a null name hashes to 0.
        /// </summary>
        public int GetHashCode(ELJFieldInfo obj)
        {
            return obj.Name != null ? StringComparer.OrdinalIgnoreCase.GetHashCode(obj.Name) : 0;
        }
    }
}
