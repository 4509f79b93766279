/*
 * Describes the types of expression tokens and the typed values that carry them. ExpTokenType
 * pairs a CLR Type with a TypeName and keeps a flattened set of every ancestor type. IsExactTypeAs
 * compares only those two fields, and IsTypeAs also accepts any ancestor. Equals and GetHashCode
 * follow the same two fields, so a HashSet of types, BaseTypes included, drops duplicates by
 * value. ExpTokenValue pairs a string with an ExpTokenType and bases its equality and hashing on a
 * combined Key string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace JaltaZa.Implementation.ExpressionTokens
{
    /// <summary>
    /// A token type is identified by the pair (CSType, TypeName), and object identity plays no part
    /// in it.
    /// </summary>
    public class ExpTokenType
    {
        public Type CSType { get; set; }

        public string TypeName { get; set; }

        /// <summary>
        /// Holds every ancestor, not just the direct bases, so IsTypeAs needs no recursive walk.
        /// </summary>
        public HashSet<ExpTokenType> BaseTypes { get; protected set; }


        public ExpTokenType(Type csType, string tokenType, IEnumerable<ExpTokenType> baseTypes)
        {
            this.CSType = csType;
            this.TypeName = tokenType;
            this.BaseTypes = new HashSet<ExpTokenType>();
            // Flattening works by copying each direct base together with that base's own
            // already-flattened BaseTypes. For example, if B derives from A and C derives from B,
            // then B.BaseTypes is {A} and C.BaseTypes becomes {B, A}. This depends on each base
            // having been constructed before the types that derive from it.
            foreach (var baseType in baseTypes)
            {
                BaseTypes.Add(baseType);
                foreach (var inheritedType in baseType.BaseTypes)
                {
                    BaseTypes.Add(inheritedType);
                }
            }
        }

        public bool IsExactTypeAs(ExpTokenType type)
        {
            return AreTypesSame(this, type);
        }
        private bool AreTypesSame(ExpTokenType type1, ExpTokenType type2)
        {
            // Two nulls count as the same type, while a single null never matches. So
            // IsExactTypeAs(null) on an instance returns false.
            if (type1 == null && type2 == null)
            {
                return true;
            }
            else if (type1 == null || type2 == null)
            {
                return false;
            }
            else
            {
                // Type is compared with ==, and TypeName with ordinal string equality.
                return type1.CSType == type2.CSType && type1.TypeName == type2.TypeName;
            }
        }

        /// <summary>
        /// This check runs in one direction only: it asks whether the argument is this type or one
        /// of this type's ancestors, never whether it is a descendant.
        /// </summary>
        public bool IsTypeAs(ExpTokenType type)
        {
            if (IsExactTypeAs(type))
            {
                return true;
            }
            foreach (var baseType in BaseTypes)
            {
                if (AreTypesSame(baseType, type))
                {
                    return true;
                }
            }
            return false;
        }
        public override bool Equals(object obj)
        {
            var type = obj as ExpTokenType;
            if (type==null)
            {
                // For null or any object that is not an ExpTokenType, this falls back to object
                // reference equality, which returns false.
                return base.Equals(obj);
            }

            return IsExactTypeAs(type);
        }
        public override int GetHashCode()
        {
            // Combines the two parts as (17 * 23 + hash(FullName)) * 23 + hash(TypeName). Any part
            // that is null is skipped. Equal types always have the same FullName, so this hash
            // stays consistent with Equals.
            unchecked // Overflow is fine, just wrap
            {
                int hash = 17;
                if (CSType != null)
                {
                    hash = hash * 23 + this.CSType.FullName.GetHashCode();
                }
                if (TypeName != null)
                {
                    hash = hash * 23 + this.TypeName.GetHashCode();
                }
                return hash;
            }
        }
    }
    [DebuggerDisplay("{Value}")]
    public class ExpTokenValue
    {
        public ExpTokenType Type { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Joins the type name and the value with a dot, so TypeName "Number" and Value "5" give
        /// "Number.5". Both Type and Value must be set before this is read.
        /// </summary>
        public string Key
        {
            get
            {
                return $"{Type.TypeName}.{Value.ToString()}";
            }
        }

        public override string ToString()
        {
            return Value.ToString();
        }
        /// <summary>
        /// Two values are equal when their Keys match. Since the Key holds only TypeName and Value,
        /// CSType does not take part in the comparison.
        /// </summary>
        public override bool Equals(object obj)
        {
            var tokenValue = obj as ExpTokenValue;
            if (tokenValue == null)
            {
                return base.Equals(obj);
            }
            return tokenValue.Key == Key;
        }
        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        public ExpTokenValue(string value, ExpTokenType type)
        {
            this.Value = value;
            this.Type = type;
        }
    }
}
