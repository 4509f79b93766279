using System.Collections.Generic;
using XL.Common.Interfaces;
using XL.Core.Block.Interfaces;
using XL.Core.Block.Components;
using XL.Core;

namespace XL.Services
{
    /// <summary>
    /// Adds no behaviour of its own and only exposes the base class constructors under this name.
    /// </summary>
    public class TimeAndSalesXL : TimeAndSalesXL_V2
    {
        public TimeAndSalesXL(IXLContextFactory xlContextFactory): base(xlContextFactory) { }

        public TimeAndSalesXL(IXLContextFactory xlContextFactory, IList<IList<object>> snapshotValues) : base(xlContextFactory, snapshotValues) { }

        public TimeAndSalesXL(IXLContextFactory xlContextFactory, object[,] snapshotValues) : base(xlContextFactory, snapshotValues) { }
    }
}
