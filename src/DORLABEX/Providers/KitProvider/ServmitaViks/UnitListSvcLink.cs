/*
 * Publishes the kit's list of conversion units once its unit-conversion manager has settled. On
 * connect the kit is used as a forex and unit-conversion facet. A manager that is still
 * downloading is watched through its status event; otherwise the check is queued at once through
 * Node.Instance.Invoke. CheckIsCompleted does nothing while the manager is downloading, so it can
 * run repeatedly until a settled status arrives.
 */
using DORLABEX.Base.Conversion;
using CU.ShMem;
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    public class UnitListSvcLink : UnitListSvcLinkBase, KitListener
    {
        private ForexAndUnitConversionFacet myKit;

        public UnitListSvcLink(NodeSvcLink link): base(link)
        {
            KitProvider.Instance.AddListener(this);
        }

        public void KitConnected()
        {
            var kit = KitProvider.Instance.Kit;

            if (kit.ConnectionStatus != CommonUtility.EConnectionStatus.Connected)
                return;

            myKit = kit as ForexAndUnitConversionFacet;

            var uomManager = myKit.GetUnitConversion();
            if (uomManager.StatusCode == StatusCode.Downloading)
            {
                // A pending manager is handled on its next status change; the handler is removed
                // in Release.
                uomManager.StatusChangedEvent += OnUomManagerStatusChanged;
            }
            else
            {
                Node.Instance.Invoke(CheckIsCompleted);
            }
        }

        private void OnUomManagerStatusChanged(StatusSource source)
        {
            // If Node.Instance is null, no check is queued.
            Node.Instance?.Invoke(CheckIsCompleted);
        }

        private void CheckIsCompleted()
        {
            var uomManager = myKit.GetUnitConversion();
            // An OK status produces the unit list; any other settled status flushes an empty reply.
            if (uomManager.StatusCode == StatusCode.Ok)
            {
                // Clearing first means each Ok check rebuilds the whole list rather than adding to
                // the previous reply.
                ReplyBuilder.RemoveAll();
                foreach (var item in uomManager.AllConversionUnits())
                {
                    ReplyBuilder.AddNew();
                    ReplyBuilder.SetCode(item.code);
                    ReplyBuilder.SetUnitType(item.unit_type);
                    ReplyBuilder.SetDescription(item.description);
                    // These flags arrive as numbers; any nonzero value counts as true.
                    ReplyBuilder.SetIsUsed(item.is_used != 0);
                    ReplyBuilder.SetIsOK(item.is_ok != 0);
                }
                FlushReply();
            }
            else if (uomManager.StatusCode != StatusCode.Downloading)
            {
                FlushReply();
            }
        }

        /// <summary>
        /// Disconnect leaves the facet and the status subscription in place until Release.
        /// </summary>
        public void KitDisconnected()
        {
        }

        public override void Release()
        {
            if (myKit != null)
                myKit.GetUnitConversion().StatusChangedEvent -= OnUomManagerStatusChanged;
            KitProvider.Instance.RemoveListener(this);
            base.Release();
        }
    }
}
