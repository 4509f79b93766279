/*
 * Defines the fixed-income cell service, which asks for one value given a source cell, an
 * instrument and a field, and reads the reply as a variable value. Construct builds the request
 * parameters, creates the service from them and then disposes the parameters. IdentifierName and
 * FieldName cache the request's text on first read. FixedIncomeCellSvcLinkBase is the provider
 * side; its SetObjReply writes one object to the reply and flushes it.
 */
using System;
using DORLABEX.Base.ProviderKit;
using DORLABEX.Base.Conversion;
using CU.ShMem;

namespace DORLABEX.Base.FixedIncome
{   
    public class FixedIncomeCellSvc : NodeSvcTT<FixedIncomeCellSvc, XLFixedIncomeCellParams, XLFixedIncomeCellParamsView, TVarValueView, TFlatNullView>
    {
        #region static
        public static readonly TSvcType SvcType = new TSvcType((ushort)ESvcTypeID.FixedIncomeCell);

        /// <summary>
        /// The parameters object is disposed when the using block ends, which is after the service
        /// has been created from it.
        /// </summary>
        public static FixedIncomeCellSvc Construct
        (
            string xlSrcCell, 
            string instrument, 
            string field, 
            bool isSnapshot, 
            Action<FixedIncomeCellSvc> onChanged = null, 
            Action<FixedIncomeCellSvc> onInfo = null
        )
        {
            using (var rq = XLFixedIncomeCellParams.Construct(xlSrcCell, instrument, field, isSnapshot))
                return new FixedIncomeCellSvc(rq, onChanged, onInfo);
        }//Construct
        #endregion

        #region construction
        public FixedIncomeCellSvc() : base(SvcType) { }
        public FixedIncomeCellSvc(XLFixedIncomeCellParams rq, Action<FixedIncomeCellSvc> onChanged = null, Action<FixedIncomeCellSvc> onInfo = null)
        : base(SvcType, rq, onChanged, onInfo) { }
        #endregion// construction

        /// <summary>
        /// Both start as null and are filled from the request view on first read, then reused. They
        /// do not follow later changes to the request.
        /// </summary>
        private string myIdentifierName;
        private string myFieldName;

        #region properties
        //Should not be put here
        public string IdentifierName { get { return getIdentifierName(); } }
        private string getIdentifierName()
        {
            if (myIdentifierName == null) { myIdentifierName = RqView.Identifier.ToString(); }
            return myIdentifierName;
        }

        //Should not be put here
        public string FieldName { get { return getFieldName(); } }
        private string getFieldName()        
        {
            if (myFieldName == null) { myFieldName = RqView.Field.ToString(); }
            return myFieldName;
        }

        /// <summary>
        /// Converts the reply to an object on every read; nothing is cached.
        /// </summary>
        public object ObjValue { get { return RpView.GetObject(); } }
        #endregion // properties
    } // FixedIncomeCellSvc   

    /// <summary>
    /// provider link base
    /// </summary>
    public class FixedIncomeCellSvcLinkBase : TProviderLinkBase<XLFixedIncomeCellParamsView, TVarValue, TFlatNull>
    {
        #region SvcLink factory
        public const string SvcLinkName = "FixedIncomeCellSvcLink";
        #endregion //SvcLink factory

        #region construction
        protected FixedIncomeCellSvcLinkBase(NodeSvcLink link) : base(link, SvcLinkName) { }
        #endregion //construction

        #region protected methods - set reply
        /// <summary>
        /// Sets the reply from the object and flushes at once, so each call publishes one complete
        /// reply.
        /// </summary>
        protected void SetObjReply(object objValue)
        {
            ReplyBuilder.Set(objValue);
            FlushReply();
        }//SetObjReply
        #endregion // set reply
    }//FixedIncomeCellSvcLink
}//DORLABEX.Base.FixedIncome
