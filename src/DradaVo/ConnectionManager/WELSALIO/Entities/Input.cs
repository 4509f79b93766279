/*
 * Holds the WELSALIO connection settings that are passed unchanged to the session manager when
 * connecting. The setters are private and the constructor is internal, so the values are fixed
 * once the object is built.
 */
using DradaVo.ConnectionManager.Common.Interfaces;

namespace DradaVo.ConnectionManager.WELSALIO.Entities
{
    public class Input : IInput
    {
        public string Url { get; private set; }

        public string Token { get; private set; }
        public bool IncludeSystemPrices { get; private set; }
        public bool IncludeBlockSystemPrices { get; private set; }

        internal Input(string url, string token, bool includeSystemPrices, bool includeBlockSystemPrices)
        {
            Url = url;
            Token = token;
            IncludeSystemPrices = includeSystemPrices;
            IncludeBlockSystemPrices = includeBlockSystemPrices;
        }
    }
}
