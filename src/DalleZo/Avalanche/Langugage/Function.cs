/*
 * Describes a callable language function by name and argument types. It also gives a dispose hint
 * for each argument and invokes over an object array.
 */
using System;


namespace DalleZo.Avalanche.Langugage
{
  public interface Function
  {
    string        name{get;}
    Type[]        argumentTypes{get;}
    bool[]        shouldCallerTryToDisposeOfArguments{get;}
    object        invoke(object[] arguments);
  }
}
