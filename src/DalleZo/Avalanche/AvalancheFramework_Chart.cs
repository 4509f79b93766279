/*
 * Declares change callbacks for format definitions and a facet that returns a debug text item for
 * a root. It also declares an internal reader with a per-row ReadOne step over a time-series
 * iterator and a FinalizePages step.
 */
using System.Windows.Forms;
using CommonUtility;
namespace DalleZo.Avalanche
{
    public delegate void FormatDefChanged(LiveFormatDef d);
    public delegate void FormatDefinitionChanged();
    public delegate void GEHDelegate();
}
namespace DalleZo.Avalanche
{
    public interface IDebugChainFacet
    {
        DalleZo.Utility.IDebugTextItem GetDebugChainItemFor(string root);
    }

    internal interface FieldReader
    {
        void ReadOne(DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesIterator iter);
        void FinalizePages();
    }
}
