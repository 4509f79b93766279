/*
 * Empty entity that implements IInput and adds no members of its own.
 */
using DORLABEX.ConnectionManager.Common.Interfaces;

namespace DORLABEX.ConnectionManager.Entities
{
    public class Input : IInput
    {
    }
}
