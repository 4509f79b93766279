/*
 * List of blocks that acts as one block by running each operation on every member in list order.
 * Members tied to a single location or size, such as context, row and column counts, address, Move
 * and Translate by address, throw the library NotSupportedException. IsTransposed is the
 * collection's own flag, toggled by each Transpose call regardless of the members' state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CU.Core.Test;
using XL.Core.Block.Exceptions;
using XL.Core.Block.Interfaces;
using NotSupportedException = XL.Core.Block.Exceptions.NotSupportedException;

namespace XL.Core.Block
{
    public class XLBlockCollection : List<IXLBlock>, IXLBlock
    {
        private bool _isTransposed;
        public XLBlockCollection(IEnumerable<IXLBlock> collection) : base(collection)
        {
            
        }

        public XLBlockCollection(int capacity) : base(capacity)
        {
        }

        public XLBlockCollection()
        {
        }

        /// <summary>
        /// Explicit interface members, so callers only reach these throws through an IXLBlock
        /// reference.
        /// </summary>
        XLContext IXLBlock.XLContext { get { throw new NotSupportedException("XLBlockCollection does not support Context."); } }
        int IXLBlock.ColumnCount { get { throw new NotSupportedException("XLBlockCollection does not support ColSpan."); } }
        int IXLBlock.RowCount { get { throw new NotSupportedException("XLBlockCollection does not support RowSpan."); } }
        CellAddress IXLBlock.Address { get { throw new NotSupportedException("XLBlockCollection does not support Address."); } }
        void IXLBlock.Move(CellAddress position) { throw new NotSupportedException("XLBlockCollection does not support Move."); }
        void IXLBlock.Translate(CellAddress position) { throw new NotSupportedException("XLBlockCollection does not support Translate(CellAddress)."); }
        /// <summary>
        /// First member error in list order; null when no member has one or the list is empty.
        /// </summary>
        Exception IXLBlock.Error { get { return this.FirstOrDefault(it => it.Error != null)?.Error; } }

        public bool IsTransposed { get { return _isTransposed; } }
        void IXLBlock.Clear()
        {
            foreach (var block in this)
                block.Clear();
        }

        /// <summary>
        /// Public and virtual, unlike Clear and Fill, so subclasses can change how the whole
        /// collection commits.
        /// </summary>
        public virtual void Commit()
        {
            foreach (var block in this)
                block.Commit();
        }

        void IXLBlock.Fill()
        {
            foreach (var block in this)
                block.Fill();
        }

        /// <summary>
        /// Relative move: each member shifts by the same row and column offsets, keeping their
        /// layout.
        /// </summary>
        public void Translate(int rows, int columns)
        {
            foreach (var block in this)
                block.Translate(rows, columns);
        }

        public void Transpose()
        {
            foreach (var block in this)
                block.Transpose();

            // Toggled once per call: two calls leave the flag false again.
            _isTransposed = !_isTransposed;
        }

        public void Transpose(CellAddress center)
        {
            foreach (var block in this)
                block.Transpose(center);

            // Shares the flag with the parameterless Transpose, so mixing the two still just
            // alternates it.
            _isTransposed = !_isTransposed;
        }

        bool IXLBlock.TryClear()
        {
            var success = true;
            // The member call comes before && so every member is tried even after a failure; the
            // result is true only when all succeed, and true for an empty list.
            foreach (var block in this)
                success = block.TryClear() && success;

            return success;
        }

        public virtual bool TryCommit()
        {
            var success = true;
            // Same all-members rule as TryClear: one failing commit does not stop the rest.
            foreach (var block in this)
                success = block.TryCommit() && success;

            return success;
        }

        bool IXLBlock.TryFill()
        {
            var success = true;
            foreach (var block in this)
                success = block.TryFill() && success;

            return success;
        }
    }
}
