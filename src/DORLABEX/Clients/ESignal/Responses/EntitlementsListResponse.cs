/*
 * Reads the connector's enablements once and packs them into one var record: the code list under
 * HK_CODES, plus one boolean entry for each bool property.
 */
using DORLABEX.Clients.Common.Responses;
using DORLABEX.ConnectionManager.Factory.ESignal;
using CU.ShMem;
using System.Reflection;
using System.Linq;

namespace DORLABEX.Clients.ESignal.Responses
{
    public class EntitlementsListResponse : ConnectionlessResponse<Requests.EntitlementsListRequest, IESignalConnector, TVarRecord>
    {
        public const string HK_CODES = "Codes";

        internal EntitlementsListResponse(Requests.EntitlementsListRequest request, IESignalConnector dp) : base(request, dp) { }
        protected override TVarRecord GetResponseValue()
        {
          var enablements = Connector.GetEnablements();

          TVarRecord value = DORLABEX.Common.DLValues.SMValueFactory.Instance.ConstructVarRecord();

          var codes = enablements.AllCodes;
          // A null code list is stored as FlatHandle.Null rather than skipped, so the HK_CODES key
          // is always present.
          value.Set(HK_CODES, codes != null ? CU.ShMem.FlatHandle.AllocStringArray(codes) : CU.ShMem.FlatHandle.Null);

          var boolType = typeof(bool);
          // Reflection picks the runtime type's public properties whose type is exactly bool, and
          // stores each one under its property name.
          foreach (var pi in enablements.GetType().GetProperties().Where(it => it.PropertyType == boolType))
          {
            value.Set(pi.Name, CU.ShMem.FlatHandle.AllocScalar((bool)pi.GetValue(enablements)));
          }
          return value;
        }
    }
}
