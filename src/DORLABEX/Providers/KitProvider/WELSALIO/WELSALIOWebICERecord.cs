/*
 * Declares an empty internal class with a parameterless constructor that does nothing.
 */
namespace DORLABEX.Providers.KitProvider.WELSALIO
{
    class WELSALIOWebICERecord
    {
        public WELSALIOWebICERecord() 
        {
        }
    }
}
