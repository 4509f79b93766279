/*
 * Extension that wraps a plain DateTime array in a core array view and hands it to the builder's
 * view-based SetTimeline.
 */
using CU.Core;
using CU.Seasonality;
using System;

namespace CU.Seasonality
{
 public static class CUSeasonalityBuilderExt
    {
       
        public static void SetTimeline(this ICUSeasonalityBuilder builder, DateTime[] timeline)
        {
            ICoreArrayViewT<DateTime> sourceTList= CoreArrayView.Construct(timeline);
            builder.SetTimeline(sourceTList);
        }
             
    }
}
