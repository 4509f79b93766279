/*
 * Turns an expression string, or a root unit that is already parsed, into a tree of short nodes,
 * and reports problems as ShortNodeInvalid nodes that carry a message, text and position. The
 * string entry tokenizes the text and runs ExpUnitParser, then hands the root to the list entry,
 * which copies the units into an array ending in an end marker. Parsing then runs a precedence
 * ladder: conditional, or, and, equality, relation, addition, multiplication, unary, factor. All
 * levels share the myFormulas array and the myPos cursor, saving and restoring the cursor to peek.
 * Function and study parameters are parsed by fresh instances.
 */
namespace UI.Common.Data
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Recursive-descent parser that turns the parser's flat list of expression units into a tree
    /// of short nodes. It keeps cursor state in fields, so one instance must not parse two
    /// expressions at once.
    /// </summary>
    public class ShortNodeFactory
    {
        /// <summary>
        /// Classifies names as reserved words, symbols, studies or functions, and is handed
        /// unchanged to each nested factory that parses a parameter.
        /// </summary>
        private Interfaces.INameProvider myNameProvider;
        /// <summary>
        /// Units being parsed, copied from the root's list by the root overload; after that copy
        /// the last element is an ExpUnitEnd.
        /// </summary>
        private ExpUnit[] myFormulas;
        /// <summary>
        /// Index of the next unit to read, shared by every parse level; GetNextExpressionUnit moves
        /// it forward and levels rewind it by assigning a value they saved.
        /// </summary>
        private int myPos;
        /// <summary>
        /// The provider is stored without a check, so a null provider only fails once a name or
        /// call factor asks it something.
        /// </summary>
        public ShortNodeFactory(Interfaces.INameProvider nameProvider)
        {
            myNameProvider = nameProvider;
        }

        /// <summary>
        /// Tokenizes and parses the text, then maps every non-root result to a ShortNodeInvalid
        /// that carries the failing unit's definition and position.
        /// </summary>
        public Interfaces.IShortNode BuildExpression(string expression, bool isForwardCurves)
        {
            Tokenizer tokenizer;
            ExpUnitParser expParser;
            ExpUnit rootExpression;

            tokenizer = new Tokenizer(expression, true);
            // The unit parser returns one unit for the whole text: a root holding a unit list, or
            // an invalid, empty or other unit, and each kind gets its own branch below.
            expParser = new ExpUnitParser(tokenizer.Tokenize());

            rootExpression = expParser.Parse();
            // Only a root has a unit list to walk; every other branch returns an invalid node
            // built from the parser's own unit.
            if (rootExpression is ExpUnitRoot)
            {
                Interfaces.IShortNode shortNode = BuildExpression(rootExpression as ExpUnitRoot);

                // A null tree from a root with units means no operand was found at the start.
                if (shortNode == null)
                    return new ShortNodeInvalid() { ErrorMessage = "Expression is empty", NameValue = ValueFactory.CreateEmptyValue(), Definition = string.Empty, Position = 0 };
                else
                    return shortNode;
            }
            else if (rootExpression is ExpUnitInvalid)
            {
                // Keeps the parser's definition and position so the message points at the text the
                // parser could not read.
                return new ShortNodeInvalid()
                {
                    ErrorMessage = "Invalid Expression",
                    Definition = rootExpression.Definition,
                    Position = rootExpression.Position,
                    NameValue = ValueFactory.CreateInvalidValue(rootExpression.Definition)
                };
            }
            else if (rootExpression is ExpUnitEmpty)
            {
                // The study hint is dropped for forward curves, so the prompt reads "Add symbol or
                // formula...".
                string studyString = isForwardCurves? string.Empty: ", study";
                return new ShortNodeInvalid()
                {
                    ErrorMessage = "Add symbol" + studyString + " or formula...",
                    Definition = rootExpression.Definition,
                    Position = rootExpression.Position,
                    NameValue = ValueFactory.CreateEmptyValue()
                };
            }
            else
            {
                // Any other unit kind the parser returns ends here, with its own text kept as the
                // invalid value.
                return new ShortNodeInvalid()
                {
                    ErrorMessage = "Unexpected token",
                    Definition = rootExpression.Definition,
                    Position = rootExpression.Position,
                    NameValue = ValueFactory.CreateInvalidValue(rootExpression.Definition)
                };
            }
        }

        /// <summary>
        /// Mutates the root's own Formulas list by appending an end marker when one is missing, so
        /// the cursor always reaches an ExpUnitEnd before running off the array.
        /// </summary>
        public Interfaces.IShortNode BuildExpression(ExpUnitRoot rootExpression)
        {
            List<ExpUnit> formulas;

            // This is the root's own list object, so the end marker appended below stays in the
            // root; a later call finds it already last and adds no second one.
            formulas = rootExpression.Formulas;
            // A null list becomes a fresh local list that the root never sees, so the array holds
            // only the end marker and the private overload reports an empty expression.
            if (formulas == null)
                formulas = new List<ExpUnit>();

            if (!(formulas.LastOrDefault() is ExpUnitEnd))
                formulas.Add(new ExpUnitEnd());
            // The cursor walks this array copy, so changes to the root's list after this point do
            // not affect the parse.
            myFormulas = formulas.ToArray();

            // Runs the parse from unit zero over the array just built.
            return BuildExpression();
        }

        /// <summary>
        /// True only for a grammar-symbol unit of the given type; a null unit fails the "is" test
        /// and yields false, so callers can pass the result of a read past the end.
        /// </summary>
        private bool IsConst(ExpUnit expressionUnit, GrammarSymbolType symbolType)
        {
            if (expressionUnit is ExpUnitGrammarSymbol && (expressionUnit as ExpUnitGrammarSymbol).SymbolType == symbolType)
                return true;

            return false;
        }

        /// <summary>
        /// Returns null outside the array instead of throwing; every caller treats null as "no more
        /// input".
        /// </summary>
        private ExpUnit GetExpressionUnit(int position)
        {
            // Count() on an array is the LINQ extension; the bounds test lets every reader treat a
            // position outside the array as end of input.
            if (position < 0 || position >= myFormulas.Count())
                return null;

            return myFormulas[position];
        }

        /// <summary>
        /// Always advances the cursor, even past the end, so callers that peek must restore myPos
        /// themselves.
        /// </summary>
        private ExpUnit GetNextExpressionUnit()
        {
            ExpUnit expressionUnit;

            expressionUnit = GetExpressionUnit(myPos);

            // Example: with three units and myPos 3, the call returns null and leaves myPos at 4.
            myPos++;

            return expressionUnit;
        }


        /// <summary>
        /// Resets the cursor so the same instance can be reused for a new unit list.
        /// </summary>
        private Interfaces.IShortNode BuildExpression()
        {
            Interfaces.IShortNode shortNode;
            int formulasCount;

            // Later calls that reuse this instance start from the first unit again.
            myPos = 0;

            formulasCount = myFormulas.Count();

            // A single unit can only be the appended end marker, so the input held nothing.
            if (formulasCount == 1)
                return new ShortNodeInvalid() { ErrorMessage = "Expression is empty", NameValue = ValueFactory.CreateEmptyValue(), Definition = string.Empty, Position = 0 };


            // A null here means the top-level parse found no operand without producing an error
            // node of its own.
            shortNode = ParseRootExpression();
            if (shortNode != null)
                return shortNode;

            // Null from the root parse falls back to a generic error at position zero, since no
            // unit is known to blame.
            return new ShortNodeInvalid()
            {
                ErrorMessage = "Invalid Expression",
                Definition = string.Empty,
                Position = 0,
                NameValue = ValueFactory.CreateEmptyValue()
            };
        }

        private Interfaces.IShortNode ParseRootExpression()
        {
            Interfaces.IShortNode shortNode;
            ExpUnit nextExpressionUnit;

            // An error node from below is returned at once, without checking whether input
            // remains.
            shortNode = ParseExpression();
            if (shortNode is ShortNodeInvalid)
                return shortNode;

            // The whole stream must be used up; a leftover unit such as the second "2" in "1 2" is
            // reported at its own position.
            nextExpressionUnit = GetNextExpressionUnit();
            // Null means the cursor has already passed the end marker.
            if (nextExpressionUnit == null)
                return new ShortNodeInvalid() { ErrorMessage = "Expected end of expression", NameValue = ValueFactory.CreateEmptyValue() };

            // The first unit the grammar could not use becomes the error, so its text and position
            // are shown to the user.
            if (!(nextExpressionUnit is ExpUnitEnd))
                return new ShortNodeInvalid() { Definition = nextExpressionUnit.Definition, ErrorMessage = "Invalid Expression", Position = nextExpressionUnit.Position, NameValue = ValueFactory.CreateInvalidValue(nextExpressionUnit.Definition) };

            // Reached only when the very next unit is the end marker, meaning every unit was used.
            return shortNode;
        }

        private Interfaces.IShortNode ParseExpression()
        {
            // Lowest-precedence entry, used at the top, for both ternary branches and inside
            // parentheses.
            return ParseX();
        }

        private Interfaces.IShortNode ParseX()
        {
            return ParseConditionExpression();
        }

        private Interfaces.IShortNode ParseConditionExpression()
        {
            Interfaces.IShortNode shortNode;
            Interfaces.IShortNode conditionNode;

            // The condition of a ternary is an or-level expression, so "a or b ? c : d" tests (a
            // or b).
            shortNode = ParseOrExpression();
            // Either wraps the condition in a ternary node or hands it back untouched.
            conditionNode = ParseConditionOperatorExpression(shortNode);
            return conditionNode;
        }

        /// <summary>
        /// Parses "cond ? a : b" after the condition is read. With no "?", the cursor is restored
        /// and the condition is returned unchanged.
        /// </summary>
        private Interfaces.IShortNode ParseConditionOperatorExpression(Interfaces.IShortNode leftExpression)
        {
            Interfaces.IShortNode rightExpression;
            ExpUnit expressionUnit;
            string savedDefinition;
            int savedPos;

            savedPos = myPos;
            expressionUnit = GetNextExpressionUnit();

            if (expressionUnit == null || !IsConst(expressionUnit, GrammarSymbolType.QuestionMark))
            {
                myPos = savedPos;
                return leftExpression;
            }

            // The "?" text is saved because expressionUnit is reused below for the ":" unit.
            savedDefinition = expressionUnit.Definition;
            // The middle branch is a full expression, so it may itself hold a ternary, as in "a ?
            // b ? c : d : e".
            rightExpression = ParseExpression();

            expressionUnit = GetNextExpressionUnit();
            // A "?" without a matching ":" rewinds to before the "?" and returns null, which the
            // caller then reports as an invalid expression.
            if (expressionUnit == null || !IsConst(expressionUnit, GrammarSymbolType.Collon))
            {
                myPos = savedPos;
                return null;
            }
            // The third branch is also a full expression, so "a ? b : c ? d : e" nests to the
            // right as a ? b : (c ? d : e).
            Interfaces.IShortNode rightExpression2 = ParseExpression();

            // The position comes from the ":" unit, while the definition and value come from the
            // "?" text.
            return new ShortNodeTernary { FirstNode = leftExpression, SecondNode = rightExpression, ThirdNode = rightExpression2, Position = expressionUnit.Position, Definition = savedDefinition, NameValue = new ExpTokenValue(savedDefinition, ValueFactory.ConditionalOperatorType) };
        }

        private Interfaces.IShortNode ParseOrExpression()
        {
            Interfaces.IShortNode shortNode;
            Interfaces.IShortNode orNode;

            // The left operand is an and-level expression, which is why "and" groups before "or".
            shortNode = ParseAndExpression();
            orNode = ParseOrListExpression(shortNode);
            return orNode;
        }

        /// <summary>
        /// Builds left-associative "or" chains: "a or b or c" becomes ((a or b) or c). The right
        /// operand is parsed at "and" level, so "and" and equality bind tighter than "or".
        /// </summary>
        private Interfaces.IShortNode ParseOrListExpression(Interfaces.IShortNode leftExpression)
        {
            Interfaces.IShortNode rightExpression;
            ExpUnit expressionUnit;
            int savedPos;

            // A null left operand is passed up unchanged as null.
            if (leftExpression == null)
                return null;

            savedPos = myPos;
            expressionUnit = GetNextExpressionUnit();
            // Running out of units here yields null, not the left operand, unlike the equality and
            // relation levels.
            if (expressionUnit == null)
                return null;

            // Any other unit ends the chain: the cursor is rewound so the unit stays for the
            // levels above.
            if (IsConst(expressionUnit, GrammarSymbolType.Or))
            {
                rightExpression = ParseAndExpression();
                ShortNodeBinary orNode = new ShortNodeBinary
                {
                    LeftNode = leftExpression,
                    RightNode = rightExpression,
                    Definition = expressionUnit.Definition,
                    Position = expressionUnit.Position,
                    NameValue = new ExpTokenValue(expressionUnit.Definition, ValueFactory.OrType)
                };

                // Example: "a or b or c" first builds (a or b), then this call reads the second
                // "or" and builds ((a or b) or c), and the next call meets the end marker, rewinds
                // and returns that tree.
                return ParseOrListExpression(orNode);
            }
            else
            {
                myPos = savedPos;
                return leftExpression;
            }
        }

        private Interfaces.IShortNode ParseAndExpression()
        {
            Interfaces.IShortNode shortNode;
            Interfaces.IShortNode andNode;

            // The left operand is an equality-level expression, so "a = b and c" groups as (a = b)
            // and c.
            shortNode = ParseEqualExpression();
            andNode = ParseAndListExpression(shortNode);
            return andNode;
        }

        /// <summary>
        /// Folds "and" operators to the left. An invalid right operand is passed straight up so its
        /// error message reaches the user.
        /// </summary>
        private Interfaces.IShortNode ParseAndListExpression(Interfaces.IShortNode leftExpression)
        {
            Interfaces.IShortNode rightExpression;
            ExpUnit expressionUnit;
            int savedPos;

            // A null left operand gives null, as at the or level.
            if (leftExpression == null)
                return null;

            savedPos = myPos;
            expressionUnit = GetNextExpressionUnit();
            // Running out of units gives null here as well, not the left operand.
            if (expressionUnit == null)
                return null;

            if (IsConst(expressionUnit, GrammarSymbolType.And))
            {
                // The right operand is parsed at relation level, not equality level, so in "a and
                // b = c" the "=" is not taken into the right side and is left for the levels
                // above, where the root reports it as leftover input.
                rightExpression = ParseRelationExpression();
                if (rightExpression != null)
                {
                    if (rightExpression is ShortNodeInvalid)
                        return rightExpression;

                    ShortNodeBinary andNode = new ShortNodeBinary
                    {
                        LeftNode = leftExpression,
                        RightNode = rightExpression,
                        Definition = expressionUnit.Definition,
                        Position = expressionUnit.Position,
                        NameValue = new ExpTokenValue(expressionUnit.Definition, ValueFactory.AndType)
                    };

                    // After an "and", the chain continues through the and-list parser, so further
                    // "and" operators fold to the left.
                    return ParseAndListExpression(andNode);
                }
            }

            // A failed right operand rewinds to before the operator and leaves it for a higher
            // level to reject.
            myPos = savedPos;
            return leftExpression;
        }

        private Interfaces.IShortNode ParseEqualExpression()
        {
            Interfaces.IShortNode shortNode;
            Interfaces.IShortNode equalNode;

            // The left operand is a relation-level expression, so "a < b = c" compares (a < b)
            // with c.
            shortNode = ParseRelationExpression();
            equalNode = ParseEqualOperatorExpression(shortNode);
            return equalNode;
        }

        /// <summary>
        /// Handles at most one equality operator. "a = b = c" leaves the second "=" unconsumed, and
        /// it is later reported as leftover input.
        /// </summary>
        private Interfaces.IShortNode ParseEqualOperatorExpression(Interfaces.IShortNode leftExpression)
        {
            Interfaces.IShortNode rightExpression;
            ExpUnit expressionUnit;
            int savedPos;

            if (leftExpression == null)
                return null;

            savedPos = myPos;
            expressionUnit = GetNextExpressionUnit();
            // Unlike the and and or levels, running out of units here rewinds and keeps the left
            // operand.
            if (expressionUnit == null)
            {
                myPos = savedPos;
                return leftExpression;
            }

            if (IsConst(expressionUnit, GrammarSymbolType.Equals)
                || IsConst(expressionUnit, GrammarSymbolType.NotEquals))
            {
                // The right side is relation level, so a second "=" is not consumed here.
                rightExpression = ParseRelationExpression();
                if (rightExpression != null)
                {
                    // OperatorType is only a fallback; the test above guarantees one of the two
                    // branches below picks the type.
                    ExpTokenType expTokenType = ValueFactory.OperatorType;
                    if (IsConst(expressionUnit, GrammarSymbolType.Equals))
                        expTokenType = ValueFactory.EqualsType;
                    else if (IsConst(expressionUnit, GrammarSymbolType.NotEquals))
                        expTokenType = ValueFactory.NotEqualsType;

                    // Returned directly, with no loop back into this method, which is what limits
                    // a chain to one equality.
                    return new ShortNodeBinary
                    {
                        LeftNode = leftExpression,
                        RightNode = rightExpression,
                        Definition = expressionUnit.Definition,
                        Position = expressionUnit.Position,
                        NameValue = new ExpTokenValue(expressionUnit.Definition, expTokenType)
                    };
                }
            }

            // Either the unit was not "=" or "!=", or the right operand was null; both leave the
            // operator unread.
            myPos = savedPos;
            return leftExpression;
        }

        private Interfaces.IShortNode ParseRelationExpression()
        {
            Interfaces.IShortNode shortNode;
            Interfaces.IShortNode relationNode;

            // The left operand is an addition-level expression, so "1 + 2 < 4" compares (1 + 2)
            // with 4.
            shortNode = ParseAdditionExpression();
            relationNode = ParseRelationOperatorExpression(shortNode);
            return relationNode;
        }

        /// <summary>
        /// The right side recurses into relation parsing, so "a &lt; b &lt; c" nests to the right
        /// as a &lt; (b &lt; c), and any "+" or "-" that follows is folded onto the result.
        /// </summary>
        private Interfaces.IShortNode ParseRelationOperatorExpression(Interfaces.IShortNode leftExpression)
        {
            Interfaces.IShortNode rightExpression;
            Interfaces.IShortNode relationNode;
            ExpUnit expressionUnit;
            int savedPos;

            if (leftExpression == null)
                return null;

            savedPos = myPos;
            expressionUnit = GetNextExpressionUnit();
            // Running out of units rewinds and keeps the left operand, as at the equality level.
            if (expressionUnit == null)
            {
                myPos = savedPos;
                return leftExpression;
            }

            if (IsConst(expressionUnit, GrammarSymbolType.GreaterEquals)
                || IsConst(expressionUnit, GrammarSymbolType.Greater)
                || IsConst(expressionUnit, GrammarSymbolType.LessEquals)
                || IsConst(expressionUnit, GrammarSymbolType.Less))
            {
                // Example: "1 < 2 + 3" reads 1, then "<", then this call parses "2 + 3" as the
                // right side, giving 1 < (2 + 3).
                rightExpression = ParseRelationExpression();
                if (rightExpression != null)
                {
                    // Fallback type only; the four-way test above ensures one of the branches
                    // below matches.
                    ExpTokenType expTokenType = ValueFactory.OperatorType;
                    if (IsConst(expressionUnit, GrammarSymbolType.GreaterEquals))
                        expTokenType = ValueFactory.GreaterEqualType;
                    else if (IsConst(expressionUnit, GrammarSymbolType.Greater))
                        expTokenType = ValueFactory.GreaterType;
                    else if (IsConst(expressionUnit, GrammarSymbolType.LessEquals))
                        expTokenType = ValueFactory.LessEqualType;
                    else if (IsConst(expressionUnit, GrammarSymbolType.Less))
                        expTokenType = ValueFactory.LessType;

                    Interfaces.IShortNode expressionNode = new ShortNodeBinary
                    {
                        LeftNode = leftExpression,
                        RightNode = rightExpression,
                        Definition = expressionUnit.Definition,
                        Position = expressionUnit.Position,
                        NameValue = new ExpTokenValue(expressionUnit.Definition, expTokenType)
                    };

                    // The new comparison is offered to the addition-list parser, which rewinds and
                    // returns it unchanged when no "+" or "-" follows.
                    relationNode = ParseAdditionListExpression(expressionNode);

                    return relationNode;
                }
            }

            // Rewinds when the unit is not a comparison or the right side was null.
            myPos = savedPos;
            return leftExpression;
        }

        private Interfaces.IShortNode ParseAdditionExpression()
        {
            Interfaces.IShortNode shortNode;
            Interfaces.IShortNode additionNode;

            // A null operand stops this level, so the caller sees null rather than a half-built
            // node.
            shortNode = ParseMultiplicationExpression();
            if (shortNode == null)
                return null;

            // Folds any following "+" and "-" onto the first operand.
            additionNode = ParseAdditionListExpression(shortNode);
            if (additionNode == null)
                return null;

            return additionNode;
        }

        /// <summary>
        /// Builds left-associative "+" and "-" chains: "1 - 2 - 3" becomes ((1 - 2) - 3), which
        /// keeps the evaluation order correct.
        /// </summary>
        private Interfaces.IShortNode ParseAdditionListExpression(Interfaces.IShortNode leftExpression)
        {
            Interfaces.IShortNode rightExpression;
            ExpUnit expressionUnit;
            int savedPos;

            if (leftExpression == null)
                return null;

            savedPos = myPos;
            expressionUnit = GetNextExpressionUnit();
            // At this point the cursor is already one past the array, and the left operand is
            // returned as it is.
            if (expressionUnit == null)
                return leftExpression;

            if (IsConst(expressionUnit, GrammarSymbolType.Plus)
                || IsConst(expressionUnit, GrammarSymbolType.Minus))
            {
                // The right operand is a multiplication-level expression, so "1 + 2 * 3" builds (1
                // + (2 * 3)): the inner call takes "2 * 3" before this level sees the end marker.
                rightExpression = ParseMultiplicationExpression();
                if (rightExpression != null)
                {
                    // Fallback type only; one of the branches below always matches, given the test
                    // above.
                    ExpTokenType expTokenType = ValueFactory.OperatorType;
                    if (IsConst(expressionUnit, GrammarSymbolType.Plus))
                    {
                        expTokenType = ValueFactory.PlusType;
                    }
                    else if (IsConst(expressionUnit, GrammarSymbolType.Minus))
                    {
                        expTokenType = ValueFactory.MinusType;
                    }

                    Interfaces.IShortNode expressionNode = new ShortNodeBinary
                    {
                        LeftNode = leftExpression,
                        RightNode = rightExpression,
                        Definition = expressionUnit.Definition,
                        Position = expressionUnit.Position,
                        NameValue = new ExpTokenValue(expressionUnit.Definition, expTokenType)
                    };

                    // The recursive call takes the new node as its left operand, which makes the
                    // chain left-associative.
                    return ParseAdditionListExpression(expressionNode);
                }
            }

            // Rewinds when the unit is not "+" or "-" or the right operand was null, leaving the
            // unit for the levels above.
            myPos = savedPos;
            return leftExpression;
        }

        private Interfaces.IShortNode ParseMultiplicationExpression()
        {
            Interfaces.IShortNode shortNode;
            Interfaces.IShortNode multiplicationNode;

            // The first operand may carry a prefix sign, so "-2 * 3" starts from (-2).
            shortNode = ParseUnaryExpression();
            if (shortNode == null)
                return null;

            // Folds any following "*" and "/" onto the first operand.
            multiplicationNode = ParseMultiplicationListExpression(shortNode);
            if (multiplicationNode == null)
                return null;

            return multiplicationNode;
        }

        /// <summary>
        /// Builds left-associative "*" and "/" chains. The right operand is unary, which gives
        /// these operators higher precedence than "+" and "-".
        /// </summary>
        private Interfaces.IShortNode ParseMultiplicationListExpression(Interfaces.IShortNode leftExpression)
        {
            Interfaces.IShortNode rightExpression;
            ExpUnit expressionUnit;
            int savedPos;

            if (leftExpression == null)
                return null;

            savedPos = myPos;
            expressionUnit = GetNextExpressionUnit();
            // One past the array, the left operand is returned as it is, as at the addition level.
            if (expressionUnit == null)
                return leftExpression;

            if (IsConst(expressionUnit, GrammarSymbolType.Multiply) || IsConst(expressionUnit, GrammarSymbolType.Divide))
            {
                // A unary right operand lets "2 * -3" parse as 2 * (-3).
                rightExpression = ParseUnaryExpression();
                if (rightExpression != null)
                {
                    // Fallback type only; the test above ensures one of the branches below picks
                    // the type.
                    ExpTokenType expTokenType = ValueFactory.OperatorType;
                    if (IsConst(expressionUnit, GrammarSymbolType.Multiply))
                    {
                        expTokenType = ValueFactory.MultiplyType;
                    }
                    else if (IsConst(expressionUnit, GrammarSymbolType.Divide))
                    {
                        expTokenType = ValueFactory.DivideType;
                    }

                    Interfaces.IShortNode expressionNode = new ShortNodeBinary
                    {
                        LeftNode = leftExpression,
                        RightNode = rightExpression,
                        Definition = expressionUnit.Definition,
                        Position = expressionUnit.Position,
                        NameValue = new ExpTokenValue(expressionUnit.Definition, expTokenType)
                    };

                    // Example: "8 / 4 / 2" becomes ((8 / 4) / 2), which evaluates to 1 rather than
                    // the 4 that right nesting would give.
                    return ParseMultiplicationListExpression(expressionNode);
                }
            }

            // Rewinds when the unit is not "*" or "/" or the right operand was null.
            myPos = savedPos;
            return leftExpression;
        }

        /// <summary>
        /// Prefix operators nest by recursion, so "--x" becomes Unary(-, Unary(-, x)). An invalid
        /// operand is returned unwrapped so its error is kept.
        /// </summary>
        private Interfaces.IShortNode ParseUnaryExpression()
        {
            Interfaces.IShortNode uniaryNode;
            ExpUnit expressionUnit;
            int savedPos;

            savedPos = myPos;
            expressionUnit = GetNextExpressionUnit();
            // Null only once the cursor is past the array.
            if (expressionUnit == null)
                return null;

            if (IsConst(expressionUnit, GrammarSymbolType.Plus)
                || IsConst(expressionUnit, GrammarSymbolType.Minus)
                || IsConst(expressionUnit, GrammarSymbolType.Not))
            {
                // The operand is another unary, so prefixes stack and bind tighter than "*": "-2 *
                // 3" is ((-2) * 3).
                Interfaces.IShortNode expressionNode = ParseUnaryExpression();
                if (expressionNode is ShortNodeInvalid)
                    return expressionNode;

                // Fallback type only; "+", "-" and "not" are the only ways into this branch, and
                // each has its own type below.
                ExpTokenType expTokenType = ValueFactory.OperatorType;
                if (IsConst(expressionUnit, GrammarSymbolType.Plus))
                {
                    expTokenType = ValueFactory.PlusType;
                }
                else if (IsConst(expressionUnit, GrammarSymbolType.Minus))
                {
                    expTokenType = ValueFactory.MinusType;
                }
                else if (IsConst(expressionUnit, GrammarSymbolType.Not))
                {
                    expTokenType = ValueFactory.NotType;
                }

                uniaryNode = new ShortNodeUnary
                {
                    ChildNode = expressionNode,
                    Definition = expressionUnit.Definition,
                    Position = expressionUnit.Position,
                    NameValue = new ExpTokenValue(expressionUnit.Definition, expTokenType)
                };

                return uniaryNode;
            }

            // Rewinds so the factor parser reads the same unit again as an operand.
            myPos = savedPos;
            uniaryNode = ParseFactorExpression();
            return uniaryNode;
        }

        /// <summary>
        /// Parses one operand: a parenthesized expression, a name, a function or study call, a
        /// number, or a placeholder for empty or unfinished input. When nothing matches, it rewinds
        /// and returns null.
        /// </summary>
        private Interfaces.IShortNode ParseFactorExpression()
        {
            Interfaces.IShortNode factorNode;
            ExpUnit expressionUnit;
            Interfaces.IShortNode expressionNode;
            int savedPos;
            ShortNodeInvalid invalidNode;

            savedPos = myPos;
            expressionUnit = GetNextExpressionUnit();
            // Null only once the cursor is past the array.
            if (expressionUnit == null)
                return null;

            if (IsConst(expressionUnit, GrammarSymbolType.OpenParenthesis))
            {
                // The contents of the parentheses are a full expression, so precedence starts over
                // inside them.
                expressionNode = ParseExpression();
                if (expressionNode is ShortNodeInvalid)
                    return expressionNode;

                if (expressionNode != null)
                {
                    expressionUnit = GetNextExpressionUnit();
                    // Here expressionUnit can be null only if the array has no end marker; the
                    // public entry point always appends one.
                    if (IsConst(expressionUnit, GrammarSymbolType.ClosedParenthesis))
                    {
                        return expressionNode;
                    }
                    else if (expressionUnit is ExpUnitEnd)
                    {
                        // The end marker's position is used, so the message points just after the
                        // unclosed text; no definition is set.
                        return new ShortNodeInvalid() { ErrorMessage = "Missing )", Position = expressionUnit.Position, NameValue = ValueFactory.CreateEmptyValue() };
                    }
                    else
                    {
                        // Example: in "(1 2)" the inner parse stops after 1, and the unit "2"
                        // found in place of ")" is reported.
                        return new ShortNodeInvalid()
                        {
                            ErrorMessage = "Invalid Expression",
                            Definition = expressionUnit.Definition,
                            Position = expressionUnit.Position,
                            NameValue = ValueFactory.CreateInvalidValue(expressionUnit.Definition)
                        };
                    }
                }
                else
                {
                    // Here expressionUnit is still the "(" unit, so the error points at the
                    // opening parenthesis.
                    return new ShortNodeInvalid() { Definition = expressionUnit.Definition, ErrorMessage = "Invalid expression", Position = expressionUnit.Position, NameValue = ValueFactory.CreateEmptyValue() };
                }
            }
            else if (expressionUnit is ExpUnitEnd)
            {
                // Reading the end marker here moves the cursor past the array, so the levels above
                // read null from this point on.
                invalidNode = new ShortNodeInvalid() { ErrorMessage = "Unfinished Expression", Position = expressionUnit.Position, NameValue = ValueFactory.CreateEmptyValue() };
                return invalidNode;
            }

            if (expressionUnit is ExpUnitUnfinished)
            {
                // An unfinished unit becomes a node of its own, with a value built from its Name
                // rather than an error.
                factorNode = new ShortNodeUnfinishedFactor() { Definition = expressionUnit.Definition, Position = expressionUnit.Position, NameValue = ValueFactory.CreateUndefinedValue((expressionUnit as ExpUnitUnfinished).Name) };
                return factorNode;
            }
            else if (expressionUnit is ExpUnitEmpty)
            {
                // An empty unit becomes an empty node that keeps its text and position.
                factorNode = new ShortNodeEmpty() { Definition = expressionUnit.Definition, Position = expressionUnit.Position, NameValue = ValueFactory.CreateEmptyValue() };
                return factorNode;
            }
            else if (expressionUnit is ExpUnitName)
            {
                string unitName = (expressionUnit as ExpUnitName).Name;
                // Reserved words are checked before symbols, so a name that is both is treated as
                // a reserved word.
                if (myNameProvider.IsReservedWord(unitName))
                {
                    // Reserved words take no member, so ".x" after one is not read here and is
                    // left to the levels above.
                    factorNode = new ShortNodeReservedWord { Definition = expressionUnit.Definition };
                    (factorNode as ShortNodeReservedWord).Name = unitName;
                    factorNode.Position = expressionUnit.Position;
                    factorNode.NameValue = ValueFactory.CreateReservedWordValue(unitName);
                }
                else if (myNameProvider.IsSymbol(unitName))
                {
                    factorNode = new ShortNodeSymbol { Definition = expressionUnit.Definition };
                    (factorNode as ShortNodeSymbol).Name = unitName;
                    factorNode.Position = expressionUnit.Position;
                    factorNode.NameValue = ValueFactory.CreateSymbolValue(unitName);
                    // Symbols may be followed by ".column"; the member parser then attaches that
                    // member to the symbol node.
                    factorNode = ParseMemberExpression(factorNode as ShortNodeSymbol);
                }
                else
                {
                    // A name the provider knows neither as a reserved word nor as a symbol is kept
                    // as a plain name node instead of being reported here.
                    factorNode = new ShortNodeName();
                    factorNode.Definition = expressionUnit.Definition;
                    factorNode.Position = expressionUnit.Position;
                    (factorNode as ShortNodeName).Name = unitName;
                    factorNode.NameValue = ValueFactory.CreateNameValue(unitName);
                }
                return factorNode;
            }
            else if (expressionUnit is ExpUnitFunction)
            {
                string unitName = (expressionUnit as ExpUnitFunction).Name;
                // Studies are checked before plain functions, so a name the provider knows as both
                // is built as a study.
                if (myNameProvider.IsStudy(unitName))
                {
                    // These studies cannot take a price series as input. Any of their parameters
                    // whose text contains a price series with an index, such as "High[", makes the
                    // whole call invalid.
                    List<string> unSupportedBaseStudies = new List<string>
                    {
                        "ADX",
                        "ATR",
                        "CCI",
                        "DX",
                        "DMI",
                        "HLMA",
                        "HILOW",
                        "ICH",
                        "ICH1",
                        "ICH2",
                        "KC",
                        "MP",
                        "OBV",
                        "OBOS",
                        "SAR",
                        "PIVOT",
                        "PIVOT_MA",
                        "SSTO",
                        "STO",
                        "TIASI",
                        "ULTOSC",
                        "WTCL",
                        "WV",
                        "PR",
                        "AD",
                    };

                    // Each entry ends in "[", so only an indexed reference such as "High["
                    // matches; a bare "High" does not.
                    List<string> unsupportedPricenames = new List<string> { "High[", "Low[", "Last[", "Volume[", "Open[" };

                    ExpUnitFunction funcParameters = expressionUnit as ExpUnitFunction;
                    // Kept to scan each parameter's text in the check below.
                    List<ExpUnit> parametersList = funcParameters.Parameters.ToList();

                    // Parses the parameters into a study node, or returns the first invalid
                    // parameter.
                    factorNode = CreateFunctionNode(funcParameters, true);
                    factorNode.Definition = expressionUnit.Definition;
                    factorNode.Position = expressionUnit.Position;
                    factorNode.NameValue = ValueFactory.CreateStudyValue(unitName);
                    // The member is parsed before the price-series check below, so the cursor has
                    // already moved past ".field" when a call is rejected.
                    factorNode = ParseMemberExpression(factorNode as ShortNodeStudy);

                    // The check runs only when the study name is on the list; for other studies
                    // every parameter text is accepted.
                    foreach (string studyName in unSupportedBaseStudies)
                    {
                        // Names are compared exactly after trimming, so "adx" in lower case is not
                        // matched by this list.
                        if (studyName.Trim() == unitName.Trim())
                        {
                            for (int i = 0; i < parametersList.Count; i++)
                            {
                                foreach (string pricename in unsupportedPricenames)
                                {
                                    // String.Contains compares ordinally and is case-sensitive, so
                                    // "high[" would not match "High[".
                                    if (parametersList[i].Definition.Contains(pricename))
                                    {
                                        return new ShortNodeInvalid()
                                        {
                                            ErrorMessage = string.Format("Error: Unsupported conversion"),
                                            Definition = expressionUnit.Definition,
                                            Position = expressionUnit.Position,
                                            NameValue = ValueFactory.CreateInvalidValue(expressionUnit.Definition)
                                        };
                                    }
                                }
                            }
                        }
                    }
                    // A study that passes the check is returned, including any member node
                    // attached above.
                    return factorNode;


                }
                else if (myNameProvider.IsFunction(unitName))
                {
                    ExpUnitFunction funcParameters = expressionUnit as ExpUnitFunction;
                    // Plain functions get no member parsing and no price-series check.
                    factorNode = CreateFunctionNode(funcParameters, false);
                    factorNode.Definition = expressionUnit.Definition;
                    factorNode.Position = expressionUnit.Position;
                    factorNode.NameValue = ValueFactory.CreateFunctionValue(unitName);

                    return factorNode;
                }
                else
                {
                    // A call whose name the provider knows neither as a study nor as a function is
                    // rejected, with its name in the message.
                    return new ShortNodeInvalid()
                    {
                        ErrorMessage = string.Format("Study or function '{0}' doesn't exist", unitName),
                        Definition = expressionUnit.Definition,
                        Position = expressionUnit.Position,
                        NameValue = ValueFactory.CreateInvalidValue(expressionUnit.Definition)
                    };
                }
            }
            else if (expressionUnit is ExpUnitNumeric)
            {
                // The number's text is handed to ValueFactory unchanged; this parser does not
                // convert it.
                factorNode = new ShortNodeNumber() { Definition = expressionUnit.Definition, Position = expressionUnit.Position, NameValue = ValueFactory.CreateNumericValue(expressionUnit.Definition) };
                return factorNode;
            }

            // Any other unit in operand position, such as "*" at the start of "* 2", gives null
            // after rewinding, so the caller decides how to report it.
            myPos = savedPos;
            return null;
        }

        /// <summary>
        /// Each parameter is parsed by a separate factory instance, so the nested parse does not
        /// disturb this instance's cursor or unit array. The first invalid parameter aborts the
        /// call.
        /// </summary>
        private Interfaces.IShortNode CreateFunctionNode(ExpUnitFunction functionExpressionUnit, bool isStudy)
        {
            string functionName;
            List<ExpUnit> parameters;
            Interfaces.IShortNode[] parameterNodes;
            ExpUnit expressionForParameter;
            ShortNodeFactory snFactory;
            Interfaces.IShortNode shortNode;

            functionName = functionExpressionUnit.Name;
            // Copied into a list so each parameter can be reached by index.
            parameters = functionExpressionUnit.Parameters.ToList();

            // One slot per parameter, filled by index so the order matches the call.
            parameterNodes = new Interfaces.IShortNode[parameters.Count];

            for (int i = 0; i < parameters.Count; i++)
            {
                expressionForParameter = parameters[i];

                // Parameter kinds not listed here leave a null entry in the parameter array.
                if (expressionForParameter is ExpUnitRoot)
                {
                    // A fresh instance has its own array and cursor, so parsing a parameter leaves
                    // this instance's myPos where it was.
                    snFactory = new ShortNodeFactory(myNameProvider);

                    // The root overload appends an end marker to the parameter root's own list if
                    // one is missing.
                    shortNode = snFactory.BuildExpression(expressionForParameter as ExpUnitRoot);

                    if (shortNode is ShortNodeInvalid)
                        return shortNode;

                    parameterNodes.SetValue(shortNode, i);
                }
                else if (expressionForParameter is ExpUnitEmpty)
                {
                    // An empty argument gets a bare empty node with no definition or position set.
                    parameterNodes.SetValue(new ShortNodeEmpty(), i);
                }
                else if (expressionForParameter is ExpUnitInvalid)
                {
                    // A parameter the unit parser could not read rejects the whole call, pointing
                    // at that parameter's text.
                    return new ShortNodeInvalid()
                    {
                        ErrorMessage = "Invalid Parameter",
                        Definition = expressionForParameter.Definition,
                        Position = expressionForParameter.Position,
                        NameValue = ValueFactory.CreateInvalidValue(expressionForParameter.Definition)
                    };
                }
            }

            Interfaces.IShortNode shortFunctionOrStudy;

            // Only the node kind differs between studies and functions; both get the same
            // parameters, position and text.
            if (isStudy)
            {
                shortFunctionOrStudy = new ShortNodeStudy();
                (shortFunctionOrStudy as ShortNodeStudy).Name = functionName;
            }
            else
            {
                shortFunctionOrStudy = new ShortNodeFunction();
                (shortFunctionOrStudy as ShortNodeFunction).Name = functionName;
            }

            // NameValue is not set here; each caller assigns it right after this returns.
            shortFunctionOrStudy.Parameters = parameterNodes;
            shortFunctionOrStudy.Position = functionExpressionUnit.Position;
            shortFunctionOrStudy.Definition = functionExpressionUnit.Definition;

            return shortFunctionOrStudy;
        }

        /// <summary>
        /// Attaches ".column" to a symbol or ".field" to a study. Nodes that cannot hold a member
        /// yield null, which drops them.
        /// </summary>
        private Interfaces.IShortNode ParseMemberExpression(Interfaces.IShortNode parentExpression)
        {
            Interfaces.IShortNode memberNode;
            ExpUnit expressionUnit;
            int savedPos;


            // A null parent also fails this test and yields null.
            if (!(parentExpression is Interfaces.IShortNodeWithMember))
                return null;

            savedPos = myPos;
            expressionUnit = GetNextExpressionUnit();


            // An exhausted stream returns null, not the parent; the end marker normally prevents
            // this.
            if (expressionUnit == null)
                return null;

            // Only a dot starts a member; any other unit rewinds the cursor below and leaves the
            // parent without a member.
            if (IsConst(expressionUnit, GrammarSymbolType.Dot))
            {
                // The reported position is one past the dot, where the missing member name should
                // be.
                int dotPosition = expressionUnit.Position + 1;

                // Reads the unit after the dot, which should hold the member name.
                expressionUnit = GetNextExpressionUnit();
                if (expressionUnit is ExpUnitName)
                {
                    // The member links back to its parent, and the parent's Member points to it,
                    // so either node can reach the other.
                    memberNode = new ShortNodeColumn();
                    (memberNode as ShortNodeColumn).Name = (expressionUnit as ExpUnitName).Name;
                    (memberNode as ShortNodeColumn).ParentNode = parentExpression;
                    memberNode.Definition = expressionUnit.Definition;
                    memberNode.Position = expressionUnit.Position;
                    memberNode.NameValue = ValueFactory.CreateColumnValue((expressionUnit as ExpUnitName).Name);
                    (parentExpression as Interfaces.IShortNodeWithMember).Member = memberNode;
                }
                else if (expressionUnit is ExpUnitUnfinished)
                {
                    // A partly typed member name after the dot is kept as an unfinished member,
                    // not as an error.
                    memberNode = new ShortNodeUnfinishedMember();
                    memberNode.Definition = expressionUnit.Definition;
                    memberNode.Position = expressionUnit.Position;
                    (memberNode as ShortNodeUnfinishedMember).ParentNode = parentExpression;
                    memberNode.NameValue = ValueFactory.CreateColumnValue((expressionUnit as ExpUnitUnfinished).Name);
                    (parentExpression as Interfaces.IShortNodeWithMember).Member = memberNode;
                }
                else
                {
                    // Steps back one unit so the token after the dot is left for the caller to
                    // handle.
                    myPos--;
                    // Only symbols and studies get an error member; for other member-holding nodes
                    // the dot is consumed and nothing is attached.
                    if (parentExpression is ShortNodeSymbol)
                    {
                        memberNode = new ShortNodeInvalidMember() { ErrorMessage = string.Format("Missing column for symbol: {0}", (parentExpression as ShortNodeSymbol).Name), Definition = string.Empty, Position = dotPosition, NameValue = ValueFactory.CreateEmptyValue() };
                        (memberNode as ShortNodeInvalidMember).ParentNode = parentExpression;
                        (parentExpression as Interfaces.IShortNodeWithMember).Member = memberNode;
                    }
                    else if (parentExpression is ShortNodeStudy)
                    {
                        memberNode = new ShortNodeInvalidMember() { ErrorMessage = string.Format("Missing output field for study: {0}", (parentExpression as ShortNodeStudy).Name), Definition = string.Empty, Position = dotPosition, NameValue = ValueFactory.CreateEmptyValue() };
                        (memberNode as ShortNodeInvalidMember).ParentNode = parentExpression;
                        (parentExpression as Interfaces.IShortNodeWithMember).Member = memberNode;
                    }
                }
            }
            else
            {
                // No dot follows, so the unit just read is given back to the levels above.
                myPos = savedPos;
            }
            // The parent, not the member, is returned, so the factor stays the symbol or study
            // with its member attached.
            return parentExpression;
        }

    }
}
