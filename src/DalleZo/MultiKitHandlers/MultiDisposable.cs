/*
 * On Dispose of the combined kit, resets the cached MultiSymbolResolver and MultiConnectionStatus
 * singletons, so later calls rebuild them for whichever kits are passed then; the kits themselves
 * are not touched here.
 */
using System;
using System.Reflection;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche;

namespace DalleZo.MultiKitHandlers
{
    [MultiFacetHandlerClass(typeof(IDisposable))]
    public class MultiDisposable
    {
        [MultiFacetHandlerMethod(typeof(IDisposable))]
        public static void MultiDisposableHandler(Kit[] kits, MethodInfo method, object[] parameters)
        {
            if (method.Name == "Dispose")
            {
                MultiSymbolResolver.DeinitInstance();
                MultiConnectionStatus.DeinitInstance();
            }
        }
    }
}
