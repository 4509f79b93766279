/*
 * Lets an object give back the ProxyKit it is held by.
 */
namespace DalleZo.Avalanche.ProxyKitSupport
{
  public interface IHeldByProxyKit
  {
    ProxyKit GetProxyKitInternal();
  }


}
