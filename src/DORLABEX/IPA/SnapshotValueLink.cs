/*
 * Non-generic array record link that is also declared as an IValueLink, adding only a guard so
 * disposal of the base runs at most once.
 */
using DORLABEX.IPA.Interfaces;
using System;

namespace DORLABEX.IPA
{
    internal class SnapshotValueLink : IPAArrayRecordLink, IValueLink
    {
        private volatile bool _disposedValue = false;

        public SnapshotValueLink(IPA.Data.IIPADataSource dataSource, string creationString,
                       IIPASymbol[] symbols,
                       IIPAField[] fields) : base(dataSource, creationString, symbols, fields)
        {
        }

        #region IDisposable Support

        /// <summary>
        /// Repeated Dispose calls reach base.Dispose only the first time.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    base.Dispose();
                }

                _disposedValue = true;
            }
        }

        public override void Dispose()
        {
            Dispose(true);
        }
        #endregion

    }
}
