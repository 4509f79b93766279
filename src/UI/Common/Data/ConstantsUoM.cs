/*
 * Holds the bracket and separator strings that mark unit-of-measure text.
 */
namespace UI.Common.Data
{
    public class ConstantsUoM
    {
        public const string beginUoM = "[";
        public const string endUoM = "]";

        public const string forexAndUnitSeparator = "/";

    }
}
