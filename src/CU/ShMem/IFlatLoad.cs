/*
 * Single call that loads an object's contents from a FlatHandle and returns a bool.
 */
using System.Diagnostics.Eventing.Reader;

namespace CU.ShMem
{
    public interface IFlatLoad
    {
        bool Load(FlatHandle h);
    }
}
