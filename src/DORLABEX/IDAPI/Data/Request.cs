/*
 * Carries one data-API request of one of three kinds, a snapshot, a historic range or a bond-curve
 * range; the constructor used decides the kind flag and which callback is set.
 */
using DORLABEX.IDAPI.Interfaces;
using System;
using System.Collections.Generic;

namespace DORLABEX.IDAPI.Data
{
    internal class Request
    {
        /// <summary>
        /// Snapshot request: both kind flags stay false and only Callback is set, with StartDate
        /// and EndDate left at MinValue.
        /// </summary>
        public Request(Identifier[] identifiers, IIDAPIField[] fields, bool preventCounting, Action<Dictionary<string, Dictionary<IIDAPIField, object>>, string> callback)
        {
            Identifiers = identifiers;
            Fields = fields;
            PreventCounting = preventCounting;
            Callback = callback;
        }

        /// <summary>
        /// Historic request: sets IsHistoric and HistoricCallback, and PreventCounting stays false.
        /// </summary>
        public Request(Identifier[] identifiers, IIDAPIField[] fields, DateTime startDate, DateTime endDate, EHistoricDataRequestType rqType, 
            Action<Dictionary<string, List<Dictionary<IIDAPIField, object>>>, string> callback)
        {
            Identifiers = identifiers;
            Fields = fields;
            StartDate = startDate;
            EndDate = endDate;
            RequestType = rqType;
            HistoricCallback = callback;
            IsHistoric = true;
        }

        /// <summary>
        /// Bond-curve request: the curve IDs are stored as Identifiers, IsBondCurveRequest is set
        /// and results go to BondCurvesCallback.
        /// </summary>
        public Request(Identifier[] curveIds, IIDAPIField[] fields, DateTime startDate, DateTime endDate, ECurveDataRequestType rqType, 
            Action<Dictionary<string, List<Dictionary<IIDAPIField, object>>>,Dictionary<string, Dictionary<IIDAPIField, object>>, string> callback)
        {
            Identifiers = curveIds;
            Fields = fields;
            StartDate = startDate;
            EndDate = endDate;
            CurveRequestType = rqType;
            BondCurvesCallback = callback;
            IsBondCurveRequest = true;
        }

        /// <summary>
        /// Each constructor sets at most one of these flags, and the non-null callback matches it.
        /// </summary>
        public bool IsHistoric;
        public bool IsBondCurveRequest;
        public bool PreventCounting;
        public Identifier[] Identifiers;
        public IIDAPIField[] Fields;
        public DateTime StartDate = DateTime.MinValue;
        public DateTime EndDate = DateTime.MinValue;
        public EHistoricDataRequestType RequestType;
        public ECurveDataRequestType CurveRequestType;
        public Action<Dictionary<string, Dictionary<IIDAPIField, object>>, string> Callback;
        public Action<Dictionary<string, List<Dictionary<IIDAPIField, object>>>, string> HistoricCallback;
        public Action<Dictionary<string, List<Dictionary<IIDAPIField, object>>>,Dictionary<string, Dictionary<IIDAPIField, object>>, string> BondCurvesCallback;
    }
}
