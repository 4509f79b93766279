/*
 * Describes a token type as a pair of CLR type and type name, with a flattened set of ancestor
 * types gathered at construction. Equality and hashing use only that pair, so the HashSet of base
 * types drops duplicates reached through different parents. IsTypeAs matches the type itself or
 * any of its recorded ancestors.
 */
using System;
using System.Collections.Generic;

namespace UI.Common.Data
{
    public class ExpTokenType
    {
        public Type CSType { get; set; }

        public string TypeName { get; set; }

        public HashSet<ExpTokenType> BaseTypes { get; protected set; }

        public ExpTokenType(Type csType, string tokenType, IEnumerable<ExpTokenType> baseTypes)
        {
            CSType = csType;
            TypeName = tokenType;
            BaseTypes = new HashSet<ExpTokenType>();

            // Each given parent contributes itself and its own already-flattened BaseTypes. With C
            // built on B and B built on A, C's set is {B, A}.
            foreach (ExpTokenType type in baseTypes)
            {
                BaseTypes.Add(type);

                // add base types of the type
                foreach (ExpTokenType t in type.BaseTypes)
                    BaseTypes.Add(t);
            }
        }

        public bool IsExactTypeAs(ExpTokenType type)
        {
            return AreTypesSame(this, type);
        }

        private bool AreTypesSame(ExpTokenType type1, ExpTokenType type2)
        {
            if (type1 == null && type2 == null)
                return true;

            if (type1 == null || type2 == null)
                return false;

            return type1.CSType == type2.CSType && type1.TypeName == type2.TypeName;

        }

        public bool IsTypeAs(ExpTokenType type)
        {
            if (IsExactTypeAs(type))
                return true;

            foreach (ExpTokenType t in BaseTypes)
            {
                if (AreTypesSame(t, type))
                    return true;
            }

            return false;
        }

        public override bool Equals(object obj)
        {
            if (!(obj is ExpTokenType))
                return base.Equals(obj);

            return IsExactTypeAs(obj as ExpTokenType);
        }

        public override int GetHashCode()
        {
            int hash = 17;

            // Null parts are skipped so that a type with no CLR type or name still hashes; with
            // both null the hash is 17.
            if (CSType != null)
                hash = hash * 23 + CSType.FullName.GetHashCode();

            if (TypeName != null)
                hash = hash * 23 + TypeName.GetHashCode();

            return hash;
        }
    }
}
