/*
 * Represents one condition of a decoded symbol query: a name or a criteria definition plus
 * arguments, each an operator with values and an optional source field. Arguments sharing field
 * and operator are merged so their values accumulate. Description renders them as one value list
 * for tree definitions, or as one clause of name, operator and values per argument.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using com.dallezo.jmaf.dataaggregator.dictionary;

namespace com.dallezo.jmaf.dataaggregator.query
{
    public class DataAggregatorSymbolQueryElement
    {
        private readonly string name;
        /// <summary>
        /// Only one of name and definition is set, depending on the constructor, and Name prefers
        /// the definition's display name.
        /// </summary>
        private readonly DataAggregatorQueryCriteriaDefinition definition;
        private readonly ICollection<Argument> arguments;

        public DataAggregatorSymbolQueryElement(string name)
        {
            this.name = name;
            definition = null;
            arguments = new List<Argument>();
        }

        public DataAggregatorSymbolQueryElement(DataAggregatorQueryCriteriaDefinition definition)
        {
            name = null;
            this.definition = definition;
            arguments = new List<Argument>();
        }

        public virtual string Name {
            get {
                if (definition == null) {
                    return name;
                }
                return definition.DisplayName;
            }
        }

        public virtual DataAggregatorQueryCriteriaDefinition Definition {
            get { return definition; }
        }

        public virtual string Description {
            get {
                var buff = new StringBuilder();
                
                // Tree definitions flatten every argument's values into one list after '=',
                // ignoring operators and units: Sector = A, B, C.
                if (definition != null && definition is DataAggregatorQueryCriteriaDefinition.Tree) {
                    buff.Append(Name).Append(" = ");
                    var first = false;
                    foreach (var argument in arguments) {
                        foreach (var value in argument.values) {
                            if (first) {
                                buff.Append(", ");
                            }
                            buff.Append(value);
                            first = true;
                        }
                    }
                }
                else {
                    var first = false;
                    foreach (var argument in arguments) {
                        if (first) {
                            buff.Append("; ");
                        }
                        
                        // A blank operator is shown as ':'.
                        buff.Append(Name).Append(" ").Append(string.IsNullOrWhiteSpace(argument.@operator) ? ":" : argument.@operator).Append(" ");

                        // Units come from the argument's field, so text-decoded arguments with a
                        // null field show none; with unit USD, PRICE > 5 reads PRICE > 5 USD.
                        var unit = argument.@field != null && !string.IsNullOrWhiteSpace(argument.@field.unit) ? " " + argument.@field.unit : "";

                        var first2 = false;
                        foreach (var value in argument.values) {
                            if (first2) {
                                buff.Append(", ");
                            }
                            buff.Append(value).Append(unit);
                            first2 = true;
                        }

                        first = true;
                    }
                }
                return buff.ToString();
            }
        }
        public virtual ICollection<Argument> Arguments {
            get { return arguments; }
        }

        public virtual void AddArgument(DataAggregatorSourceField field, string @operator, ICollection<string> values)
        {
            Argument existingArgument = null;
            foreach (var argument in arguments) {
                // Fields compare by reference and operators by exact string; a match appends
                // values, so adding > [7] to an existing > [5] gives > [5, 7].
                if (argument.field == field && argument.@operator.Equals(@operator)) {
                    existingArgument = argument;
                    break;
                }
            }

            if (existingArgument != null) {
                existingArgument.values.AddRange(values);
            }
            else {
                arguments.Add(new Argument(field, @operator, values));
            }
        }

        public virtual bool AddArguments(DataAggregatorSymbolQueryElement other)
        {
            // Only elements whose definitions compare equal with ==, both null included, are
            // merged; the return value tells whether anything was taken.
            if (other != null && other.definition == definition) {
                foreach (var argument in other.arguments) {
                    AddArgument(argument.field, argument.@operator, argument.values);
                }
                return true;
            }
            return false;
        }

        public class Argument
        {
            public readonly DataAggregatorSourceField field;
            public readonly string @operator;
            public readonly List<string> values;

            internal Argument(DataAggregatorSourceField field, string @operator, ICollection<string> values)
            {
                this.field = field;
                this.@operator = @operator;
                // The values are copied, so later merges append to this list and leave the
                // caller's collection untouched.
                this.values = new List<string>(values);
            }
        }
    }
}
