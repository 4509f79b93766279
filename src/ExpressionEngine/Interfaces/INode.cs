using ExpressionEngine.ArithmeticTree;
using System;
using System.Collections.Generic;

namespace ExpressionEngine.Interfaces
{
    /// <summary>
    /// Each entity contained in expression is represented as <see cref="INode"/>.
    /// </summary>
    public interface INode : IDisposable
    {
        /// <summary>
        /// Unique Id.
        /// </summary>
        int Id { get; }

        /// <summary>
        /// Self explaining creation string to be used for clone method.
        /// </summary>
        string CreationString { get; }

        /// <summary>
        /// Type of node
        /// </summary>
        Type Type { get; }

        /// <summary>
        /// If true value of node cannot be changed.
        /// </summary>
        bool IsConstant { get; }

        /// <summary>
        /// Children of this node.
        /// </summary>
        IEnumerable<INode> Children { get; }

        /// <summary>
        /// All descendants of this node.
        /// </summary>
        IEnumerable<INode> AllDescendants { get; }

        /// <summary>
        /// Current node value represented as <see cref="IParameter"/>.
        /// </summary>
        /// <returns></returns>
        IParameter GetValue();

        /// <summary>
        /// Update node with new value.
        /// </summary>
        /// <param name="value"></param>
        void UpdateValue(IParameter value);

        /// <summary>
        /// Check if node value is default. For example if value of instance of type Integer is zero.
        /// </summary>
        /// <returns></returns>
        bool IsDefaultValue();

        /// <summary>
        /// Counts how many handles of this node are currently active.
        /// </summary>
        long ReferenceCounter { get; }

        /// <summary>
        /// Increment <see cref="ReferenceCounter"/>
        /// </summary>
        void IncrementReferenceCounter();

        /// <summary>
        /// Decrement <see cref="ReferenceCounter"/>
        /// </summary>
        void DecrementReferenceCounter();

        /// <summary>
        /// Delegate to be invoked when node value is updated.
        /// </summary>
        event ValueChangedDelegate OnValueChanged;

        /// <summary>
        /// Notify subscribers of <see cref="OnValueChanged"/> about value update.
        /// </summary>
        void NotifyValueChanged();

        /// <summary>
        /// Clone current node with all dependencies.
        /// </summary>
        /// <returns></returns>
        INode Clone();

        /// <summary>
        /// Return current node instance.
        /// </summary>
        INode This { get; }
    }
}
