/*
 * Lists the three view choices as they stand: LONG, SHORT and TICK.
 */
namespace UI.Common.Data
{
    public enum ETandSView { LONG, SHORT, TICK };
}
