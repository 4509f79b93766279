/*
 * Builds a tree of ExpUnit nodes under an ExpUnitRoot from a token sequence. Parse moves a cursor
 * over the tokens, and GetNextFormula passes each token by type to a Parse*Formula method that
 * consumes tokens and builds a unit with rebuilt text, position, a running Index and its token
 * range. A name or literal followed by '(' becomes a function, and each of its arguments is parsed
 * by a fresh ExpUnitParser that carries the argument's starting index and position. The cursor and
 * counters live in the instance and are never reset, so a second Parse call finds the cursor at
 * the end and returns a root with no formulas.
 */
using JaltaZa.Implementation.ExpressionTokens;
using JaltaZa.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace JaltaZa.Implementation.ExpressionUnits
{
public class ExpUnitParser : IExpUnitParser
{
    /// <summary>
    /// Checked before each token read, both in Parse and in the argument loop of
    /// ParseFunctionFormula.
    /// </summary>
    private bool isEOS
    {
        get { return myCurrentTokenIndex == -1 || myCurrentTokenIndex > myTokens.LastTokenIndex; }
    }

    /// <summary>
    /// The initial index and position go only to the root or empty unit and to the root's leading
    /// padding. Nested argument parsers pass the first argument token's Index and Position.
    /// </summary>
    public ExpUnitParser(IEnumerable<IExpToken> tokens, int initialIndex = 0, int initialPosition = 0)
    {
        myTokens = new ExpTokenCollection(tokens);
        myInitialIndex = initialIndex;
        myInitialPosition = initialPosition;
        myCurrentTokenIndex = myTokens.FirstTokenIndex;
    }

    private ExpUnit GetNextFormula(ExpUnitRoot parentFormula)
    {
        IExpToken token = myTokens[myCurrentTokenIndex];

        ExpUnit result;

        if (token is ExpTokenName || token is ExpTokenLiteral)
        {
            var possibleIndex = myCurrentTokenIndex;
            // ParseFunctionFormula returns null when no '(' follows, but by then it has already
            // stepped past the name, so the cursor is put back before the token is read again as a
            // plain name.
            result = ParseFunctionFormula(parentFormula);
            if (result == null)
            {
                myCurrentTokenIndex = possibleIndex;
                result = ParseNameFormula();
            }

        }
        else if (token is ExpTokenNumeric)
        {
            result = ParseNumericFormula();
        }
        else if (token is ExpTokenGrammarSymbol)
        {
            result = ParseConstFormula();
        }
        else if (token is ExpTokenUnfinished)
        {
            result = ParseUnfinishedFormula();
        }
        else
        {
            result = ParseInvalidFormula();
        }

        return result;
    }

    /// <summary>
    /// Consumes one token. Name is the text with single quotes trimmed from both ends, so "'Clo"
    /// gives "Clo".
    /// </summary>
    private ExpUnit ParseUnfinishedFormula()
    {
        var formula = new ExpUnitUnfinished();

        var startIndex = myCurrentTokenIndex;
        var endIndex = myCurrentTokenIndex;
        var currToken = myTokens[myCurrentTokenIndex++];

        formula.Definition = CreateValue(startIndex, endIndex);
        formula.Name = formula.Definition.Trim(new[] { '\'' });
        formula.Position = currToken.Position;
        // Indexes count up per parser instance in the order units are finished, so argument units
        // are numbered by their own nested parsers.
        formula.Index = myCurrentFormulaIndex++;
        formula.Tokens = GetTokenRange(startIndex, endIndex);

        return formula;
    }

    private ExpUnit ParseNumericFormula()
    {
        var formula = new ExpUnitNumeric();

        var startIndex = myCurrentTokenIndex;
        var endIndex = myCurrentTokenIndex;
        var currToken = myTokens[myCurrentTokenIndex++];

        formula.Definition = CreateValue(startIndex, endIndex);
        formula.Position = currToken.Position;
        formula.Index = myCurrentFormulaIndex++;
        formula.Tokens = GetTokenRange(startIndex, endIndex);

        return formula;
    }

    private ExpUnit ParseInvalidFormula()
    {
        var formula = new ExpUnitInvalid();

        myCurrentTokenIndex--;
        var startToken = myTokens[myCurrentTokenIndex];

        var startIndex = startToken.Index;
        var endIndex = startIndex;

        formula.Definition = CreateValue(startIndex, endIndex);
        formula.Position = startToken.Position;
        formula.Index = myCurrentFormulaIndex++;
        formula.Tokens = GetTokenRange(startIndex, endIndex);

        return formula;
    }

    /// <summary>
    /// Reads the name, a required '(', then arguments split at commas and ')' at depth one. It
    /// returns null if '(' is missing, an ExpUnitInvalid if the parentheses never close, and
    /// otherwise an ExpUnitFunction spanning from the name to the closing ')'.
    /// </summary>
    private ExpUnit ParseFunctionFormula(ExpUnitRoot parentFormula)
    {
        ExpUnit result = null;
        var startIndex = myCurrentTokenIndex;
        var endIndex = myCurrentTokenIndex;
        var argumentUnits = new List<ExpUnit>();

        var currentToken = myTokens[myCurrentTokenIndex++];
        var nameToken = currentToken;
        var name = string.Empty;
        if (currentToken is ExpTokenName)
            name = (currentToken as ExpTokenName).Value;
        else if (currentToken is ExpTokenLiteral)
            name = (currentToken as ExpTokenLiteral).Value;

        // Reading "("
        if (myCurrentTokenIndex <= myTokens.LastTokenIndex)
        {
            currentToken = myTokens[myCurrentTokenIndex];

            if (ExpTokenGrammarSymbol.IsGrammarSymbolToken(currentToken, GrammarSymbolType.OpenParenthesis))
            {
                endIndex = myCurrentTokenIndex++;
            }
            else
            {
                return null;
            }
        }
        else
        {
            return null;
        }

        // Reading arguments
        var innerCount = 1;
        var tokenList = new List<IExpToken>();
        while (!isEOS && innerCount > 0)
        {
            currentToken = myTokens[myCurrentTokenIndex];
            endIndex = myCurrentTokenIndex++;
            if (ExpTokenGrammarSymbol.IsGrammarSymbolToken(currentToken, GrammarSymbolType.OpenParenthesis))
            {
                innerCount++;
                if (innerCount > 1)
                    tokenList.Add(currentToken);
            }
            else if (ExpTokenGrammarSymbol.IsGrammarSymbolToken(currentToken, GrammarSymbolType.ClosedParenthesis) || ExpTokenGrammarSymbol.IsGrammarSymbolToken(currentToken, GrammarSymbolType.Comma))
            {
                if (innerCount > 1)
                    tokenList.Add(currentToken);


                // A ',' or ')' at depth one ends the current argument. Trace for "f(a,b)": ','
                // parses [a], then ')' parses [b] and drops the depth to 0, which ends the loop
                // with two arguments.
                if (innerCount == 1)
                {
                    var localStartInd = 0;
                    var localStartPos = 0;
                    // An empty argument, as in "f()" or "f(a,)", takes its index and position from
                    // the delimiter itself, so empty arguments still get distinct keys in
                    // SetParameter.
                    if (tokenList.Count > 0)
                    {
                        var t = tokenList.First();
                        localStartInd = t.Index;
                        localStartPos = t.Position;
                    }
                    else
                    {
                        localStartInd = currentToken.Index;
                        localStartPos = currentToken.Position;
                    }
                    var localParser = new ExpUnitParser(tokenList, localStartInd, localStartPos);
                    // The nested parse returns a whole ExpUnitRoot, or an ExpUnitEmpty or
                    // ExpUnitInvalid, never a bare leaf.
                    var argumentUnit = localParser.Parse();

                    tokenList.Clear();
                    argumentUnits.Add(argumentUnit);
                }

                if (ExpTokenGrammarSymbol.IsGrammarSymbolToken(currentToken, GrammarSymbolType.ClosedParenthesis))
                    innerCount--;

                continue;
            }

            tokenList.Add(currentToken);
        }

        // The input ended inside the parentheses; the invalid unit covers the name through the
        // last token read, and the cursor is at the end.
        if (innerCount > 0)
        {
            // No close parenthesis found
            return new ExpUnitInvalid
            {
                Index = myCurrentFormulaIndex++,
                Position = nameToken.Position,
                Definition = CreateValue(startIndex, endIndex),
                Tokens = GetTokenRange(startIndex, endIndex)
            };
        }

        if (result == null)
        {
            result = new ExpUnitFunction();

            (result as ExpUnitFunction).Name = name;

            // "f()" gives one empty argument, which is dropped so the function has no parameters;
            // "f(,)" keeps both of its empty arguments.
            if (argumentUnits.Count == 1 && argumentUnits.First() is ExpUnitEmpty)
                argumentUnits.Clear();

            foreach (var argUnit in argumentUnits)
                (result as ExpUnitFunction).SetParameter(argUnit);
        }

        // The definition and token range run from the name to the closing ')', with the gaps
        // between tokens restored as spaces.
        result.Definition = CreateValue(startIndex, endIndex);
        result.Index = myCurrentFormulaIndex++;
        result.Position = nameToken.Position;
        result.Tokens = GetTokenRange(startIndex, endIndex);

        return result;
    }

    /// <summary>
    /// Relies on GetNextFormula calling this only for ExpTokenGrammarSymbol; the cast gives
    /// SymbolType.
    /// </summary>
    private ExpUnit ParseConstFormula()
    {
        var formula = new ExpUnitGrammarSymbol();

        var startIndex = myCurrentTokenIndex;
        var endIndex = myCurrentTokenIndex;
        var currentToken = myTokens[myCurrentTokenIndex++];

        formula.Definition = CreateValue(startIndex, endIndex);
        formula.Position = currentToken.Position;
        formula.Index = myCurrentFormulaIndex++;
        formula.Tokens = GetTokenRange(startIndex, endIndex);
        formula.SymbolType = (currentToken as ExpTokenGrammarSymbol).Type;

        return formula;
    }

    private ExpUnit ParseNameFormula()
    {
        var formula = new ExpUnitName();

        var startIndex = myCurrentTokenIndex;
        var endIndex = myCurrentTokenIndex;
        var currentToken = myTokens[myCurrentTokenIndex++];

        formula.Definition = CreateValue(startIndex, endIndex);
        formula.Position = currentToken.Position;
        formula.Index = myCurrentFormulaIndex++;
        formula.Tokens = GetTokenRange(startIndex, endIndex);

        string name;
        if (currentToken is ExpTokenName)
            name = (currentToken as ExpTokenName).Value;
        else if (currentToken is ExpTokenLiteral)
            name = (currentToken as ExpTokenLiteral).Value;
        else
            name = null;

        formula.Name = name;

        return formula;
    }

    /// <summary>
    /// Rebuilds source text from token definitions and fills each gap between tokens with spaces.
    /// Example: "a" at 0 and "+" at 2 give "a +". Tokens must be in rising, non-overlapping
    /// positions; otherwise the space count is negative and new string throws.
    /// </summary>
    private string CreateValue(int startTokenIndex, int endTokenIndex)
    {
        var definitionBuilder = new StringBuilder();
        var lastPosition = -1;
        for (var i = startTokenIndex; i <= endTokenIndex; i++)
        {
            var currentToken = myTokens[i];

            if (lastPosition != -1)
                definitionBuilder.Append(new string(' ', currentToken.Position - lastPosition));

            definitionBuilder.Append(currentToken.Definition);
            lastPosition = currentToken.Position + currentToken.Definition.Length;
        }

        return definitionBuilder.ToString();
    }

    /// <summary>
    /// Lazy iterator: it reads myTokens each time a unit's Tokens is enumerated, not when the unit
    /// is built.
    /// </summary>
    private IEnumerable<IExpToken> GetTokenRange(int startTokenIndex, int endTokenIndex)
    {
        for (var i = startTokenIndex; i <= endTokenIndex; i++)
        {
            yield return myTokens[i];
        }
    }

    private bool CheckConstant(IExpToken nextToken, string constant)
    {
        return nextToken is ExpTokenGrammarSymbol && nextToken.Definition == constant;
    }

    /// <summary>
    /// Steps run in order: an empty input returns ExpUnitEmpty; if any token is ExpTokenInvalid,
    /// the first such token comes back alone as ExpUnitInvalid with no parent; otherwise the tokens
    /// are parsed into top-level units under the root.
    /// </summary>
    public ExpUnit Parse()
    {
        var parentFormula = new ExpUnitRoot { Index = myInitialIndex, Position = myInitialPosition };
        var formulas = new List<ExpUnit>();

        if (myTokens == null)
            return null;

        if (myTokens.Count == 0)
            return new ExpUnitEmpty { Index = myInitialIndex, Position = myInitialPosition, Tokens = myTokens.ToList() };

        // Checking unexpected tokens
        foreach (var token in myTokens)
        {
            if (token is ExpTokenInvalid)
                return new ExpUnitInvalid { Definition = token.Definition, Tokens = new List<IExpToken> { token }, Position = token.Position };
        }

        while (!isEOS)
        {
            var formula = GetNextFormula(parentFormula);
            formulas.Add(formula);
            // Top-level units become the root's Formulas in source order, each with the root as
            // its Parent.
            formula.Parent = parentFormula;
        }

        // Setting root formula
        parentFormula.SetFormulas(formulas);
        var definition = string.Empty;

        if (myTokens.Count > 0)
            definition = new string(' ', myTokens.First().Position - myInitialPosition) + CreateValue(myTokens.FirstTokenIndex, myTokens.LastTokenIndex);

        parentFormula.Definition = definition;
        parentFormula.Tokens = myTokens;

        return parentFormula;
    }

    private ExpTokenCollection myTokens;
    /// <summary>
    /// Cursor into myTokens, moved by each Parse*Formula method.
    /// </summary>
    private int myCurrentTokenIndex;
    /// <summary>
    /// Next Index to hand out; it starts at 0 for every instance.
    /// </summary>
    private int myCurrentFormulaIndex;
    private int myInitialIndex;
    private int myInitialPosition;

    }
}
