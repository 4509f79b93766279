/*
 * Empty entity that implements IOutput and adds no members of its own.
 */
using DORLABEX.ConnectionManager.Common.Interfaces;

namespace DORLABEX.ConnectionManager.Entities
{
    public class Output : IOutput
    {
    }
}
