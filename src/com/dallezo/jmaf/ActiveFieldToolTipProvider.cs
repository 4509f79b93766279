/*
 * Returns tooltip text for an ActiveField together with a value for that field.
 */
using com.dallezo.jmaf.tuple;

namespace com.dallezo.jmaf {

    public interface ActiveFieldToolTipProvider {
        string GetToolTipTextFor(ActiveField field, object fieldValue);
    }
}
