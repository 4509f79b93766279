/*
 * Describes a one-argument conversion from argumentType to returnType; canConvert checks a value
 * before invoke, and a dispose hint is given for the argument.
 */
using System;

namespace DalleZo.Avalanche.Langugage
{
  public interface ImplicitConvertFunction
  {
    Type        argumentType{get;}
    Type        returnType{get;}
    bool        canConvert(object o);
    bool        shouldCallerTryToDisposeOfArgument{get;}
    Object      invoke(object o);
  }
}
