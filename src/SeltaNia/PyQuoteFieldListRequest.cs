/*
 * Holds one snapshot flag from the constructor, unchanged.
 */
namespace SeltaNia
{
    public class PyQuoteFieldListRequest
    {
        public bool IsSnapshot;

        public PyQuoteFieldListRequest(bool isSnapshot)
        {
            IsSnapshot = isSnapshot;
        }
    }
}
