/*
 * Strategy entry that pairs a display name with a string ID.
 */
using DORLABEX.CScreen.Interfaces;

namespace DORLABEX.CScreen.Model
{
    public class CSStrategy : ICSStrategy
    {
        public string DisplayName { get; set; }
        public string ID { get; set; }
    }
}
