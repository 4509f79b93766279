using System;

namespace JaltaZa.Interfaces
{
    /// <summary>
    /// An actual node in the expression tree that is able to evaluate the current value
    /// </summary>
    public interface IExpNode:IDisposable
    {
        /// <summary>
        /// Current computed value; read by parent nodes when recalculating.
        /// </summary>
        IExpValue Value { get;}
        bool IsChanging { get; }
        string Definition { get; set; }

        /// <summary>
        /// ValueChanging fires before Value is replaced and ValueChanged after.
        /// </summary>
        event ValueChangingEventHandler ValueChanging;
        event ValueChangedEventHandler ValueChanged;
        
    }
}
