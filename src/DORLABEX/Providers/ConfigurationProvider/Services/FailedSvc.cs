/*
 * Builds a one-shot failure reply for a proxy service call, either as an error message or as a
 * scalar error code, and disposes itself in the constructor once that reply is set.
 */
using System;
using DORLABEX.Common;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common.Services;
using CU.ShMem;

namespace DORLABEX.Providers.ConfigurationProvider.Services
{
  /// <summary>
  /// Service to indicate error when updating Configuration.
  /// </summary>
  class FailedSvc : ProxyService
  {
    public FailedSvc(NodeSvcLink service, String error) : base(service)
    {
      SetError(error);
      Dispose();
    }

    public FailedSvc(NodeSvcLink service, Int32 errorCode) : base(service)
    {
      SetReply(DORLABEX.Common.DLValues.SMValueFactory.Instance.ConstructScalar(errorCode));
      Dispose();
    }
  }
}
