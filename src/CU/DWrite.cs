/*
 * Callback that appends the text form of a value to a StringBuilder.
 */
using System.Text;

namespace CU
{
    public delegate void DWrite<T>(StringBuilder sb, T value);
}
