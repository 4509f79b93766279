/*
 * Groups formula or FC entries under one folder name as a flat array.
 */
namespace FormulasAndCurves.Model
{
    public class FormulaOrFCFolder
    {
        public string Folder { get; set; }
        public FormulaOrFC[] Formulas { get; set; }
    }
}
