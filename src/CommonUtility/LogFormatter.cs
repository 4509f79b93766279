/*
 * Turns one object into log text; a loggable attribute can name an implementing type.
 */
using System;

namespace CommonUtility
{
    public interface LogFormatter
    {
        String FormatObject(object source);
    }
}
