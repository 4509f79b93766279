using System.Collections.Generic;
using System.Linq;

namespace CommonUtility
{
    public static class ListStringExtension
    {
        
        /// <summary>
        /// Converts a list of strings into the useful display string, joined by the | character.
        /// </summary>
        public static string ListToDisplay(this List<string> input)
        {
            return string.Join("|", input);
        }
    }
}
