/*
 * Records a reader's remaining text so parsing can be undone. Commit keeps the progress and
 * reports how many characters were consumed, while Rollback or Dispose restore the reader; after
 * either, the transaction is inactive and later calls do nothing.
 */
using System;

namespace CU
{
    public class StrReaderTransaction : IStrReaderTransaction, IDisposable
    {
        StrReader myReader;
        StrView myRollbackView;

        public StrReaderTransaction(StrReader rd)
        {
            myReader = rd;
            myRollbackView = rd.PeekToEnd();
        }

        public bool IsActive { get { return myReader != null; } }

        public void Dispose()
        {
            Rollback();
        }

        public int Commit()
        {
            if (!IsActive)
                return 0;

            // Characters consumed since the start: 10 remaining then and 6 now gives 4.
            var ret = myRollbackView.Length - myReader.Length;
            myReader = null;
            myRollbackView = StrView.Null;
            return ret;
        }

        public int Rollback()
        {
            if (IsActive)
            {
                myReader.Set(myRollbackView);
                myReader = null;
                myRollbackView = StrView.Null;
            }
            return 0;
        }
    }
}
