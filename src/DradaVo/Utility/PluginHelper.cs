using System;

namespace DradaVo.Utility
{
    /// <summary>
    /// Plug-in helpers; an enum value's display text is its Description attribute, as
    /// CommonUtility.Reflection reads it.
    /// </summary>
    public static class PluginHelper
    {
        public static string GetEnumDescription(this Enum value)
        {
            return CommonUtility.Reflection.GetEnumDescription(value);
        }
    }
}
