/*
 * Collects identifiers that share one fixed set of fields. It then sends a single IDAPIRequest for
 * all of them and reports that request's status changes as its own. Identifiers are compared
 * case-insensitively, so adding "ABC" and then "abc" keeps only one entry. Field and value reads
 * go straight to the request, so SendRequest must run before ReadField or GetValues.
 */
namespace DORLABEX.IDAPI.Data
{
    #region

    using DalleZo.Avalanche;
    using DalleZo.Avalanche.Utility;
    using System.Collections.Generic;
    using System.Linq;
    using Interfaces;

    #endregion

    public class IDAPIAggregateResolver : RefCountedStatusSource, IIDAPIRequest
    {
        private IIDAPIField[] myFields;
        private IDAPIRequest myRequest;
        private HashSet<string> myIdentifiers = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);

        public IDAPIAggregateResolver(string identifier, IEnumerable<IIDAPIField> fields)
            : base(StatusCode.Downloading, new SimpleStatusDescription("Downloading"))
        {
            myIdentifiers.Add(identifier);
            // The fields are copied into an array once here, so later changes to the sequence the
            // caller passed are not seen.
            myFields = fields.ToArray();
        }

        public void AddIdentifier(string identifier)
        {
            myIdentifiers.Add(identifier);
        }

        public object ReadField(string identifier, IIDAPIField field)
        {
            return myRequest.ReadField(identifier, field);
        }

        public Dictionary<IIDAPIField, object> GetValues(string identifier)
        {
            return myRequest.GetValues(identifier);
        }

        public HashSet<string> Identifiers
        {
            get { return myIdentifiers; }
        }

        public void SendRequest(IDAPIConnection connection)
        {
            myRequest = new IDAPIRequest(connection, Identifiers, Fields, true, null);
            myRequest.StatusChangedEvent += onRequest_StatusChanged;
        }

        private void onRequest_StatusChanged(StatusSource source)
        {
            // Copies the request's code and description onto this object, replacing the
            // Downloading status set in the constructor.
            this.SetStatus(source.StatusCode, source.StatusDescription);
        }

        protected override void dispose()
        {
            // Before SendRequest there is no request, so disposal does nothing. After it, the
            // request's reference count is released and the field is cleared.
            if (myRequest != null)
            {
                myRequest.DecrementRefCount();
                myRequest = null;
            }
        }

        public IEnumerable<IIDAPIField> Fields
        {
            get { return myFields; }
        }
    }
}
