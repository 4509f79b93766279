/*
 * Declares what an ELJ connection manager exposes beyond the common manager contract: the extra
 * connectors given at construction, kit replacement events and CQ token changes.
 */
using System;
using DradaVo.ConnectionManager.Common.Interfaces;
using DradaVo.ConnectionManager.ELJ.Entities;
using EvbeRix;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.ConnectionManager.Factory.WELSALIO;
using DORLABEX.ConnectionManager.Factory.IDAPI;
using DORLABEX.ConnectionManager.Factory.CloudQuant;

namespace DradaVo.ConnectionManager.ELJ.Interfaces
{
    public interface IELJConnectionManager : IConnectionManager<Input, Output>
    {
        /// <summary>
        /// Raised with each newly created kit.
        /// </summary>
        event Action<ELJKit> KitChanged;

        #region IELJConnectionManager members
        IRecognitionConnector RecognitionConnector { get; }
        IITDSConnector WELSALIOConnector { get; }
        IIDAPIConnector IDAPIConnector { get; }
        #endregion

        void ChangeCQToken(string token);
    }
}
