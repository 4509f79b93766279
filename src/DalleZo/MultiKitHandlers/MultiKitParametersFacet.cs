/*
 * Sends KitParametersFacet calls made on a group of kits to the kits themselves, choosing the
 * action from the called method's name, with property accessors matched as names such as
 * get_KitParameters. Kits without the facet are skipped, so the order of the kits array decides
 * which kit answers a read.
 */
using System.Reflection;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.MultiKitHandlers
{
    [MultiFacetHandlerClass(typeof(KitParametersFacet))]
    public class MultiKitParametersFacet
    {
        [MultiFacetHandlerMethod(typeof(KitParametersFacet))]
        public static object MultiKitParametersFacetHandler(Kit[] kits, MethodInfo method, object[] parameters)
        {
            // Reads and editors come from the first kit with parameters, but a set goes to every
            // such kit. Other method names return null.
            if (method.Name == "get_KitParameters")
            {
                foreach (Kit kit in kits)
                {
                    if (kit is KitParametersFacet)
                    {
                        return (kit as KitParametersFacet).KitParameters;
                    }
                }
            }
            else if (method.Name == "set_KitParameters")
            {
                foreach (Kit kit in kits)
                {
                    // The value is cast with as, so a value that is not KitParameters sets null on
                    // each capable kit.
                    if (kit is KitParametersFacet)
                    {
                        (kit as KitParametersFacet).KitParameters = parameters[0] as KitParameters;
                    }
                }
            }
            else if (method.Name == "get_Username")
            {
                // Username and Password are read from the first capable kit only, not merged
                // across kits.
                foreach (Kit kit in kits)
                {
                    if (kit is KitParametersFacet)
                    {
                        return (kit as KitParametersFacet).Username;
                    }
                }
            }
            else if (method.Name == "get_Password")
            {
                foreach (Kit kit in kits)
                {
                    if (kit is KitParametersFacet)
                    {
                        return (kit as KitParametersFacet).Password;
                    }
                }
            }
            else if (method.Name == "GetEditor")
            {
                foreach (Kit kit in kits)
                {
                    if (kit is KitParametersFacet)
                    {
                        // parameters[0] goes to the first capable kit alone, so the editor comes
                        // from that one kit.
                        return (kit as KitParametersFacet).GetEditor(parameters[0] as KitParameters);
                    }
                }
            }
            else if (method.Name == "GetParametersTester")
            {
                foreach (Kit kit in kits)
                {
                    if (kit is KitParametersFacet)
                    {
                        return (kit as KitParametersFacet).GetParametersTester();
                    }
                }
            }
            // Also reached after a set, and when no kit supports the facet, so every read then
            // yields null.
            return null;
        }
    }
}
