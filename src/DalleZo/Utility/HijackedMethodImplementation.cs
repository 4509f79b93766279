/*
 * Replacement body for a call, given the real object, the proxy and the arguments.
 */
namespace DalleZo.Utility {
  public delegate object HijackedMethodImplementation(object realObject, object proxy,
    object[] parameters);
}
