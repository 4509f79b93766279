using System;
using System.Collections.Generic;
using DalleZo.Avalanche;
using DalleZo.Utility;

namespace DORLABEX.WELSALIO.Interfaces
{
    /// <summary>
    /// Live values of one WELSALIO symbol; its status tells when they are in, its holder releases it.
    /// </summary>
    public interface IITDSRecord : StatusSource, RefCounted
    {
        object ReadField(IITDSField field);
    }
}
