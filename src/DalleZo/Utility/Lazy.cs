/*
 * Three delegate types: a lazy change notice, a lazy resolver that returns an object, and a
 * disposal notice for ref-counted objects.
 */
using DalleZo.Avalanche.KitSupport;

namespace DalleZo.Utility {
  public delegate void LazyChangeEvent();
  public delegate object LazyResolver();

  public delegate void RefCountedDisposed(RefCounted obj);
}
