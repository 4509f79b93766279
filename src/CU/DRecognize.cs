/*
 * Measures how many leading characters of a view it recognizes.
 */
namespace CU
{
    public delegate int DRecognize(StrView s);
}
