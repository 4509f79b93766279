/*
 * Record link over a string grid that returns each reply array unchanged, so its Value is the raw
 * string[,] from the data source; disposal of the base runs at most once.
 */
using DORLABEX.IPA.Data;
using DORLABEX.IPA.Interfaces;
using System;

namespace DORLABEX.IPA
{
    internal  class RTDValueLink : IPAArrayRecordLink<string[,]>
    {
        private volatile bool _disposedValue = false;

        public RTDValueLink(IPA.Data.IIPADataSource dataSource, string creationString,
                            IIPASymbol[] symbols, 
                            IIPAField[] fields):base(dataSource, creationString, symbols,  fields)
        {
        }

        /// <summary>
        /// Pass-through: no conversion, so consumers parse the cells themselves.
        /// </summary>
        protected override string[,] ProcessIPAReply(IIPASymbol[] symbols, IIPAField[] fields, string[,] data)
        {
            return data;
        }

        #region IDisposable Support

        /// <summary>
        /// The guard keeps repeated Dispose calls from disposing the base more than once.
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
