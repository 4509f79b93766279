/*
 * Token contract made of definition text, an index and a position.
 */
using System;

namespace JaltaZa.Interfaces
{
    public interface IExpToken
    {
        string Definition { get; set; }
        int Index { get; set; }
        int Position { get; set; }

    }
}
