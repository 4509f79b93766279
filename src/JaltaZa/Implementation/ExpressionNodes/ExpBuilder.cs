/*
 * Turns an expression string into a tree of IExpNode objects by recursive descent over the units
 * produced by Tokenizer and ExpUnitParser. Each precedence level, from the ternary ?: down through
 * or, and, equality, relation, addition, multiplication, unary and factor, gets its operands from
 * the next tighter level. Each level builds its node from a function that it looks up by an
 * operator name such as "Add" in the factory's Functions. Before creating a node, the builder asks
 * the factory's NodeManager for an existing node with the same text, and on a hit it disposes the
 * operands it has just parsed. The unit array and the cursor myPos are shared by all parse
 * methods, which rewind the cursor whenever they decline a token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JaltaZa.Implementation.ExpressionTokens;
using JaltaZa.Implementation.ExpressionUnits;
using JaltaZa.Interfaces;

namespace JaltaZa.Implementation.ExpressionNodes
{
    /// <summary>
    /// One instance holds the parse state of one unit list at a time, so nested parameter lists are
    /// built by separate instances (see CreateFunctionNode).
    /// </summary>
    public class ExpBuilder
    {
        /// <summary>
        /// Supplies the operator functions through Functions and the text-keyed node store through
        /// NodeManager.
        /// </summary>
        private ExpNodeFactory myParentFactory;
        /// <summary>
        /// Units being parsed; BuildExpression(ExpUnitRoot) fills it and makes sure it ends with an
        /// ExpUnitEnd sentinel.
        /// </summary>
        ExpUnit[] myFormulas;
        /// <summary>
        /// Index of the next unit to read; GetNextExpressionUnit advances it, and each parse method
        /// saves and restores it to undo a lookahead.
        /// </summary>
        private int myPos;
        // Nodes are cached by their text; a bracketed group keeps its brackets in the text that the
        // nodes built on it are keyed on, so "(1+2)*3" does not share the node of "1+2*3".
        readonly Dictionary<IExpNode, string> myGroupTexts = new Dictionary<IExpNode, string>();
        /// <summary>
        /// Gives the text to use when a node becomes an operand of a larger definition: the
        /// bracketed form recorded by ParseFactorExpression if there is one, otherwise the node's
        /// own Definition.
        /// </summary>
        string TextOf(IExpNode node) => myGroupTexts.TryGetValue(node, out var text) ? text : node.Definition;

        public ExpBuilder(ExpNodeFactory factory)
        {
            myParentFactory = factory;
        }

        /// <summary>
        /// Entry point for raw text: tokenizes it and parses it into units, then builds nodes only
        /// when the parser yields an ExpUnitRoot. An invalid unit keeps its Definition in the error
        /// node, and any other unit kind becomes "Unexpected token".
        /// </summary>
        public IExpNode BuildExpression(string expression)
        {
            Tokenizer tokenizer = new Tokenizer(expression, false);
            ExpUnitParser parser = new ExpUnitParser(tokenizer.Tokenize(), 0, 0);
            ExpUnit expressionUnit = parser.Parse();

            if (expressionUnit is ExpUnitRoot)
            {
                var result = BuildExpression(expressionUnit as ExpUnitRoot);
                if (result == null)
                {
                    return new ExpNodeInvalid() { ErrorMessage = "Expression is empty" };
                }
                return result;
            }
            else if (expressionUnit is ExpUnitInvalid)
            {
                return new ExpNodeInvalid() { ErrorMessage = "Invalid Expression", Definition = expressionUnit.Definition };
            }
            else
            {
                return new ExpNodeInvalid() { ErrorMessage = "Unexpected token" };
            }

        }

        /// <summary>
        /// Builds from units that are already parsed; a node already stored under the whole root's
        /// Definition is returned without reparsing.
        /// </summary>
        public IExpNode BuildExpression(ExpUnitRoot rootExpression)
        {
            var units = rootExpression.Formulas;
            IExpNode cacheNode = myParentFactory.NodeManager.GetExpressionNode(rootExpression.Definition);

            if (cacheNode != null)
            {
                return cacheNode;
            }

            // A root with no formula list is treated as empty; once the sentinel is added, this
            // gives the "Expression is empty" result in BuildExpression().
            if (units == null)
            {
                units = new List<ExpUnit>();
            }

            // ParseRootExpression needs the last unit to be an ExpUnitEnd, so one with empty text
            // is appended when the list does not already end with one.
            if (units.LastOrDefault() is ExpUnitEnd == false)
            {
                units.Add(new ExpUnitEnd() { Definition = string.Empty });
            }

            // Replaces any earlier unit array, so the builder parses one list at a time.
            myFormulas = units.ToArray();
            IExpNode expressioNode = BuildExpression();

            return expressioNode;
        }

        /// <summary>
        /// True only for a grammar-symbol unit of the given symbol type; any other unit kind, and
        /// null, give false.
        /// </summary>
        bool IsConst(ExpUnit expressionUnit, GrammarSymbolType symbolType)
        {
            if (expressionUnit is ExpUnitGrammarSymbol && (expressionUnit as ExpUnitGrammarSymbol).SymbolType == symbolType)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Out-of-range positions give null instead of throwing, so reading past the last unit
        /// shows up to callers as a missing token.
        /// </summary>
        ExpUnit GetExpressionUnit(int position)
        {
            if (position < 0 || position >= myFormulas.Count())
            {
                return null;
            }
            return myFormulas[position];
        }

        /// <summary>
        /// Post-increment: returns the unit at myPos and then moves past it, so a caller that saved
        /// myPos beforehand can rewind by one unit.
        /// </summary>
        ExpUnit GetNextExpressionUnit()
        {
            return GetExpressionUnit(myPos++);
        }

        IExpNode BuildExpression()
        {
            // Resets the cursor so each build starts at the first unit.
            myPos = 0;

            // A single unit can only be the ExpUnitEnd sentinel, so there is nothing to parse.
            if (myFormulas.Count() == 1)
            {
                return new ExpNodeInvalid() { ErrorMessage = "Expression is empty" };
            }

            IExpNode expression;

            // Any null that comes back from the descent is turned into an ExpNodeInvalid without a
            // message.
            if ((expression = ParseRootExpression()) != null)
            {
                return expression;
            }

            return new ExpNodeInvalid();
        }

        /// <summary>
        /// Parses one full expression and then requires the very next unit to be the ExpUnitEnd
        /// sentinel. The parse methods rewind over tokens they could not use, so a leftover token
        /// such as a stray ")" is the unit read here, and its text is named in the error.
        /// </summary>
        IExpNode ParseRootExpression()
        {
            IExpNode expression = ParseExpression();

            if(expression is ExpNodeInvalid)
            {
                return expression;
            }

            //We expect an ExpUnitEnd to be the last thing in an expression
            ExpUnit lastExpUnit = GetNextExpressionUnit();
            // Null means there was no unit left after the parsed expression.
            if (lastExpUnit == null)
            {
                return new ExpNodeInvalid() { ErrorMessage = "Expected end of expression" };
            }
            else if (lastExpUnit is ExpUnitEnd == false)
            {
                return new ExpNodeInvalid() { Definition = lastExpUnit.Definition, ErrorMessage = "Invalid Expression" };
            }
            return expression;
        }

        /// <summary>
        /// ParseExpression and ParseX both go straight to the ternary level, the loosest one;
        /// bracketed groups and the ?: branches recurse into it.
        /// </summary>
        IExpNode ParseExpression()
        {
            return ParseX();
        }

        IExpNode ParseX()
        {
            return ParseConditionExpression();
        }

        /// <summary>
        /// Parses the condition at the or level and hands it to ParseConditionOperatorExpression,
        /// which returns it unchanged when no ? follows.
        /// </summary>
        IExpNode ParseConditionExpression()
        {
            IExpNode expression = ParseOrExpression();

            if(expression is ExpNodeInvalid)
            {
                return expression;
            }

            return ParseConditionOperatorExpression(expression);
        }

        /// <summary>
        /// After a condition, a ? must be followed by a middle expression, a colon and a right
        /// expression, and the three nodes become the arguments of the "If" function. Both branches
        /// are full expressions, so a?b:c?d:e nests as a?b:(c?d:e).
        /// </summary>
        IExpNode ParseConditionOperatorExpression(IExpNode leftExpression)
        {
            IExpNode expression;
            // Saved so the cursor can go back to the unit after the condition when the ternary
            // form does not apply.
            int restorePos = myPos;
            var nextToken = GetNextExpressionUnit();

            //Since we are expecting a condition operator, the next token has to be defined
            if (nextToken != null && IsConst(nextToken, GrammarSymbolType.QuestionMark))
            {
                var middleExpression = ParseExpression();

                if (middleExpression == null)
                {
                    return new ExpNodeInvalid() { Definition = nextToken.Definition, ErrorMessage = "Invalid expression" };
                }

                nextToken = GetNextExpressionUnit();
                if (nextToken != null && IsConst(nextToken, GrammarSymbolType.Collon))
                {
                    var rightExpression = ParseExpression();

                    if(rightExpression == null)
                    {
                        return new ExpNodeInvalid() { Definition = nextToken.Definition, ErrorMessage = "Invalid expression" };
                    }

                    string definition = TextOf(leftExpression) + nextToken.Definition + TextOf(middleExpression) + ":" + TextOf(rightExpression);

                    // Looks up the combined text; on a hit the stored node is reused and the three
                    // operands built here are disposed below.
                    expression = myParentFactory.NodeManager.GetExpressionNode(definition);
                    if (expression == null)
                    {
                        string name = string.Empty;

                        name = "If";

                        IExpFunction function = myParentFactory.Functions.Get(name);

                        if(function != null)
                        {
                            expression = function.Create(new IExpNode[] { leftExpression, middleExpression, rightExpression });
                            expression.Definition = definition;
                            // A plain ExpNode result is replaced by the proxy that NodeManager
                            // creates for it; other IExpNode kinds are returned as created. The
                            // other levels below do the same.
                            if (expression is ExpNode) { expression = myParentFactory.NodeManager.CreateProxyExpressionNode(expression as ExpNode); }
                        }
                        else
                        {
                            return new ExpNodeInvalid() { ErrorMessage = "Function doesn't exist", Definition = nextToken.Definition };
                        }

                    }
                    else
                    {
                        // The stored node already holds its own operands, so the ones parsed here
                        // are released.
                        leftExpression.Dispose();
                        middleExpression.Dispose();
                        rightExpression.Dispose();
                    }

                    return expression;
                }
                else
                {
                    // Without a colon the cursor goes back to the ? and null is returned, so the
                    // caller treats the ternary as not parsed.
                    myPos = restorePos;
                    return null;
                }
            }
            else
            {
                // No ? follows, so the unit just read is put back and the condition itself is the
                // result.
                myPos = restorePos;
                return leftExpression;
            }
        }

        /// <summary>
        /// Or binds more loosely than and: its operands come from ParseAndExpression, and the list
        /// continues for as long as Or symbols follow.
        /// </summary>
        IExpNode ParseOrExpression()
        {
            IExpNode expression = ParseAndExpression();

            if(expression is ExpNodeInvalid)
            {
                return expression;
            }

            return ParseOrListExpression(expression);
        }

        /// <summary>
        /// Builds a left-associative chain by recursing with the new node as the left side: for x
        /// Or y Or z the first pass builds Or(x, y), and the recursive call then builds Or(Or(x,
        /// y), z).
        /// </summary>
        IExpNode ParseOrListExpression(IExpNode leftExpression)
        {
            if (leftExpression == null) { return null; }

            IExpNode expression;
            int restorePos = myPos;
            var nextToken = GetNextExpressionUnit();

            if (nextToken == null)
            {
                return null;
            }
            else if (IsConst(nextToken, GrammarSymbolType.Or))
            {
                var rightExpression = ParseAndExpression();

                // An invalid right operand ends the whole chain with that error.
                if (rightExpression is ExpNodeInvalid) { return rightExpression; }

                if (rightExpression != null)
                {
                    // The node's text joins the operands' texts around the operator's own text, so
                    // equal source text maps to one stored node.
                    string definition = TextOf(leftExpression) + nextToken.Definition + TextOf(rightExpression);

                    expression = myParentFactory.NodeManager.GetExpressionNode(definition);
                    if (expression == null)
                    {
                        string name = string.Empty;

                        name = "Or";

                        IExpFunction function = myParentFactory.Functions.Get(name);

                        if (function != null)
                        {
                            expression = function.Create(new IExpNode[] { leftExpression, rightExpression });
                            expression.Definition = definition;
                            if (expression is ExpNode) { expression = myParentFactory.NodeManager.CreateProxyExpressionNode(expression as ExpNode); }
                        }
                        else
                        {
                            return new ExpNodeInvalid() { ErrorMessage = "Function doesn't exist", Definition = nextToken.Definition };
                        }

                    }
                    else
                    {
                        leftExpression.Dispose();
                        rightExpression.Dispose();
                    }

                    return ParseOrListExpression(expression);
                }
            }

            // Reached when the next unit is not Or or when no right operand could be parsed; the
            // cursor goes back so the caller sees that unit again.
            myPos = restorePos;
            return leftExpression;
        }

        /// <summary>
        /// And level, with equality expressions as the first operand.
        /// </summary>
        IExpNode ParseAndExpression()
        {
            IExpNode expression = ParseEqualExpression();

            if(expression is ExpNodeInvalid)
            {
                return expression;
            }

            return ParseAndListExpression(expression);
        }

        /// <summary>
        /// Same left-associative chaining as the or list, with "And" as the function; here the
        /// right operand is parsed with ParseRelationExpression.
        /// </summary>
        IExpNode ParseAndListExpression(IExpNode leftExpression)
        {
            if (leftExpression == null) { return null; }

            IExpNode expression;
            int restorePos = myPos;

            var nextToken = GetNextExpressionUnit();
            if (nextToken == null)
            {
                return null;
            }
            else if (IsConst(nextToken, GrammarSymbolType.And))
            {
                var rightExpression = ParseRelationExpression();

                if (rightExpression is ExpNodeInvalid) { return rightExpression; }

                if (rightExpression != null)
                {
                    string definition = TextOf(leftExpression) + nextToken.Definition + TextOf(rightExpression);

                    expression = myParentFactory.NodeManager.GetExpressionNode(definition);
                    if(expression == null)
                    {
                        string name = string.Empty;

                        name = "And";

                        IExpFunction function = myParentFactory.Functions.Get(name);

                        if(function != null)
                        {
                            expression = function.Create(new IExpNode[] { leftExpression, rightExpression });
                            expression.Definition = definition;
                            if (expression is ExpNode) { expression = myParentFactory.NodeManager.CreateProxyExpressionNode(expression as ExpNode); }
                        }
                        else
                        {
                            return new ExpNodeInvalid() { ErrorMessage = "Function doesn't exist", Definition = nextToken.Definition };
                        }
                    }
                    else
                    {
                        leftExpression.Dispose();
                        rightExpression.Dispose();
                    }

                    return ParseAndListExpression(expression);
                }

            }

            myPos = restorePos;
            return leftExpression;
        }

        /// <summary>
        /// Equality level: a relation-level operand, optionally followed by one == or != and
        /// another relation-level operand.
        /// </summary>
        IExpNode ParseEqualExpression()
        {
            IExpNode expression = ParseRelationExpression();

            if(expression is ExpNodeInvalid)
            {
                return expression;
            }

            return ParseEqualOperatorExpression(expression);
        }

        /// <summary>
        /// Builds at most one Equals or NotEquals node and returns without looking for another; a
        /// second equality operator is left to the callers.
        /// </summary>
        IExpNode ParseEqualOperatorExpression(IExpNode leftExpresion)
        {
            if (leftExpresion == null) { return null; }

            IExpNode expression;
            int restorePos = myPos;
            var nextToken = GetNextExpressionUnit();

            if (nextToken == null)
            {
                myPos = restorePos;
                return leftExpresion;
            }
            else if (IsConst(nextToken, GrammarSymbolType.Equals) || IsConst(nextToken, GrammarSymbolType.NotEquals))
            {
                var expression2 = ParseRelationExpression();

                if (expression2 is ExpNodeInvalid) { return expression2; }

                if (expression2 != null)
                {
                    var exp1 = leftExpresion;
                    var exp2 = expression2;

                    string definition = TextOf(exp1) + nextToken.Definition + TextOf(exp2);

                    expression = myParentFactory.NodeManager.GetExpressionNode(definition);
                    if (expression == null)
                    {
                        string name = string.Empty;
                        // The operator symbol picks the function name: Equals gives "Equals" and
                        // NotEquals gives "NotEquals".
                        if (IsConst(nextToken, GrammarSymbolType.Equals)) { name = "Equals"; }
                        else if (IsConst(nextToken, GrammarSymbolType.NotEquals)) { name = "NotEquals"; }

                        IExpFunction function = myParentFactory.Functions.Get(name);

                        if(function != null)
                        {
                            expression = function.Create(new IExpNode[] { exp1, exp2 });
                            expression.Definition = definition;
                            if (expression is ExpNode) { expression = myParentFactory.NodeManager.CreateProxyExpressionNode(expression as ExpNode); }
                        }
                        else
                        {
                            return new ExpNodeInvalid() { ErrorMessage = "Function doesn't exist", Definition = nextToken.Definition };
                        }
                    }
                    else
                    {
                        leftExpresion.Dispose();
                        expression2.Dispose();
                    }

                    return expression;
                }
            }

            myPos = restorePos;
            return leftExpresion;
        }

        /// <summary>
        /// Relation level: an additive operand, optionally followed by &gt;=, &gt;, &lt;= or &lt;.
        /// </summary>
        IExpNode ParseRelationExpression()
        {
            IExpNode expression = ParseAdditionExpression();

            if(expression is ExpNodeInvalid)
            {
                return expression;
            }

            return ParseRelationOperatorExpression(expression);
        }

        IExpNode ParseRelationOperatorExpression(IExpNode leftExpression)
        {
            if (leftExpression == null) { return null; }
            IExpNode expression;

            int restorePos = myPos;
            var nextToken = GetNextExpressionUnit();

            if (nextToken == null)
            {
                myPos = restorePos;
                return leftExpression;
            }
            else if (IsConst(nextToken, GrammarSymbolType.GreaterEquals) || IsConst(nextToken, GrammarSymbolType.Greater) ||
                IsConst(nextToken, GrammarSymbolType.LessEquals) || IsConst(nextToken, GrammarSymbolType.Less))
            {
                // The right operand is a full relation expression, so a<b<c groups as a<(b<c).
                var rightExpression = ParseRelationExpression();

                if (rightExpression is ExpNodeInvalid) { return rightExpression; }

                if (rightExpression != null)
                {
                    string definition = TextOf(leftExpression) + nextToken.Definition + TextOf(rightExpression);

                    expression = myParentFactory.NodeManager.GetExpressionNode(definition);
                    if(expression == null)
                    {
                        string name = string.Empty;
                        // Each of the four comparison symbols maps to the function of the same
                        // name in Functions.
                        if (IsConst(nextToken, GrammarSymbolType.GreaterEquals)) { name = "GreaterEquals"; }
                        else if (IsConst(nextToken, GrammarSymbolType.Greater)) { name = "Greater"; }
                        else if (IsConst(nextToken, GrammarSymbolType.LessEquals)) { name = "LessEquals"; }
                        else if (IsConst(nextToken, GrammarSymbolType.Less)) { name = "Less"; }

                        IExpFunction function = myParentFactory.Functions.Get(name);

                        if(function != null)
                        {
                            expression = function.Create(new IExpNode[] { leftExpression, rightExpression });
                            expression.Definition = definition;
                            if (expression is ExpNode) { expression = myParentFactory.NodeManager.CreateProxyExpressionNode(expression as ExpNode); }
                        }
                        else
                        {
                            return new ExpNodeInvalid() { ErrorMessage = "Function doesn't exist", Definition = nextToken.Definition };
                        }

                    }
                    else
                    {
                        leftExpression.Dispose();
                        rightExpression.Dispose();
                    }

                    // The built comparison is passed to ParseAdditionListExpression, which
                    // consumes any + or - that comes next.
                    return ParseAdditionListExpression(expression);
                }
            }

            myPos = restorePos;
            return leftExpression;
        }

        /// <summary>
        /// Addition level over multiplication-level operands.
        /// </summary>
        IExpNode ParseAdditionExpression()
        {
            IExpNode expression = ParseMultiplicationExpression();

            if(expression is ExpNodeInvalid)
            {
                return expression;
            }

            return ParseAdditionListExpression(expression);
        }

        /// <summary>
        /// Left-associative: for 1 - 2 - 3 the first pass builds Substract(1, 2) with the text of
        /// those three units, and the recursive call then builds Substract of that node and 3.
        /// </summary>
        IExpNode ParseAdditionListExpression(IExpNode leftExpression)
        {
            if (leftExpression == null) { return null; }
            IExpNode expression;

            int restorePos = myPos;

            var nextToken = GetNextExpressionUnit();
            if (nextToken == null)
            {
                return leftExpression;
            }
            else if (IsConst(nextToken, GrammarSymbolType.Plus) || IsConst(nextToken, GrammarSymbolType.Minus))
            {
                var rightExpression = ParseMultiplicationExpression();

                if (rightExpression is ExpNodeInvalid) { return rightExpression; }

                if (rightExpression != null)
                {
                    string definition = TextOf(leftExpression) + nextToken.Definition + TextOf(rightExpression);

                    expression = myParentFactory.NodeManager.GetExpressionNode(definition);
                    if(expression == null)
                    {
                        string name = string.Empty;
                        // Plus maps to "Add" and Minus maps to "Substract", the names looked up in
                        // Functions.
                        if (IsConst(nextToken, GrammarSymbolType.Plus)) { name = "Add"; }
                        else if (IsConst(nextToken, GrammarSymbolType.Minus)) { name = "Substract"; }

                        IExpFunction function = myParentFactory.Functions.Get(name);
                        if(function != null)
                        {
                            expression = function.Create(new IExpNode[] { leftExpression, rightExpression });
                            expression.Definition = definition;
                            if (expression is ExpNode) { expression = myParentFactory.NodeManager.CreateProxyExpressionNode(expression as ExpNode); }
                        }
                        else
                        {
                            return new ExpNodeInvalid() { ErrorMessage = "Function doesn't exist", Definition = nextToken.Definition };
                        }
                    }
                    else
                    {
                        leftExpression.Dispose();
                        rightExpression.Dispose();
                    }

                    return ParseAdditionListExpression(expression);
                }
            }

            myPos = restorePos;
            return leftExpression;
        }

        /// <summary>
        /// Multiplication level over unary operands.
        /// </summary>
        IExpNode ParseMultiplicationExpression()
        {
            IExpNode expression = ParseUnaryExpression();

            if(expression is ExpNodeInvalid)
            {
                return expression;
            }

            return ParseMultiplicationListExpression(expression);
        }

        /// <summary>
        /// Same left-associative chaining for Multiply and Divide: 8/4/2 becomes Divide(Divide(8,
        /// 4), 2).
        /// </summary>
        IExpNode ParseMultiplicationListExpression(IExpNode leftExpression)
        {
            if (leftExpression == null) { return null; }
            IExpNode expression;

            int restorePos = myPos;

            var nextToken = GetNextExpressionUnit();
            if (nextToken == null)
            {
                return leftExpression;
            }
            else if (IsConst(nextToken, GrammarSymbolType.Multiply) || IsConst(nextToken, GrammarSymbolType.Divide))
            {
                var rightExpression = ParseUnaryExpression();

                if (rightExpression is ExpNodeInvalid) { return rightExpression; }

                if (rightExpression != null)
                {
                    var exp1 = leftExpression;
                    var exp2 = rightExpression;

                    string definition = TextOf(leftExpression) + nextToken.Definition + TextOf(rightExpression);

                    expression = myParentFactory.NodeManager.GetExpressionNode(definition);
                    if (expression == null)
                    {
                        string name = string.Empty;
                        if (IsConst(nextToken, GrammarSymbolType.Multiply)) { name = "Multiply"; }
                        else if (IsConst(nextToken, GrammarSymbolType.Divide)) { name = "Divide"; }

                        IExpFunction function = myParentFactory.Functions.Get(name);
                        if(function != null)
                        {
                            expression = function.Create(new IExpNode[] { exp1, exp2 });
                            expression.Definition = definition;
                            if (expression is ExpNode) { expression = myParentFactory.NodeManager.CreateProxyExpressionNode(expression as ExpNode); }
                        }
                        else
                        {
                            return new ExpNodeInvalid() { ErrorMessage = "Function doesn't exist", Definition = nextToken.Definition };
                        }
                    }
                    else
                    {
                        leftExpression.Dispose();
                        rightExpression.Dispose();
                    }

                    return ParseMultiplicationListExpression(expression);
                }
            }

            myPos = restorePos;
            return leftExpression;
        }

        /// <summary>
        /// A prefix +, - or Not applies to another unary expression, so prefixes stack: --x becomes
        /// UnaryMinus(UnaryMinus(x)), built from the inside out. Any other unit is put back and
        /// parsed as a factor.
        /// </summary>
        IExpNode ParseUnaryExpression()
        {
            IExpNode expression = null;

            int restorePos = myPos;
            var nextToken = GetNextExpressionUnit();

            if (nextToken == null)
            {
                return null;
            }
            else if (IsConst(nextToken, GrammarSymbolType.Plus) || IsConst(nextToken, GrammarSymbolType.Minus) ||
            IsConst(nextToken, GrammarSymbolType.Not))
            {

                var expression1 = ParseUnaryExpression();

                if (expression1 is ExpNodeInvalid) { return expression1; }

                // A prefix with nothing usable after it gives null to the caller.
                if (expression1 == null)
                {
                    return null;
                }

                var exp1 = expression1;
                // The text is the operator's text followed by the operand's text, so - and x give
                // -x; a bracketed operand adds its parentheses through TextOf.
                string definition = nextToken.Definition + TextOf(exp1);

                expression = myParentFactory.NodeManager.GetExpressionNode(definition);
                if (expression == null)
                {
                    string name = string.Empty;
                    if (IsConst(nextToken, GrammarSymbolType.Plus)) { name = "UnaryPlus"; }
                    else if (IsConst(nextToken, GrammarSymbolType.Minus)) { name = "UnaryMinus"; }
                    else if (IsConst(nextToken, GrammarSymbolType.Not)) { name = "Not"; }

                    IExpFunction function = myParentFactory.Functions.Get(name);
                    if(function != null)
                    {
                        expression = function.Create(new IExpNode[] { exp1 });
                        expression.Definition = definition;
                        if (expression is ExpNode) { expression = myParentFactory.NodeManager.CreateProxyExpressionNode(expression as ExpNode); }
                    }
                    else
                    {
                        return new ExpNodeInvalid() { ErrorMessage = "Function doesn't exist", Definition = nextToken.Definition };
                    }
                }
                else
                {
                    expression1.Dispose();
                }

                return expression;
            }

            // Not a prefix operator, so the unit is put back for ParseFactorExpression to read.
            myPos = restorePos;

            return ParseFactorExpression();
        }

        /// <summary>
        /// Reads one primary: a bracketed expression, or a single empty, name, unfinished, function
        /// or numeric unit. Any other unit is put back and null is returned.
        /// </summary>
        IExpNode ParseFactorExpression()
        {
            IExpNode expression;

            int restorePos = myPos;
            var nextToken = GetNextExpressionUnit();

            if (nextToken == null)
            {
                return null;
            }

            // Inside brackets the full grammar applies again, starting from the ternary level.
            if (IsConst(nextToken, GrammarSymbolType.OpenParenthesis))
            {

                expression = ParseExpression();

                if (expression is ExpNodeInvalid) { return expression; }

                if (expression != null)
                {
                    nextToken = GetNextExpressionUnit();
                    if (IsConst(nextToken, GrammarSymbolType.ClosedParenthesis))
                    {
                        // The node keeps its unbracketed Definition; only the texts of nodes built
                        // on it see the parentheses, through TextOf.
                        myGroupTexts[expression] = "(" + TextOf(expression) + ")";
                        return expression;
                    }
                    else if (nextToken is ExpUnitEnd)
                    {
                        // The sentinel was reached where a ) was expected.
                        return new ExpNodeInvalid() { ErrorMessage = "Missing )" };
                    }
                    else
                    {
                        return new ExpNodeInvalid() { ErrorMessage = "Invalid Expression", Definition = nextToken.Definition };
                    }
                }
                else
                {
                    return new ExpNodeInvalid() { Definition = nextToken.Definition, ErrorMessage = "Invalid expression" };
                }
            }
            else
            {
                // Leaf units are first looked up by their own text, so repeated names, numbers or
                // calls reuse one stored node.
                expression = myParentFactory.NodeManager.GetExpressionNode(nextToken.Definition);

                if (expression != null)
                {
                    return expression;
                }

                if (nextToken is ExpUnitEmpty)
                {
                    expression = new ExpNodeEmpty();
                    expression.Definition = nextToken.Definition;
                    expression = myParentFactory.NodeManager.CreateProxyExpressionNode(expression as ExpNodeEmpty);
                    return expression;
                }
                else if (nextToken is ExpUnitName)
                {
                    expression = new ExpNodeName((nextToken as ExpUnitName).Name);
                    expression.Definition = nextToken.Definition;
                    expression = myParentFactory.NodeManager.CreateProxyExpressionNode(expression as ExpNodeName);
                    return expression;
                }
                else if (nextToken is ExpUnitUnfinished)
                {
                    //We are not responsible for finding out unfinish expression. Treat as name instead 
                    expression = new ExpNodeName((nextToken as ExpUnitUnfinished).Definition);
                    (nextToken as ExpUnitUnfinished).Name = (nextToken as ExpUnitUnfinished).Definition.Trim(new char[] { '\'' });
                    // The node's name and Definition both stay the raw unit text; only the unit's
                    // own Name is set to that text with single quotes trimmed from both ends, so
                    // 'abc' gives abc.
                    expression.Definition = nextToken.Definition;
                    expression = myParentFactory.NodeManager.CreateProxyExpressionNode(expression as ExpNodeName);
                    return expression;
                }
                else if (nextToken is ExpUnitFunction)
                {
                    // Arguments are built by CreateFunctionNode; if it fails it returns an
                    // ExpNodeInvalid, and that node then gets this unit's text as its Definition.
                    var expUnit = nextToken as ExpUnitFunction;
                    expression = CreateFunctionNode(expUnit);
                    expression.Definition = nextToken.Definition;
                    if (expression is ExpNode) { expression = myParentFactory.NodeManager.CreateProxyExpressionNode(expression as ExpNode); }
                    return expression;
                }
                else if (nextToken is ExpUnitNumeric)
                {
                    // A numeric unit becomes a constant node that holds the unit's parsed Value.
                    expression = new ExpNodeConst((nextToken as ExpUnitNumeric).Value);
                    expression.Definition = nextToken.Definition;
                    expression = myParentFactory.NodeManager.CreateProxyExpressionNode(expression as ExpNodeConst);
                    return expression;
                }
                else
                {
                    // An unrecognised unit is put back so the callers can report or handle it.
                    myPos = restorePos;
                    return null;
                }
            }
        }

        /// <summary>
        /// Resolves the unit's Name in Functions, builds each parameter into an argument array in
        /// order, and then lets the function create the call node. Parameters that are ExpUnitRoot
        /// are built with a new ExpBuilder, because this instance's myFormulas and myPos are still
        /// in use by the enclosing parse and BuildExpression would overwrite them.
        /// </summary>
        IExpNode CreateFunctionNode(ExpUnitFunction functionExpressionUnit)
        {
            var name = functionExpressionUnit.Name;

            IExpFunction expFuction = myParentFactory.Functions.Get(name);

            if (expFuction != null)
            {
                var paramList = functionExpressionUnit.Parameters.ToList();

                IExpNode[] paramsNodes = new IExpNode[paramList.Count];

                for (int i = 0; i < paramList.Count; i++)
                {
                    var param = paramList[i];

                    if (param is ExpUnitRoot)
                    {
                        var builder = new ExpBuilder(myParentFactory);
                        var val = builder.BuildExpression(param as ExpUnitRoot);

                        // The first invalid argument becomes the result for the whole call.
                        if (val is ExpNodeInvalid) { return val; } //Invalid parameter, stop building

                        paramsNodes.SetValue(val, i);
                    }
                    else if (param is ExpUnitEmpty)
                    {
                        // An empty parameter becomes an ExpNodeEmpty in its slot; a parameter of
                        // any kind not tested here leaves its slot null.
                        paramsNodes.SetValue(new ExpNodeEmpty(), i);
                    }
                    else if (param is ExpUnitInvalid)
                    {
                        return new ExpNodeInvalid() { ErrorMessage = "Invalid Parameter", Definition = param.Definition };
                    }
                }

                // Create receives the arguments in parameter order; a null node falls through to
                // the "Function doesn't exist" result, as an unknown name does.
                var node = expFuction.Create(paramsNodes);

                if (node != null)
                {
                    node.Definition = functionExpressionUnit.Definition;
                    return node;
                }
            }

            return new ExpNodeInvalid() { ErrorMessage = "Function doesn't exist", Definition = functionExpressionUnit.Definition };
        }
    }
}
