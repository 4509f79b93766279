/*
 * Expands an expression that contains forward-curve references into a list of concrete
 * expressions, one per futures month, once the futures chains behind those references have loaded.
 * Preprocess parses the code, collects the distinct curve nodes and the plain symbols, fetches one
 * chain per curve root from the kit, subscribes to the chains' status changes and then calls
 * PreprocessChains, which does nothing until every chain is ready or in error. In absolute mode,
 * contracts are aligned across curves by their position on a month grid defined by the filter, and
 * each curve name is replaced by a specific month-year contract. In relative mode, each curve name
 * is replaced by a 1-based position in its chain. The result is reported through
 * PreprocessingFinished under the original code, and is raised again on any later status change
 * while all chains remain settled.
 */
using JaltaZa.Implementation.ExpressionTokens;
using JaltaZa.Implementation.ExpressionUnits;
using JaltaZa.Implementation.ForwardCurves;
using JaltaZa.Interfaces;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Utility;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ExpressionTokenizer = JaltaZa.Implementation.ExpressionTokens.Tokenizer;

namespace AvalancheValueLinks.Preprocessing
{
    public class ExpPreprocessorFCChain
    {
        /// <summary>
        /// Default month-letter order used by GetMonthIndex when the filter is null or empty; these
        /// are the standard futures month codes from January through December.
        /// </summary>
        private readonly List<char> myMonths = new List<char>() { 'F', 'G', 'H', 'J', 'K', 'M', 'N', 'Q', 'U', 'V', 'X', 'Z' };

        private Kit myKit;

        /// <summary>
        /// Holds one chain per distinct curve root, and the first chain returned for a root wins;
        /// roots whose chain came back null are absent.
        /// </summary>
        private Dictionary<string, IFuturesChain> myChainsByRoot;
        /// <summary>
        /// Upper bound on the number of generated expressions; the constructor stores
        /// Int32.MaxValue for 0, so the chains alone then decide the count.
        /// </summary>
        private int myNumberOfMonth;
        /// <summary>
        /// Month letters allowed in absolute mode; the order and length of this string define the
        /// month grid used by GetIndexOfContract.
        /// </summary>
        private string myFilter;
        private string myCode;
        /// <summary>
        /// When true, curves are replaced by chain positions; when false, they are replaced by
        /// matched month-year contracts.
        /// </summary>
        private bool myIsRelative;

        private IShortNode myRootNode;
        private List<ShortNodeForwardCurve> myForwardCurveNodes;
        /// <summary>
        /// Symbols of the parsed expression without '!'; they are appended once to the result,
        /// after the curve symbols.
        /// </summary>
        private List<string> mySymbolsNonFC;

        public ExpPreprocessorFCChain(Kit kit, string code, string filter, int numberOfMonth, bool isRelative)
        {
            myKit = kit;
            myChainsByRoot = new Dictionary<string, IFuturesChain>();
            myFilter = filter;
            // Zero means unlimited; PreprocessChains later takes Math.Min with the length the
            // chains can supply.
            if (numberOfMonth == 0)
            {
                numberOfMonth = Int32.MaxValue;
            }

            myCode = code;
            myNumberOfMonth = numberOfMonth;
            myIsRelative = isRelative;
        }

        public void Preprocess()
        {
            ChainPreprocessorResult result = new ChainPreprocessorResult();
            var builder = FCNodeFactory.CreateForChainExpression(new NameProvider());
            myRootNode = builder.BuildExpression(myCode);
            // Symbols containing '!' are treated as curve references and left out here; only the
            // rest pass through unchanged.
            mySymbolsNonFC = builder.NodeStatistics.AllSymbols.Where(s => !s.Contains("!")).ToList();

            myForwardCurveNodes = GetAllFCNodes(myRootNode);

            IFuturesChainFacet chainFacet = myKit as IFuturesChainFacet;

            foreach (string fc in myForwardCurveNodes.Select(f => f.Root))
            {
                // A root whose chain comes back null gets no entry; PreprocessChains treats it as
                // a chain with no contracts.
                IFuturesChain chain = chainFacet.GetFuturesChainFor(fc, true);
                if (chain != null)
                {
                    if (!myChainsByRoot.ContainsKey(fc))
                    {
                        myChainsByRoot.Add(fc, chain);
                    }
                }
            }                

            // Subscribing before the first attempt lets a chain that is still loading trigger
            // PreprocessChains later; if nothing is loading, the direct call below completes at
            // once.
            foreach (IFuturesChain chain in myChainsByRoot.Values)
            {
                chain.StatusChanged += chain_StatusChanged;
            }

            // If no curve root resolved to a chain, All over the empty set is true, so the result
            // is produced right away.
            PreprocessChains();
        }

        /// <summary>
        /// Walks the node tree depth-first and returns forward-curve nodes in first-seen order,
        /// dropping later nodes whose Name is already present; because each name appears only once,
        /// the later ToDictionary calls by name cannot collide.
        /// </summary>
        private List<ShortNodeForwardCurve> GetAllFCNodes(IShortNode myRootNode)
        {
            List<ShortNodeForwardCurve> result = new List<ShortNodeForwardCurve>();

            if ((myRootNode as ShortNodeForwardCurve) != null && result.All(n => n.Name != ((ShortNodeForwardCurve)myRootNode).Name))
            {
                result.Add(myRootNode as ShortNodeForwardCurve);
            }

            foreach (var param in myRootNode.Parameters)
            {
                var paramResult = GetAllFCNodes(param);
                foreach(var fcNode in paramResult)
                {
                    if(result.All(n => n.Name != fcNode.Name))
                    {
                        result.Add(fcNode);
                    }
                }
            }

            return result;
        }

        public event Action<string, ChainPreprocessorResult> PreprocessingFinished;

        protected void FirePreprocessingFinished(string code, ChainPreprocessorResult result)
        {
            if (PreprocessingFinished != null)
                PreprocessingFinished(code, result);
        }

        /// <summary>
        /// A status change on any chain triggers a retry; PreprocessChains does work only once all
        /// chains are settled.
        /// </summary>
        private void chain_StatusChanged(object sender, EventArgs e)
        {
            PreprocessChains();
        }

        private void PreprocessChains()
        {
            char[] charsToTrim = { '\'' };

            // Nothing is produced while any chain is still loading; the next StatusChanged event
            // re-enters here.
            if (myChainsByRoot.Values.All(fc => fc.IsReady || fc.IsError))
            {
                // The code is tokenized again because the output is rebuilt token by token, using
                // the token positions to restore the gaps between tokens.
                IEnumerable<IExpToken> tokens = new ExpressionTokenizer(myCode, false) { UseRecognizer = true }.Tokenize();
                ExpUnit localUnit = new ExpUnitParser(tokens, 0, 0).Parse();

                ChainPreprocessorResult result = new ChainPreprocessorResult();
                int minLength = Int32.MaxValue;

                foreach(ShortNodeForwardCurve fcNode in myForwardCurveNodes)
                {
                    // The longest run every curve can supply is its chain length minus its offset,
                    // and a root without a chain counts as length 0. Example: 12 contracts with
                    // offset 2 give 10, and a second curve with 8 contracts and offset 0 lowers
                    // the minimum to 8.
                    minLength = Math.Min((myChainsByRoot.ContainsKey(fcNode.Root) ? myChainsByRoot[fcNode.Root].Count : 0) - fcNode.Offset, minLength);
                }

                int numberOfMonths = Math.Min(myNumberOfMonth, minLength);
                // Negative values, which occur when an offset exceeds the chain length, become 0.
                // So does any count over a million, including the Int32.MaxValue left when there
                // are no curve nodes and no month limit.
                if (numberOfMonths > 1000000 || numberOfMonths < 0) numberOfMonths = 0;

                Dictionary<string, ShortNodeForwardCurve> fcNodesByName = myForwardCurveNodes.ToDictionary(fc => fc.Name);

                StringBuilder[] newRootBuilders;
                // Only a root unit is rewritten; any other parse result produces no chain
                // expressions here.
                if (localUnit is ExpUnitRoot)
                {

                    if (!myIsRelative)
                    {
                        // Finds the earliest grid point, by year and then by filter position,
                        // among the first contracts of the non-empty chains. That point becomes
                        // index 0 for GetIndexOfContract.
                        int matchArrayMinimalYear = Int32.MaxValue;
                        int matchArrayMinimalMonth = 11;

                        foreach (IFuturesChain chain in myChainsByRoot.Values)
                        {
                            if (chain.Count == 0) continue;

                            ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(chain[0].Symbol, false);
                            string monthChar = segmenter.MonthChar;
                            int year = segmenter.ExpYear;
                            if(monthChar != null && myFilter.Contains(monthChar.ToUpper()))
                            {
                                if (year < matchArrayMinimalYear)
                                {
                                    matchArrayMinimalYear = year;
                                    // A new earliest year discards the month found for a later
                                    // year; 11 is the last position on a 12-letter grid.
                                    matchArrayMinimalMonth = 11;
                                }

                                if (year == matchArrayMinimalYear)
                                {
                                    matchArrayMinimalMonth = Math.Min(GetMonthIndex(monthChar,  myFilter), matchArrayMinimalMonth);
                                }
                            }
                        }

                        // Maps each curve name to the grid indexes of its filtered contracts, in
                        // chain order. Every curve gets an entry, even one without a chain,
                        // because GenerateMatches looks up each name.
                        Dictionary<string, List<int>> futuresIndexesByFCName = new Dictionary<string, List<int>>();
                        // Maps a grid index to its month letter plus year code; the first contract
                        // seen at an index supplies the text.
                        Dictionary<int, string> monthYearByIndex = new Dictionary<int, string>();

                        foreach (ShortNodeForwardCurve fc in myForwardCurveNodes)
                        {
                            List<int> indexes = new List<int>();
                            futuresIndexesByFCName.Add(fc.Name, indexes);
                            IFuturesChain chain;
                            if (!myChainsByRoot.TryGetValue(fc.Root, out chain)) continue;

                            for (int i = 0; i < chain.Count; i++)
                            {
                                ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(chain[i].Symbol, false);
                                if (segmenter.MonthChar != null && myFilter.Contains(segmenter.MonthChar.ToUpper()))
                                {
                                    // Example: with filter "HMUZ" and the base at year Y, letter M
                                    // (position 1), a U contract of year Y+1 gets 2 + 1*4 - 1 = 5.
                                    int index = GetIndexOfContract(chain[i].Symbol, matchArrayMinimalYear, matchArrayMinimalMonth);
                                    indexes.Add(index);
                                    if (!monthYearByIndex.ContainsKey(index))
                                    {
                                        monthYearByIndex.Add(index, segmenter.MonthChar + segmenter.YearChar);
                                    }
                                }
                            }
                        }

                        // Each match fixes one contract per curve, so the number of matches caps
                        // the number of expressions produced.
                        List<AbsoluteFCMatch> generatedMatches = GenerateMatches(futuresIndexesByFCName, monthYearByIndex);

                        numberOfMonths = Math.Min(generatedMatches.Count, numberOfMonths);

                        newRootBuilders = new StringBuilder[numberOfMonths];
                        for (int i = 0; i < numberOfMonths; i++)
                        {
                            newRootBuilders[i] = new StringBuilder();
                        }

                        ExpUnitRoot localRoot = (ExpUnitRoot)localUnit;
                        IExpToken previousToken = null;

                        // Every token is appended to each output copy, so all copies share the
                        // original layout and differ only in the substituted curve names.
                        foreach (IExpToken token in localRoot.Tokens)
                        {
                            for (int iRes = 0; iRes < numberOfMonths; iRes++)
                            {
                                ShortNodeForwardCurve fc;
                                string tokenDef = token.Definition;
                                // A curve name may appear in single quotes; the quotes are
                                // stripped for the lookup and put back around the replacement.
                                bool isQuoted = tokenDef.StartsWith("'") && tokenDef.EndsWith("'");
                                if (isQuoted)
                                {
                                    tokenDef = token.Definition.Trim(charsToTrim);
                                }
                                if (fcNodesByName.TryGetValue(tokenDef, out fc))
                                {
                                    string exactContract = generatedMatches[iRes].MatchedContractsByName[fc.Name];
                                    // Builds the absolute name from the first part, a space, the
                                    // month-year code adjusted by AdjustMYBySuffix against the
                                    // second part, the second part itself and the addendum.
                                    string newRoot = String.Format("{0} {1}{2}{3}", fc.RootFirstPart, ESignalSymbolNameSegmenter.AdjustMYBySuffix(exactContract, fc.RootSecondPart), fc.RootSecondPart, fc.Addendum);
                                    if (isQuoted)
                                    {
                                        newRoot = "'" + newRoot + "'";
                                    }

                                    newRootBuilders[iRes].Append(GetWhitespaces(token, previousToken));
                                    newRootBuilders[iRes].Append(newRoot);
                                    // Adds one entry per substituted occurrence in each copy, so
                                    // the same symbol can appear more than once.
                                    result.Symbols.Add(newRoot);

                                }
                                else
                                {
                                    newRootBuilders[iRes].Append(GetWhitespaces(token, previousToken));
                                    newRootBuilders[iRes].Append(token.Definition);
                                }
                            }
                            // Updated only after all copies are written, because each copy needs
                            // the gap measured from the same previous token.
                            previousToken = token;
                        }
                    }
                    else
                    {
                        // Builders are created on first use for each copy, so with no tokens the
                        // list stays empty and no expressions result.
                        List<StringBuilder> builders = new List<StringBuilder>();

                        ExpUnitRoot localRoot = (ExpUnitRoot)localUnit;
                        IExpToken previousToken = null;

                        foreach (IExpToken token in localRoot.Tokens)
                        {
                            for (int i = 0; i < numberOfMonths; i++)
                            {
                                string tokenDef = token.Definition;
                                bool isQuoted = tokenDef.StartsWith("'") && tokenDef.EndsWith("'");
                                if (isQuoted)
                                {
                                    tokenDef = token.Definition.Trim(charsToTrim);
                                }

                                ShortNodeForwardCurve fc;
                                if (fcNodesByName.TryGetValue(tokenDef, out fc))
                                {
                                    int offset = i + fc.Offset;
                                    // Positions are 1-based: copy i of a curve with offset k
                                    // refers to position i + k + 1. For example, copy 0 with
                                    // offset 2 gives 3.
                                    string newRoot = String.Format("%{0} {1}!{2}{3}", fc.RootFirstPart, offset + 1, fc.RootSecondPart, fc.Addendum);
                                    if (isQuoted)
                                    {
                                        newRoot = "'" + newRoot + "'";
                                    }

                                    if (builders.Count <= i)
                                    {
                                        builders.Add(new StringBuilder());
                                    }

                                    builders[i].Append(GetWhitespaces(token, previousToken));
                                    builders[i].Append(newRoot);
                                    result.Symbols.Add(newRoot);
                                }
                                else
                                {
                                    if (builders.Count <= i)
                                    {
                                        builders.Add(new StringBuilder());
                                    }

                                    builders[i].Append(GetWhitespaces(token, previousToken));
                                    builders[i].Append(token.Definition);
                                }   
                            }
                            previousToken = token;
                        }

                        newRootBuilders = builders.ToArray();
                    }
                }                
                else
                {
                    newRootBuilders = new StringBuilder[0];
                }

                result.ChainExpressions.AddRange(newRootBuilders.Select(ex => ex.ToString()));
                // Plain symbols come after the curve symbols and are added once, not once per
                // copy.
                result.Symbols.AddRange(mySymbolsNonFC);

                // When there are symbols but no expression was produced, for example because
                // numberOfMonths ended at 0, the original token definitions are emitted as a
                // single expression.
                if(result.Symbols.Count > 0 && result.ChainExpressions.Count == 0)
                {
                    newRootBuilders = new StringBuilder[1];
                    newRootBuilders[0] = new StringBuilder();

                    ExpUnitRoot localRoot = localUnit as ExpUnitRoot;
                    IExpToken previousToken = null;

                    foreach (IExpToken token in localRoot.Tokens)
                    {
                        newRootBuilders[0].Append(GetWhitespaces(token, previousToken));
                        newRootBuilders[0].Append(token.Definition);
                    }

                    result.ChainExpressions.AddRange(newRootBuilders.Select(ex => ex.ToString()));
                }

                // Reports under the original code, not under any of the rewritten expressions.
                FirePreprocessingFinished(myCode, result);
            }
        }

        /// <summary>
        /// Returns as many spaces as the gap between the end of the previous token and the start of
        /// this one. For example, a previous token at 3 with length 2 and a current token at 7 give
        /// 2 spaces. The first token gets none.
        /// </summary>
        private string GetWhitespaces(IExpToken expUnit, IExpToken previousToken)
        {
            int count = 0;
            if(previousToken != null)
            {
                count = expUnit.Position - previousToken.Position - previousToken.Definition.Length;
            }
            return new string(' ', count);
        }

        private bool ShouldAppend(IExpToken token, bool isFirst)
        {
            if(isFirst)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Walks each curve's grid indexes in step and emits a match whenever all curves sit the
        /// same number of grid steps past their own starting contract. Example with offsets 0 and
        /// 1, A = [0,1,2,3] and B = [0,2,3]: the starts are 0 and 2, so B's first value is -2 and B
        /// advances. Then A at index 0 matches B at index 2, and A at 1 matches B at 3. At that
        /// point B is exhausted, giving two matches.
        /// </summary>
        private List<AbsoluteFCMatch> GenerateMatches(Dictionary<string, List<int>> futuresIndices, Dictionary<int, string> monthYearByIndex)
        {
            List<AbsoluteFCMatch> result = new List<AbsoluteFCMatch>();

            List<int> LengthOfLists = new List<int>();
            List<int> Counterslists = new List<int>();
            List<int> startfromslist = new List<int>();

            Dictionary<string, ShortNodeForwardCurve> fcNodesByName = myForwardCurveNodes.ToDictionary(c => c.Name);
            List<string> fcNames = fcNodesByName.Keys.ToList();

            foreach (var element in fcNodesByName)
            {
                List<int> currentList = futuresIndices[element.Key];
                if (currentList.Count > 0)
                {
                    LengthOfLists.Add(currentList.Count);
                    Counterslists.Add(0);

                    int startFrom;
                    // An offset past the end of the list starts one step beyond the last contract,
                    // so that curve's distances stay negative and no match can form.
                    if (element.Value.Offset >= currentList.Count)
                    {
                        startFrom = currentList[currentList.Count - 1] + 1;
                    }
                    else
                    {
                        startFrom = currentList[element.Value.Offset];
                    }

                    startfromslist.Add(startFrom);
                }
            }

            // Pairs its lists by position with the ones built above from the node dictionary, so
            // both orders must agree; a curve with no indexed contract can match nothing, so the
            // walk does not start.
            List<List<int>> lists = futuresIndices.Values.ToList();
            bool stopwhile = Counterslists.Count < lists.Count;
            while (!stopwhile)
            {
                List<int> currentValues = new List<int>();

                if (Counterslists.Count > 0)
                {
                    for (int i = 0; i < lists.Count; i++)
                    {
                        // This is the distance of each curve's current contract from its own
                        // start; a match needs every distance to be equal.
                        currentValues.Add(lists[i][Counterslists[i]] - startfromslist[i]);
                    }
                }

                if (!currentValues.Any())
                {
                    stopwhile = true;
                    break;
                }
                int max = currentValues.Max();
                // Equal distances that are negative still lie before the starting contracts, so
                // they fall to the else branch and are skipped rather than matched.
                if (max >= 0 && currentValues.All(v => v == currentValues.First()))
                {
                    var match = new AbsoluteFCMatch();
                    for (int i = 0; i < lists.Count; i++)
                    {
                        match.MatchedContractsByName.Add(fcNames[i], monthYearByIndex[currentValues[i] + startfromslist[i]]);

                        Counterslists[i]++;
                    }
                    result.Add(match);
                }
                else
                {
                    for (int i = 0; i < lists.Count; i++)
                    {
                        // Only curves behind the furthest one advance, or those behind 0 when all
                        // are negative, so each pass moves at least one counter and the loop
                        // always ends.
                        if (currentValues[i] < Math.Max(max, 0))
                        {
                            Counterslists[i]++;
                        }
                    }
                }
                
                // The walk stops as soon as any curve runs out of contracts.
                for (int i = 0; i < lists.Count; i++)
                {
                    if (Counterslists[i] >= LengthOfLists[i])
                    {
                        stopwhile = true;
                    }
                }

            }

            return result;
        }

        /// <summary>
        /// Counts grid steps from the base point: the filter position plus whole years times the
        /// filter length, minus the base month's position.
        /// </summary>
        private int GetIndexOfContract(string contract, int firstYear, int firstMonthIndex)
        {
            ESignalSymbolNameSegmenter segmenter = new ESignalSymbolNameSegmenter(contract, false);
            return GetMonthIndex(segmenter.MonthChar, myFilter) + (segmenter.ExpYear - firstYear) * myFilter.Length - firstMonthIndex;
        }

        /// <summary>
        /// Returns -1 for a letter that is not in the upper-cased filter, or in the default month
        /// list when the filter is null or empty.
        /// </summary>
        private int GetMonthIndex(char month, string filter)
        {
            List<char> monthsToUse = new List<char>();
            if(String.IsNullOrEmpty(filter))
            {
                monthsToUse = myMonths;
            }
            else
            {
                monthsToUse = filter.ToUpper().ToCharArray().ToList();
            }
            return monthsToUse.IndexOf(month);
        }

        /// <summary>
        /// An empty string yields '\0' from FirstOrDefault, which matches no month and gives -1.
        /// </summary>
        private int GetMonthIndex(string month, string filter)
        {
            return GetMonthIndex(month.ToCharArray().FirstOrDefault(), filter);
        }
    }
}
