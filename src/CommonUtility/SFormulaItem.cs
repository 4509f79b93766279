namespace CommonUtility
{
    public class SFormulaItem
    {
        public string FormulaName;
        public string FormulaDefinition;

        public SFormulaItem()
        {
        }

        /// <summary>
        /// The string must hold exactly one '|'. Anything else leaves both fields null.
        /// </summary>
        public SFormulaItem(string strSFormulaItem)
        {
            //A Waterfall Formula has this format:
            //     (name defined by user)|(content of formula defined by user)
            var samples = strSFormulaItem.Split(new char[]{'|'});
            if (samples.Length == 2)
            {
                FormulaName = samples[0];
                FormulaDefinition = samples[1];
            }
        }

        /// <summary>
        /// This is the same as FormulaDefinition but in cases where the first symbol is '
        /// it adds an extra '(space). This is a trick to avoid that ' in the cell is interpreted
        /// as an open string which is a trick used by Excel. The only requirement is that it must
        /// be the first symbol in the cell.
        /// </summary>
        public string FormulaDefinitionPreparedForExcel
        {
            get
            {
                if (FormulaDefinition.StartsWith("'"))
                {
                    // For example, 'abc becomes ' 'abc, so the leading apostrophe Excel hides is
                    // the added one and the user's own stays visible.
                    return "' " + FormulaDefinition;
                }
                return FormulaDefinition;
            }
        }

        public override string ToString()
        {
            // Round-trips with the string constructor as long as neither part contains '|'.
            return FormulaName + "|" + FormulaDefinition;
        }
    }
}
