/*
 * Builds the currency list reply from the bundled currency-definitions XML. Only codes known to
 * the Kit's forex conversion are kept, and those also in its IDFX list are flagged. The link
 * registers as a Kit listener and also tries to build at once when a Kit exists. Each connect
 * notification rebuilds the whole list, and Release unregisters.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;

using DORLABEX.Clients.Common.Requests;
using DORLABEX.ConnectionManager.Factory.Common;

using DORLABEX.Base.Conversion;

using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.Forex;

using CU.ShMem;

using CommonUtility;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    /// <summary>
    /// Service link for Currency List.
    /// </summary>
    public class CurrencyListSvcLink : CurrencyListSvcLinkBase, KitListener
    {
        /// <summary> Constructor </summary>
        /// <param name="link"> NodeSvcLink for this instance </param>
        public CurrencyListSvcLink(NodeSvcLink link) : base(link)
        {
            KitProvider.Instance.AddListener(this);
            // Checking here covers a Kit that already exists when the link is created.
            // KitConnected then checks the connection status itself.
            if (KitProvider.Instance.Kit != null) {

                KitConnected();
            }
        }


        public void KitConnected()
        {
            IConnectionStatus kit = KitProvider.Instance.Kit;
            if (kit.ConnectionStatus != EConnectionStatus.Connected) { return; } 
            
            // Clearing first makes a rebuild after reconnecting replace the list rather than
            // append to it.
            ReplyBuilder.RemoveAll();
            GenerateReply(kit as Kit);
            FlushReply();
        }

        private void GenerateReply(Kit kit)
        {
            Stream xmlStream = AvalancheXMLs.CurrenciesDefinitions;

            XmlDocument currencyDoc = new XmlDocument();

            currencyDoc.Load(xmlStream);
            // The stream can be closed right after Load because the whole document is now held in
            // memory.
            xmlStream.Close();


            //Get only the Currencies known to the forex conversion
            IForexManager forexManager = (kit as ForexAndUnitConversionFacet).GetForexConversion();

            List<string> forexCurrencyCodes = forexManager.AllCurrencyCodes();
            List<string> IDFXCurrencyCodes = forexManager.IDFXCurrencyCodes();

            if (currencyDoc.SelectSingleNode("CurrencyInfos") != null)
            {
                XmlNodeList CurrencyNodes = currencyDoc.GetElementsByTagName("CurrencyInfo");


                for (int cnt = 0; cnt < CurrencyNodes.Count; cnt++)
                {
                    // Only CurrencyInfo elements whose first child is named Code are used. The
                    // second and third children are then read as description and country by
                    // position, not by name.
                    if (CurrencyNodes[cnt].HasChildNodes && CurrencyNodes[cnt].ChildNodes.Item(0) != null && CurrencyNodes[cnt].ChildNodes.Item(0).Name == "Code")
                    {
                        string avoCurrency = CurrencyNodes[cnt].ChildNodes.Item(0).InnerText;

                        if (forexCurrencyCodes.Contains(avoCurrency))
                        {
                            string description = CurrencyNodes[cnt].ChildNodes.Item(1).InnerText;
                            string country = CurrencyNodes[cnt].ChildNodes.Item(2).InnerText;
                            // The IDFX flag tests the same Code text, so a code found in both
                            // lists gives one entry with IsIDFX true.
                            Boolean isIDFXCurrency = IDFXCurrencyCodes.Contains(CurrencyNodes[cnt].ChildNodes.Item(0).InnerText) ? true : false;

                            ReplyBuilder.AddNew();
                            ReplyBuilder.SetCode(avoCurrency);
                            ReplyBuilder.SetDescription(description);
                            ReplyBuilder.SetCountry(country);
                            ReplyBuilder.SetIsIDFX(isIDFXCurrency);
                        }
                    }
                }
            }
        }


        public void KitDisconnected()
        {
            //Not Needed here 
        }

        public override void Release()
        {
            KitProvider.Instance.RemoveListener(this);
            base.Release();
        }
    }
}
