using System;
using System.Collections.Generic;
using System.Linq;
using JaltaZa.Implementation.ExpressionTokens;
using JaltaZa.Implementation.ExpressionUnits;
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ForwardCurves
{
    /// <summary>
    /// Holds one parse at a time: myFormulas, myPos and NodeStatistics are overwritten by each
    /// build. Nested parameter parses use a separate instance, which leaves this one's cursor where
    /// it was.
    /// </summary>
    public class FCNodeFactory
    {
        /// <summary>
        /// Classifies bare names and call names as reserved word, symbol, study or function. The
        /// same provider is passed to every nested factory created for parameters.
        /// </summary>
        private INameProvider myNameProvider;
        private Interfaces.ITokenizer myTokenizer;

        /// <summary>
        /// Set only by the two static creation methods; factories created inside CreateFunctionNode
        /// leave it false. It is read only in BuildExpression(string).
        /// </summary>
        private bool isChainExpression;

        /// <summary>
        /// Units of the current expression. After BuildExpression(ExpUnitRoot) the last entry is an
        /// ExpUnitEnd, which the parse levels use as the terminator.
        /// </summary>
        private ExpUnit[] myFormulas;
        /// <summary>
        /// Index of the next unit to read. GetNextExpressionUnit advances it, and each parse level
        /// saves it first and writes it back to undo a read that does not belong to that level.
        /// </summary>
        private int myPos;

        /// <summary>
        /// Private, so outside callers go through the creation methods; CreateFunctionNode calls it
        /// directly for parameter parsing.
        /// </summary>
        private FCNodeFactory(INameProvider nameProvider) { myNameProvider = nameProvider; }

        public static FCNodeFactory CreateForChainExpression(INameProvider nameProvider)
        {
          return new FCNodeFactory(nameProvider)
          {
            isChainExpression = true
          };
        }

        public static FCNodeFactory CreateForFCExpression(INameProvider nameProvider)
        {
          return new FCNodeFactory(nameProvider)
          {
            isChainExpression = false
          };
        }

        /// <summary>
        /// Replaced with a fresh instance at the start of every build. AllSymbols gathers symbol
        /// names and unfinished names as they are met, including those from parameter expressions.
        /// </summary>
        public FCNodeStatistics NodeStatistics { get; private set; }

        /// <summary>
        /// Tokenizes and parses the text into one unit, then dispatches on its kind. A root unit is
        /// built into a node tree, while invalid, empty and any other unit kind each produce a
        /// ShortNodeInvalid with its own message. Only the root branch can return a node that is
        /// not ShortNodeInvalid.
        /// </summary>
        public IShortNode BuildExpression(string expression)
        {
            NodeStatistics = new FCNodeStatistics();
            ExpressionTokens.Tokenizer tokenizer;

            if (isChainExpression)
            {
                tokenizer = new ExpressionTokens.Tokenizer(expression, true);
            }
            else
            {
                tokenizer = new ExpressionTokens.Tokenizer(expression, true);
            }

            var parser = new ExpressionUnits.ExpUnitParser(tokenizer.Tokenize(), 0, 0);
            var unit = parser.Parse();

            if (unit is ExpressionUnits.ExpUnitRoot unit1)
            {
                // Hands the root to the overload below, which adds the end marker and runs the
                // descent from the first unit.
                var node = BuildExpression(unit1);

                if (node == null)
                {
                    return new ShortNodeInvalid
                    {
                        ErrorMessage = "Expression is empty",
                        NameValue = ValueFactory.CreateEmptyValue(),
                        Definition = string.Empty,
                        Position = 0
                    };
                }

                return node;
            }
            else if (unit is ExpressionUnits.ExpUnitInvalid invalid)
            {
                // The invalid node copies the unit's text and position and wraps that text in an
                // invalid value.
                return new ShortNodeInvalid
                {
                    ErrorMessage = "Invalid Expression",
                    Definition = unit.Definition,
                    Position = unit.Position,
                    NameValue = ValueFactory.CreateInvalidValue(unit.Definition)
                };
            }
            else if (unit is ExpressionUnits.ExpUnitEmpty stUnit)
            {
                // An empty unit gets a prompt-style message and an empty value instead of an
                // invalid one.
                return new ShortNodeInvalid
                {
                    ErrorMessage = "Add symbol, study or formula...",
                    Definition = unit.Definition,
                    Position = unit.Position,
                    NameValue = ValueFactory.CreateEmptyValue()
                };
            }
            else
            {
                return new ShortNodeInvalid
                {
                    ErrorMessage = "Unexpected token",
                    Definition = unit.Definition,
                    Position = unit.Position,
                    NameValue = ValueFactory.CreateInvalidValue(unit.Definition)
                };
            }
        }

        /// <summary>
        /// Entry point when units are already parsed, and the one CreateFunctionNode uses for each
        /// root parameter. It makes sure the list ends with an ExpUnitEnd, copies it into
        /// myFormulas with ToArray and runs the descent from position 0.
        /// </summary>
        public IShortNode BuildExpression(ExpressionUnits.ExpUnitRoot rootExpression)
        {
            var unitsList = rootExpression.Formulas;
            // Reset here as well, because this overload is also called directly and on fresh
            // factories for parameters.
            NodeStatistics = new FCNodeStatistics();

            //Add the end of expression unit if not there.
            if(unitsList == null)
            {
                // A root without formulas is treated as an empty list; once the end marker is
                // added, this gives the one-entry array that BuildExpression() reports as empty.
                unitsList = new List<ExpressionUnits.ExpUnit>();
            }
            // The marker is added only when missing, so a list already ending in ExpUnitEnd does
            // not get a second one. Example: the units for a + 1 (name, plus, number) become four
            // entries with the end marker last.
            if (!(unitsList.LastOrDefault() is ExpressionUnits.ExpUnitEnd))
            {
                unitsList.Add(new ExpressionUnits.ExpUnitEnd());
            }

            myFormulas = unitsList.ToArray();
            return BuildExpression();
        }

        /// <summary>
        /// True only for a grammar-symbol unit of the requested type. A null unit or any other unit
        /// kind gives false, so callers can test a possibly null result of GetNextExpressionUnit
        /// directly.
        /// </summary>
        private bool IsConst(ExpressionUnits.ExpUnit expressionUnit, GrammarSymbolType symbolType)
        {
            if (expressionUnit is ExpressionUnits.ExpUnitGrammarSymbol
                && (expressionUnit as ExpressionUnits.ExpUnitGrammarSymbol).SymbolType == symbolType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Bounds-checked read: positions below 0 or past the last entry give null instead of
        /// throwing.
        /// </summary>
        private ExpressionUnits.ExpUnit GetExpressionUnit(int position)
        {
            if (position < 0 || position >= myFormulas.Count())
            {
                return null;
            }

            return myFormulas[position];
        }

        private ExpressionUnits.ExpUnit GetNextExpressionUnit()
        {
            // Post-increment: returns the unit at the current position and moves the cursor by one
            // even when the read is out of range and returns null. A caller that returns without
            // restoring therefore leaves the cursor past the end.
            return GetExpressionUnit(myPos++);
        }

        /// <summary>
        /// Runs one full parse from the start of myFormulas and never returns null: both an empty
        /// expression and a parse that yields null become ShortNodeInvalid.
        /// </summary>
        private IShortNode BuildExpression()
        {
            myPos = 0;

            // A single entry can only be the end marker added by the caller, so there was nothing
            // to parse.
            if (myFormulas.Count() == 1)
            {
                return new ShortNodeInvalid
                {
                    ErrorMessage = "Expression is empty",
                    NameValue = ValueFactory.CreateEmptyValue(),
                    Definition = string.Empty,
                    Position = 0
                };
            }

            IShortNode node = this.ParseRootExpression();
            if (node != null)
            {
                return node;
            }

            return new ShortNodeInvalid
            {
                ErrorMessage = "Invalid Expression",
                Definition = string.Empty,
                Position = 0,
                NameValue = ValueFactory.CreateEmptyValue()
            };
        }

        /// <summary>
        /// Parses one complete expression and then requires the very next unit to be the end
        /// marker, so leftover input is reported. Example: for the units name a, name b, end, the
        /// descent returns a and stops; the next unit is b, so the result is an invalid node
        /// pointing at b.
        /// </summary>
        private IShortNode ParseRootExpression()
        {
            IShortNode expression = ParseExpression();

            // Errors from below are returned untouched. A null result is not caught here; it falls
            // through to the end check, which then reports the unit where the parse stopped.
            if (expression is ShortNodeInvalid)
            {
                return expression;
            }

            ExpressionUnits.ExpUnit unit = GetNextExpressionUnit();

            if (unit == null)
            {
                // Reached only when the cursor has already moved past the end marker.
                return new ShortNodeInvalid
                {
                    ErrorMessage = "Expected end of expression",
                    NameValue = ValueFactory.CreateEmptyValue()
                };
            }
            else if (!(unit is ExpressionUnits.ExpUnitEnd))
            {
                return new ShortNodeInvalid
                {
                    Definition = unit.Definition,
                    ErrorMessage = "Invalid Expression",
                    Position = unit.Position,
                    NameValue = ValueFactory.CreateInvalidValue(unit.Definition)
                };
            }
            else
            {
                return expression;
            }
        }

        private IShortNode ParseExpression()
        {
            return ParseX();
        }

        private IShortNode ParseX()
        {
            return ParseConditionExpression();
        }

        /// <summary>
        /// Lowest precedence level: an or-expression, optionally followed by ? and : branches.
        /// </summary>
        private IShortNode ParseConditionExpression()
        {
            IShortNode leftExpression = ParseOrExpression();

            return ParseConditionOperatorExpression(leftExpression);
        }

        /// <summary>
        /// Builds the ternary left ? medium : right. Both branches are parsed with the full
        /// ParseExpression, so they may themselves be ternaries: a ? b : c ? d : e puts c ? d : e
        /// in the third slot. Without a question mark, the cursor is restored and the left side is
        /// returned as is.
        /// </summary>
        private IShortNode ParseConditionOperatorExpression(IShortNode leftExpression)
        {
            if (leftExpression == null)
            {
                return null;
            }

            int startPos = myPos;
            var unit = GetNextExpressionUnit();

            if (unit == null || !IsConst(unit, GrammarSymbolType.QuestionMark))
            {
                myPos = startPos;
                return leftExpression;
            }

            var definition = unit.Definition;

            var mediumExpression = ParseExpression();
            // A null or invalid middle branch rewinds to before the question mark and is passed up
            // unchanged.
            if (mediumExpression == null || mediumExpression is ShortNodeInvalid)
            {
                myPos = startPos;
                return mediumExpression;
            }

            unit = GetNextExpressionUnit();

            if (unit == null || !IsConst(unit, GrammarSymbolType.Collon))
            {
                // A missing colon rewinds to the question mark and returns null. At the top level,
                // ParseRootExpression then reads the question mark instead of the end marker and
                // reports it as Invalid Expression; a ? b ends this way.
                myPos = startPos;

                return null;
            }

            var rightExpression = ParseExpression();
            if (rightExpression == null || rightExpression is ShortNodeInvalid)
            {
                myPos = startPos;
                return rightExpression;
            }

            // Position is taken from the colon, because unit was reassigned to it, while
            // Definition and NameValue keep the question mark's text.
            var ternaryExpression =
                new ShortNodeTernary
                {
                    FirstNode = leftExpression,
                    SecondNode = mediumExpression,
                    ThirdNode = rightExpression,
                    Position = unit.Position,
                    Definition = definition,
                    NameValue = new ExpTokenValue(definition, ValueFactory.ConditionalOperatorType)
                };

            return ternaryExpression;
        }

        /// <summary>
        /// Or binds looser than and because its left operand comes from ParseAndExpression: a and b
        /// or c becomes (a and b) or c.
        /// </summary>
        private IShortNode ParseOrExpression()
        {
            IShortNode leftExpression = ParseAndExpression();

            return ParseOrListExpression(leftExpression);
        }

        /// <summary>
        /// Left-associative: "a or b or c" becomes ((a or b) or c) by recursing with the new node
        /// as the left side. Unlike the other levels, the right operand is parsed at relational
        /// level. An invalid right operand replaces the chain, and a null one rewinds the cursor.
        /// </summary>
        private IShortNode ParseOrListExpression(IShortNode leftExpression)
        {
            if (leftExpression == null)
            {
                return null;
            }

            int startPos = myPos;
            var unit = GetNextExpressionUnit();
            if (unit == null)
            {
                return null;
            }

            if (IsConst(unit, GrammarSymbolType.Or))
            {
                IShortNode rightExpression = ParseRelationExpression();
                if (rightExpression == null)
                {
                    myPos = startPos;
                    return leftExpression;
                }

                if (rightExpression is ShortNodeInvalid)
                {
                    return rightExpression;
                }
                var expr = new ShortNodeBinary
                {
                    LeftNode = leftExpression,
                    RightNode = rightExpression,
                    Definition = unit.Definition,
                    Position = unit.Position,
                    NameValue = new ExpTokenValue(unit.Definition, ValueFactory.OrType)
                };

                return ParseOrListExpression(expr);
            }
            else
            {
                myPos = startPos;
                return leftExpression;
            }
        }

        /// <summary>
        /// Operands come from the equality level, so a = b and c parses as (a = b) and c.
        /// </summary>
        private IShortNode ParseAndExpression()
        {
            IShortNode leftExpression = ParseEqualExpression();

            return ParseAndListExpression(leftExpression);
        }

        /// <summary>
        /// Left-associative like the or level: each new And node becomes the left side of the
        /// recursive call. A null right operand falls through to the rewind below, which also gives
        /// back the consumed and, while an invalid right operand replaces the whole chain.
        /// </summary>
        private IShortNode ParseAndListExpression(IShortNode leftExpression)
        {
            if (leftExpression == null)
            {
                return null;
            }

            int startPos = myPos;
            var unit = GetNextExpressionUnit();
            if (unit == null)
            {
                return null;
            }

            if (IsConst(unit, GrammarSymbolType.And))
            {
                var rExpression = ParseRelationExpression();

                if (rExpression != null)
                {
                    IShortNode rightExpression = rExpression;
                    if (rightExpression is ShortNodeInvalid)
                    {
                        return rightExpression;
                    }

                    var expr = new ShortNodeBinary
                    {
                        LeftNode = leftExpression,
                        RightNode = rightExpression,
                        Definition = unit.Definition,
                        Position = unit.Position,
                        NameValue = new ExpTokenValue(unit.Definition, ValueFactory.AndType)
                    };

                    return ParseAndListExpression(expr);
                }
            }

            myPos = startPos;
            return leftExpression;
        }

        private IShortNode ParseEqualExpression()
        {
            IShortNode leftExpression = ParseRelationExpression();

            return ParseEqualOperatorExpression(leftExpression);
        }

        /// <summary>
        /// Takes at most one = or &lt;&gt;: the binary node is returned directly without looking
        /// for another equality operator. Its right operand comes from the relational level, so a =
        /// b &lt; c gives a = (b &lt; c).
        /// </summary>
        private IShortNode ParseEqualOperatorExpression(IShortNode leftExpression)
        {
            if (leftExpression == null)
            {
                return null;
            }

            int startPos = myPos;
            var unit = GetNextExpressionUnit();

            if (unit == null)
            {
                myPos = startPos;
                return leftExpression;
            }

            if (IsConst(unit, GrammarSymbolType.Equals) || IsConst(unit, GrammarSymbolType.NotEquals))
            {
                var rExpression = ParseRelationExpression();
                if (rExpression != null)
                {
                    // Generic default; one of the two checks below always replaces it, because the
                    // enclosing condition admits only those two symbols.
                    var operatorType = ValueFactory.OperatorType;

                    if (IsConst(unit, GrammarSymbolType.Equals))
                    {
                        operatorType = ValueFactory.EqualsType;
                    }
                    else if (IsConst(unit, GrammarSymbolType.NotEquals))
                    {
                        operatorType = ValueFactory.NotEqualsType;
                    }

                    var expr = new ShortNodeBinary
                    {
                        LeftNode = leftExpression,
                        RightNode = rExpression,
                        Definition = unit.Definition,
                        Position = unit.Position,
                        NameValue = new ExpTokenValue(unit.Definition, operatorType)
                    };

                    return expr;
                }
            }

            myPos = startPos;
            return leftExpression;
        }

        private IShortNode ParseRelationExpression()
        {
            IShortNode leftExpression = ParseAdditionExpression();

            return ParseRelationOperatorExpression(leftExpression);
        }

        /// <summary>
        /// Right-associative: the right operand is parsed by a recursive ParseRelationExpression,
        /// so a &lt; b &lt; c becomes a &lt; (b &lt; c). The finished comparison is then handed to
        /// ParseAdditionListExpression, so a + or - still waiting would take the whole comparison
        /// as its left operand.
        /// </summary>
        private IShortNode ParseRelationOperatorExpression(IShortNode leftExpression)
        {
            if (leftExpression == null)
            {
                return null;
            }

            int startPos = myPos;
            var unit = GetNextExpressionUnit();

            if (unit == null)
            {
                myPos = startPos;
                return leftExpression;
            }

            if (IsConst(unit, GrammarSymbolType.GreaterEquals) || IsConst(unit, GrammarSymbolType.Greater)
                || IsConst(unit, GrammarSymbolType.LessEquals) || IsConst(unit, GrammarSymbolType.Less))
            {
                var rExpression = ParseRelationExpression();
                if (rExpression != null)
                {
                    var operatorType = ValueFactory.OperatorType;

                    if (IsConst(unit, GrammarSymbolType.GreaterEquals))
                    {
                        operatorType = ValueFactory.GreaterEqualType;
                    }
                    else if (IsConst(unit, GrammarSymbolType.Greater))
                    {
                        operatorType = ValueFactory.GreaterType;
                    }
                    else if (IsConst(unit, GrammarSymbolType.LessEquals))
                    {
                        operatorType = ValueFactory.LessEqualType;
                    }
                    else if (IsConst(unit, GrammarSymbolType.Less))
                    {
                        operatorType = ValueFactory.LessType;
                    }

                    var expr = new ShortNodeBinary
                    {
                        LeftNode = leftExpression,
                        RightNode = rExpression,
                        Definition = unit.Definition,
                        Position = unit.Position,
                        NameValue = new ExpTokenValue(unit.Definition, operatorType)
                    };

                    return ParseAdditionListExpression(expr);
                }
            }

            myPos = startPos;
            return leftExpression;
        }

        /// <summary>
        /// Operands come from the multiplication level, so a + b * c becomes a + (b * c).
        /// </summary>
        private IShortNode ParseAdditionExpression()
        {
            IShortNode leftExpression = ParseMultiplicationExpression();

            return ParseAdditionListExpression(leftExpression);
        }

        /// <summary>
        /// Left-associative: a - b - c becomes (a - b) - c, since each new node is fed back as the
        /// left side. A null right operand restores the cursor to before the operator and returns
        /// the left side.
        /// </summary>
        private IShortNode ParseAdditionListExpression(IShortNode leftExpression)
        {
            if (leftExpression == null)
            {
                return null;
            }

            int startPos = myPos;
            var unit = GetNextExpressionUnit();
            if (unit == null)
            {
                return leftExpression;
            }

            if (IsConst(unit, GrammarSymbolType.Plus) || IsConst(unit, GrammarSymbolType.Minus))
            {
                var rExpression = ParseMultiplicationExpression();

                if (rExpression != null)
                {
                    var operatorType = ValueFactory.OperatorType;

                    if (IsConst(unit, GrammarSymbolType.Plus))
                    {
                        operatorType = ValueFactory.PlusType;
                    }
                    else if (IsConst(unit, GrammarSymbolType.Minus))
                    {
                        operatorType = ValueFactory.MinusType;
                    }

                    var expr = new ShortNodeBinary
                    {
                        LeftNode = leftExpression,
                        RightNode = rExpression,
                        Definition = unit.Definition,
                        Position = unit.Position,
                        NameValue = new ExpTokenValue(unit.Definition, operatorType)
                    };

                    return ParseAdditionListExpression(expr);
                }
            }

            myPos = startPos;
            return leftExpression;
        }

        /// <summary>
        /// Operands come from the unary level, so prefix signs bind tighter than * and /: - a * b
        /// becomes (- a) * b.
        /// </summary>
        private IShortNode ParseMultiplicationExpression()
        {
            IShortNode leftExpression = ParseUnaryExpression();

            return ParseMultiplicationListExpression(leftExpression);
        }

        /// <summary>
        /// Same left-associative shape as the additive level: a / b * c becomes (a / b) * c.
        /// </summary>
        private IShortNode ParseMultiplicationListExpression(IShortNode leftExpression)
        {
            if (leftExpression == null)
            {
                return null;
            }

            int startPos = myPos;
            var unit = GetNextExpressionUnit();
            if (unit == null)
            {
                return leftExpression;
            }

            if (IsConst(unit, GrammarSymbolType.Multiply) || IsConst(unit, GrammarSymbolType.Divide))
            {
                var rExpression = ParseUnaryExpression();

                if (rExpression != null)
                {
                    var operatorType = ValueFactory.OperatorType;

                    if (IsConst(unit, GrammarSymbolType.Multiply))
                    {
                        operatorType = ValueFactory.MultiplyType;
                    }
                    else if (IsConst(unit, GrammarSymbolType.Divide))
                    {
                        operatorType = ValueFactory.DivideType;
                    }

                    var expr = new ShortNodeBinary
                    {
                        LeftNode = leftExpression,
                        RightNode = rExpression,
                        Definition = unit.Definition,
                        Position = unit.Position,
                        NameValue = new ExpTokenValue(unit.Definition, operatorType)
                    };

                    return ParseMultiplicationListExpression(expr);
                }
            }

            myPos = startPos;
            return leftExpression;
        }

        /// <summary>
        /// Prefix +, - and Not can be stacked ("- - x"), and each one wraps the next unary
        /// expression. The inner if/else chain in each branch always picks that branch's own
        /// operator. If the child is null, the cursor is rewound and null is returned.
        /// </summary>
        private IShortNode ParseUnaryExpression()
        {
            int startPos = myPos;
            var unit = GetNextExpressionUnit();
            if (unit == null)
            {
                return null;
            }
            else if (IsConst(unit, GrammarSymbolType.Plus))
            {
                var child = ParseUnaryExpression();
                if (child == null)
                {
                    myPos = startPos;
                    // The rewind also gives back the prefix sign, so the caller sees it
                    // unconsumed.
                    return null;
                }
                if (child is ShortNodeInvalid)
                {
                    return child;
                }

                var operatorType = ValueFactory.OperatorType;

                if (IsConst(unit, GrammarSymbolType.Plus))
                {
                    operatorType = ValueFactory.PlusType;
                }
                else if (IsConst(unit, GrammarSymbolType.Minus))
                {
                    operatorType = ValueFactory.MinusType;
                }
                else if (IsConst(unit, GrammarSymbolType.Not))
                {
                    operatorType = ValueFactory.NotType;
                }

                var expr = new ShortNodeUnary
                {
                    ChildNode = child,
                    Definition = unit.Definition,
                    Position = unit.Position,
                    NameValue = new ExpTokenValue(unit.Definition, operatorType)
                };

                return expr;
            }
            else if (IsConst(unit, GrammarSymbolType.Minus))
            {
                var child = ParseUnaryExpression();
                if (child == null)
                {
                    myPos = startPos;
                    return null;
                }
                if (child is ShortNodeInvalid)
                {
                    return child;
                }

                var operatorType = ValueFactory.OperatorType;

                if (IsConst(unit, GrammarSymbolType.Plus))
                {
                    operatorType = ValueFactory.PlusType;
                }
                else if (IsConst(unit, GrammarSymbolType.Minus))
                {
                    operatorType = ValueFactory.MinusType;
                }
                else if (IsConst(unit, GrammarSymbolType.Not))
                {
                    operatorType = ValueFactory.NotType;
                }

                var expr = new ShortNodeUnary
                {
                    ChildNode = child,
                    Definition = unit.Definition,
                    Position = unit.Position,
                    NameValue = new ExpTokenValue(unit.Definition, operatorType)
                };

                return expr;
            }
            else if (IsConst(unit, GrammarSymbolType.Not))
            {
                var child = ParseUnaryExpression();
                if (child == null)
                {
                    myPos = startPos;
                    return null;
                }
                if (child is ShortNodeInvalid)
                {
                    return child;
                }

                var operatorType = ValueFactory.OperatorType;

                if (IsConst(unit, GrammarSymbolType.Plus))
                {
                    operatorType = ValueFactory.PlusType;
                }
                else if (IsConst(unit, GrammarSymbolType.Minus))
                {
                    operatorType = ValueFactory.MinusType;
                }
                else if (IsConst(unit, GrammarSymbolType.Not))
                {
                    operatorType = ValueFactory.NotType;
                }

                var expr = new ShortNodeUnary
                {
                    ChildNode = child,
                    Definition = unit.Definition,
                    Position = unit.Position,
                    NameValue = new ExpTokenValue(unit.Definition, operatorType)
                };

                return expr;
            }

            // No prefix operator: rewind so the factor level reads the same unit again.
            myPos = startPos;
            return ParseFactorExpression();
        }

        /// <summary>
        /// Reads a single operand unit and turns it into a leaf, call or parenthesized node. Units
        /// that cannot start an operand are pushed back and null is returned, so the level above
        /// decides what to report.
        /// </summary>
        private IShortNode ParseFactorExpression()
        {
            IShortNode node;
            int startPos = myPos;
            var unit = GetNextExpressionUnit();
            if (unit == null)
            {
                return null;
            }

            if (IsConst(unit, GrammarSymbolType.OpenParenthesis))
            {
                // Parentheses restart at the lowest precedence level, so any expression, a ternary
                // included, may appear inside.
                node = ParseExpression();
                if (node is ShortNodeInvalid)
                {
                    return node;
                }
                else if (node != null)
                {
                    unit = GetNextExpressionUnit();
                    // Example: for ( a, the inner parse returns a and the next unit is the end
                    // marker, so this method returns Missing ) at the end marker's position.
                    if (IsConst(unit, GrammarSymbolType.ClosedParenthesis))
                    {
                        return node;
                    }

                    if (unit is ExpressionUnits.ExpUnitEnd)
                    {
                        return new ShortNodeInvalid
                        {
                            ErrorMessage = "Missing )",
                            Position = unit.Position,
                            NameValue = ValueFactory.CreateEmptyValue()
                        };
                    }
                    else
                    {
                        return new ShortNodeInvalid
                        {
                            ErrorMessage = "Invalid Expression",
                            Definition = unit.Definition,
                            Position = unit.Position,
                            NameValue = ValueFactory.CreateInvalidValue(unit.Definition)
                        };
                    }
                }
                else
                {
                    // Reached when nothing inside parses, as in ( ): the factor level pushes back
                    // the ) and returns null. The error reuses the opening parenthesis's text and
                    // position because unit was not reassigned.
                    return new ShortNodeInvalid
                    {
                        Definition = unit.Definition,
                        ErrorMessage = "Invalid expression",
                        Position = unit.Position,
                        NameValue = ValueFactory.CreateEmptyValue()
                    };
                }
            }
            else if (unit is ExpressionUnits.ExpUnitEnd)
            {
                // An operand was required, but only the end marker remained.
                return new ShortNodeInvalid
                {
                    ErrorMessage = "Unfinished Expression",
                    Position = unit.Position,
                    NameValue = ValueFactory.CreateEmptyValue()
                };
            }

            if (unit is ExpressionUnits.ExpUnitUnfinished unfinished)
            {
                // An unfinished unit still yields a node, with an undefined value, and its name is
                // counted among the symbols.
                node = new ShortNodeUnfinishedFactor();
                node.Definition = unit.Definition;
                node.Position = unit.Position;
                node.NameValue = ValueFactory.CreateUndefinedValue((unit as ExpressionUnits.ExpUnitUnfinished).Name);
                NodeStatistics.AllSymbols.Add((unit as ExpressionUnits.ExpUnitUnfinished).Name);

                return node;
            }
            else if (unit is ExpressionUnits.ExpUnitEmpty)
            {
                node = new ShortNodeEmpty();
                node.Definition = unit.Definition;
                node.Position = unit.Position;
                node.NameValue = ValueFactory.CreateEmptyValue();

                return node;
            }
            else if (unit is ExpressionUnits.ExpUnitName name)
            {
                string nm = (unit as ExpressionUnits.ExpUnitName).Name;

                // Reserved words are checked first, so a name the provider reports as both
                // reserved and a symbol becomes a reserved-word node.
                if (myNameProvider.IsReservedWord(nm))
                {
                    node = new ShortNodeReservedWord();
                    node.Definition = unit.Definition;
                    (node as ShortNodeReservedWord).Name = nm;
                    node.Position = unit.Position;
                    node.NameValue = ValueFactory.CreateReservedWordValue(nm);
                }
                else if (myNameProvider.IsSymbol(nm))
                {
                    NodeStatistics.AllSymbols.Add(nm);
                    // A symbol name containing ! gets the forward-curve node type. The as-cast to
                    // ShortNodeSymbol below must succeed for both types, or the Name assignment
                    // would dereference null.
                    if (nm.Contains("!"))
                    {
                        node = new ShortNodeForwardCurve();
                    }
                    else
                    {
                        node = new ShortNodeSymbol();
                    }

                    node.Definition = unit.Definition;
                    (node as ShortNodeSymbol).Name = nm;
                    node.Position = unit.Position;
                    node.NameValue = ValueFactory.CreateSymbolValue(nm);
                    // node is replaced by the result, which is the same node with a member
                    // attached when a dot follows, unless the member parse returns null.
                    node = ParseMemberExpression(node as ShortNodeSymbol);
                }
                else
                {
                    // Neither reserved nor a symbol: kept as a plain name node, with no member
                    // parsing and no entry in the statistics.
                    node = new ShortNodeName();
                    node.Definition = unit.Definition;
                    node.Position = unit.Position;
                    (node as ShortNodeName).Name = nm;
                    node.NameValue = ValueFactory.CreateNameValue(nm);
                }

                return node;
            }
            else if (unit is ExpressionUnits.ExpUnitFunction)
            {
                string fn = (unit as ExpressionUnits.ExpUnitFunction).Name;
                // Studies are checked before functions, and only studies may carry a .field member
                // afterwards.
                if (myNameProvider.IsStudy(fn))
                {
                    var fnUnit = unit as ExpressionUnits.ExpUnitFunction;

                    node = CreateFunctionNode(fnUnit, isStudy: true);
                    node.Definition = unit.Definition;
                    node.Position = unit.Position;
                    node.NameValue = ValueFactory.CreateStudyValue(fn);
                    node = ParseMemberExpression(node as ShortNodeStudy);

                    return node;
                }
                else if (myNameProvider.IsFunction(fn))
                {
                    var fnUnit = unit as ExpressionUnits.ExpUnitFunction;

                    node = CreateFunctionNode(fnUnit, isStudy: false);
                    node.Definition = unit.Definition;
                    node.Position = unit.Position;
                    node.NameValue = ValueFactory.CreateFunctionValue(fn);

                    return node;
                }
                else
                {
                    // Unknown call names are errors here, unlike unknown bare names, which become
                    // plain name nodes.
                    return new ShortNodeInvalid
                    {
                        ErrorMessage = string.Format("Study or function '{0}' doesn't exist", fn),
                        Definition = unit.Definition,
                        Position = unit.Position,
                        NameValue = ValueFactory.CreateInvalidValue(unit.Definition)
                    };
                }
            }
            else if (unit is ExpressionUnits.ExpUnitNumeric)
            {
                node = new ShortNodeNumber();
                node.Definition = unit.Definition;
                node.Position = unit.Position;
                // The numeric value is built from the unit's source text.
                node.NameValue = ValueFactory.CreateNumericValue(unit.Definition);

                return node;
            }

            // Any other unit, such as an operator or a closing parenthesis, is pushed back so the
            // calling level can match it.
            myPos = startPos;
            return null;
        }

        /// <summary>
        /// Builds every parameter before the node. Root parameters get their own factory instance,
        /// with its own units and cursor, so this factory's position is untouched; their symbols
        /// are merged into this NodeStatistics. The first invalid parameter is returned in place of
        /// the whole call, and the node's NameValue is left for the caller to set.
        /// </summary>
        private IShortNode CreateFunctionNode(ExpressionUnits.ExpUnitFunction functionExpressionUnit, bool isStudy)
        {
            string fn = functionExpressionUnit.Name;
            List<ExpressionUnits.ExpUnit> parameterUnits = functionExpressionUnit.Parameters.ToList<ExpressionUnits.ExpUnit>();
            IShortNode[] parameters = new IShortNode[parameterUnits.Count];

            for (var i = 0; i < parameterUnits.Count; i++)
            {
                ExpressionUnits.ExpUnit unit = parameterUnits[i];

                if (unit is ExpressionUnits.ExpUnitRoot)
                {
                    var formulaFactory = new FCNodeFactory(myNameProvider);
                    var node = formulaFactory.BuildExpression(unit as ExpressionUnits.ExpUnitRoot);
                    // Copy Symbols from Argument parameters
                    NodeStatistics.AllSymbols.AddRange(formulaFactory.NodeStatistics.AllSymbols);

                    // Symbols were merged above before this check, so an invalid parameter still
                    // adds its symbols.
                    if (node is ShortNodeInvalid)
                    {
                        return node;
                    }

                    parameters.SetValue(node, i);
                }
                else if (unit is ExpressionUnits.ExpUnitEmpty)
                {
                    // An empty parameter gets a placeholder node so later parameters keep their
                    // index. Units of any other kind leave their slot null, as the array starts
                    // filled with nulls.
                    parameters.SetValue(new ShortNodeEmpty(), i);
                }
                else if (unit is ExpressionUnits.ExpUnitInvalid)
                {
                    return new ShortNodeInvalid
                    {
                        ErrorMessage = "Invalid Parameter",
                        Definition = unit.Definition,
                        Position = unit.Position,
                        NameValue = ValueFactory.CreateInvalidValue(unit.Definition)
                    };
                }
            }

            IShortNode node1;

            if (isStudy)
            {
                node1 = new ShortNodeStudy();
                (node1 as ShortNodeStudy).Name = fn;
            }
            else
            {
                node1 = new ShortNodeFunction();
                (node1 as ShortNodeFunction).Name = fn;
            }

            node1.Parameters = parameters;
            node1.Position = functionExpressionUnit.Position;
            node1.Definition = functionExpressionUnit.Definition;

            return node1;
        }

        /// <summary>
        /// Looks for .name after a symbol or study. A dot followed by a name or unfinished unit
        /// creates a member node linked both ways, through ParentNode and the parent's Member.
        /// Without a dot, the cursor is restored. The parent is returned in these cases; the result
        /// is null only when the parent has no member slot or no unit can be read.
        /// </summary>
        private IShortNode ParseMemberExpression(IShortNode parentExpression)
        {
            if (!(parentExpression is IShortNodeWithMember))
            {
                return null;
            }

            IShortNode node;
            int startPos = myPos;
            var unit = GetNextExpressionUnit();

            if (unit == null)
            {
                return null;
            }

            if (IsConst(unit, GrammarSymbolType.Dot))
            {
                // The error position sits one past the dot: a dot at position 5 gives 6.
                int memberPosition = unit.Position + 1; //'.' = 1 here

                unit = GetNextExpressionUnit();
                if (unit is ExpressionUnits.ExpUnitName name)
                {
                    node = new ShortNodeColumn();
                    (node as ShortNodeColumn).Name = (unit as ExpressionUnits.ExpUnitName).Name;
                    (node as ShortNodeColumn).ParentNode = parentExpression;
                    node.Definition = unit.Definition;
                    node.Position = unit.Position;
                    node.NameValue = ValueFactory.CreateColumnValue((unit as ExpressionUnits.ExpUnitName).Name);
                    (parentExpression as IShortNodeWithMember).Member = node;
                }
                else if (unit is ExpressionUnits.ExpUnitUnfinished)
                {
                    // An unfinished member name still produces a member node linked to its parent.
                    node = new ShortNodeUnfinishedMember();
                    node.Definition = unit.Definition;
                    node.Position = unit.Position;
                    (node as ShortNodeUnfinishedMember).ParentNode = parentExpression;
                    node.NameValue = ValueFactory.CreateColumnValue((unit as ExpressionUnits.ExpUnitName).Name);
                    (parentExpression as IShortNodeWithMember).Member = node;
                }
                else
                {
                    // Steps back over the unit that followed the dot, often the end marker, so the
                    // levels above still see it; the dot itself stays consumed.
                    myPos--;
                    // Only symbol and study parents get an invalid member; any other parent is
                    // returned with nothing attached.
                    if (parentExpression is ShortNodeSymbol)
                    {
                        node = new ShortNodeInvalidMember
                        {
                            ErrorMessage = string.Format("Missing column for symbol: {0}",
                                (parentExpression as ShortNodeSymbol).Name),
                            Definition = string.Empty,
                            Position = memberPosition,
                            NameValue = ValueFactory.CreateEmptyValue()
                        };
                        (node as ShortNodeInvalidMember).ParentNode = parentExpression;

                        (parentExpression as IShortNodeWithMember).Member = node;
                    }
                    else if (parentExpression is ShortNodeStudy)
                    {
                        node = new ShortNodeInvalidMember
                        {
                            ErrorMessage = string.Format("Missing output field for study: {0}",
                                (parentExpression as ShortNodeStudy).Name),
                            Definition = string.Empty,
                            Position = memberPosition,
                            NameValue = ValueFactory.CreateEmptyValue()
                        };
                        (node as ShortNodeInvalidMember).ParentNode = parentExpression;

                        (parentExpression as IShortNodeWithMember).Member = node;
                    }
                }
            }
            else
            {
                // No dot: undo the read so the caller sees the operator or end marker.
                myPos = startPos;
            }

            return parentExpression;
        }
    }
}
