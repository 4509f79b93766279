/*
 * Defines the concrete service types for each kind of IPA request. Each class adds only a
 * constructor that forwards the request, the service link and the client to its base, so the work
 * happens in Common.Services.Service or Common.Services.SnapshotService. Each constructor's
 * parameter type ties its service to one request class. The base class each service derives from
 * decides whether the request is served as a snapshot.
 */
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Clients.Common.Interfaces;
using DORLABEX.Clients.IPA;
using DORLABEX.Clients.IPA.Requests;
namespace DORLABEX.Providers.IPAProvider.Services
{
    internal class SnapshotIPACellSvc : Common.Services.SnapshotService
    {
        /// <summary>
        /// The constructors are internal, so only code in this assembly can create these services.
        /// </summary>
        internal SnapshotIPACellSvc(IPACellRequest request, NodeSvcLink service, IClient<ConnectionManager.Factory.IPA.IIPAConnector> provider)
            : base(request, service, provider)
        {
        }
    }
    
    internal class IPACellSvc : Common.Services.Service
    {
        internal IPACellSvc(IPACellRequest request, NodeSvcLink service, IClient<ConnectionManager.Factory.IPA.IIPAConnector> provider)
            : base(request, service, provider)
        {
        }
    }
    
    /// <summary>
    /// Derives from SnapshotService and has no Service counterpart; its request is always built
    /// with the snapshot flag set to true.
    /// </summary>
    internal class IPAFieldAutoSuggestSvc : Common.Services.SnapshotService
    {
        internal IPAFieldAutoSuggestSvc(IPAFieldListRequest request, NodeSvcLink service, IClient<ConnectionManager.Factory.IPA.IIPAConnector> provider)
            : base(request, service, provider)
        {
        }
    }

    internal class SnapshotIPAFieldListSvc : Common.Services.SnapshotService
    {
        internal SnapshotIPAFieldListSvc(IPAFieldListRequest request, NodeSvcLink service, IClient<ConnectionManager.Factory.IPA.IIPAConnector> provider)
            : base(request, service, provider)
        {
        }
    }
    
    internal class IPAFieldListSvc : Common.Services.Service
    {
        internal IPAFieldListSvc(IPAFieldListRequest request, NodeSvcLink service, IClient<ConnectionManager.Factory.IPA.IIPAConnector> provider)
            : base(request, service, provider)
        {
        }
    }
    
    /// <summary>
    /// The min-date request has only this Service form, and its request type takes no snapshot
    /// flag.
    /// </summary>
    internal class IPAMinDateSvc : Common.Services.Service
    {
        internal IPAMinDateSvc(IPAMinDateRequest request, NodeSvcLink service, IClient<ConnectionManager.Factory.IPA.IIPAConnector> provider)
            : base(request, service, provider)
        {
        }
    }

    internal class SnapshotIPATableSvc : Common.Services.SnapshotService
    {
        internal SnapshotIPATableSvc(IPATableRequest request, NodeSvcLink service, IClient<ConnectionManager.Factory.IPA.IIPAConnector> provider)
            : base(request, service, provider)
        {
        }
    }
    
    /// <summary>
    /// Pairs with SnapshotIPATableSvc, and the request's IsSnapshot value decides which of the two
    /// serves a table request.
    /// </summary>
    internal class IPATableSvc : Common.Services.Service
    {
        internal IPATableSvc(IPATableRequest request, NodeSvcLink service, IClient<ConnectionManager.Factory.IPA.IIPAConnector> provider)
            : base(request, service, provider)
        {
        }
    }
}
