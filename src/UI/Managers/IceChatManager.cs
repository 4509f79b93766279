/*
 * Configures an IceChat request through the shared base manager: it names its defaults file, maps
 * the Title and NumberOfRows defaults onto recognition-table parameters, and before retrieval only
 * records usage.
 */
using System;
using System.Collections.Generic;
using CU.Core;
using CU.Core.Test;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using DORLABEX.Common;
using UI.Common.Data;
using XL.Common.Params;
using XL.Services;
using UI.IceChat;

namespace UI.Managers
{
    public class IceChatManager : BaseManager<IceChat.IceChat, IceChatXL, XLRecognitionTableParams, XLRecognitionTableParamsView, TVarView>
    {
        public IceChatManager() : base("IceChatDefaultParams.json", FieldType.IceChat)
        {
        }

        protected override void ReadDefaultParams(Dictionary<string, object> values, XLRecognitionTableParams parameters)
        {
            object o;

            if (values.TryGetValue("Title", out o))
                parameters.Title.Set(o);
            
            // NumberOfRows is stored as Count; a missing key leaves Count unchanged.
            if (values.TryGetValue("NumberOfRows", out o))
                parameters.Count.Set(Convert.ToInt32(o));
        }

        protected override void DoBeforeRetrieveData()
        {
            UsageTrackingManager.Enqueue(_params.GetView(), _isRefreshMode);
        }


   }
}
