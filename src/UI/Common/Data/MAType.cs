/*
 * Lists three kinds, Simple, Rolling and Exponential; Simple comes first and so is the default
 * value.
 */
namespace UI.Common.Data
{
    public enum MAType
    {
        Simple,
        Rolling,
        Exponential,
    }
}
