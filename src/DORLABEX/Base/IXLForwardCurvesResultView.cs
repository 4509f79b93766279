/*
 * Read-only forward curves result: a DateTime timeline, column headers, and snapshot rows held as
 * nested object lists.
 */
using System;
using System.Collections.Generic;

namespace DORLABEX.Base
{
    public interface IXLForwardCurvesResultView
    {
        DateTime[] Timeline
        {
            get;
        }

        string[] Headers
        {
            get;
        }

        List<List<object>> SnapshotData
        {
            get;
        }
    }
}
