/*
 * Event data asking a handler to colour a formula's background, given the formula and a
 * highlighted position and sub-formula; the handler answers through the two settable properties.
 */
using System.Collections.Generic;

namespace UI.Common.Data
{
    public class BackgroundColorNeededEventArgs
    {
        public BackgroundColorNeededEventArgs (ExpUnit formula, int highlightedPosition, ExpUnit highlightedFormula)
        {
            Formula = formula;
            HighlightedFormula = highlightedFormula;
            HighlightedPosition = highlightedPosition;
        }

        public ExpUnit Formula { get; protected set; }
        
        public int HighlightedPosition { get; protected set; }

        public ExpUnit HighlightedFormula { get; protected set; }

        /// <summary>
        /// A handler that supplies colours sets IsHandled and fills ColorInfos; the constructor
        /// never creates ColorInfos, so it stays null until a handler assigns a list.
        /// </summary>
        public bool IsHandled { get; set; }

        public List<BackgroundColorInfo> ColorInfos { get; set; }
    }


}
