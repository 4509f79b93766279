/*
 * Handles a call made on a proxy, given the invoked method and its arguments, and returns the
 * result.
 */
using System;
using System.Reflection;

namespace DalleZo.Utility {
  public delegate object DynamicProxyTarget(object proxy, MethodInfo method, Object[] parameters);
}
