/*
 * Filters weather bars by two optional conditions taken from a qualifier list, a percent-complete
 * threshold and a fast-versus-full choice, plus an interpolation flag. ApplyFilterToRequestParams
 * turns them into an '&'-joined FILTERS entry for a data request, and FilterBarData returns true
 * for bars that fail them. Both take a WeatherConditionContext made by CreateConditionContext. The
 * context carries the field time resolution, since the percent-complete rule applies only at daily
 * resolution. It also says whether fast bars are rejected when no fast-versus-full condition
 * exists. Equals and GetHashCode cover the two conditions and the flag.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace com.dallezo.jmaf.charts
{

    using QualifierFilterItem = com.dallezo.livecharts.tick.QualifierFilterItem;



    public class TickConditionWeatherFilter : TickConditionFilter
    {
        private com.dallezo.livecharts.tick.WeatherCondition myFastVSfull;
        private com.dallezo.livecharts.tick.WeatherCondition myPercentComplete;

        private bool myIsInterpolated;

        /// <summary>
        /// Keeps only WeatherCondition items: one with PercentComplete set becomes the threshold,
        /// any other becomes the fast-versus-full condition, and a later item of the same kind
        /// replaces an earlier one. Interpolation is left on.
        /// </summary>
        public TickConditionWeatherFilter(IList<QualifierFilterItem> filters)
        {
            for (var i = filters.GetEnumerator(); i.MoveNext();)
            {
                var item = (QualifierFilterItem)i.Current;
                if (item is com.dallezo.livecharts.tick.WeatherCondition)
                {
                    var condition = (com.dallezo.livecharts.tick.WeatherCondition)item;
                    if (condition.PercentComplete) {
                        myPercentComplete = condition;
                    }
                    else {
                        myFastVSfull = condition;
                    }
                }
            }
            //default value if filter not defined or upon User shutdown
            myIsInterpolated = true;
        }

        /// <summary>
        /// Builds a filter with no conditions, only the interpolation flag.
        /// </summary>
        public TickConditionWeatherFilter(bool isInterpolated)
        {
            myPercentComplete = null;
            myFastVSfull = null;
            myIsInterpolated = isInterpolated;
        }

        /// <summary>
        /// A context from this overload also makes FilterBarData reject fast bars when no
        /// fast-versus-full condition is defined.
        /// </summary>
        public virtual WeatherConditionContext CreateConditionContext(com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexEnum.FieldTimeResolution fieldTimeResolution)
        {
            return new WeatherConditionContext(this, fieldTimeResolution);
        }

        public virtual WeatherConditionContext CreateConditionContext(com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexEnum.FieldTimeResolution fieldTimeResolution, 
            bool interpolated)
        {
            // Unlike the one-argument overload, this context never applies that default rejection
            // of fast bars.
            return new WeatherConditionContext(this, fieldTimeResolution, interpolated, false);
        }

        public virtual bool HasPercentCompleteConditionDefined
        {
            get
            {
                return myPercentComplete != null;
            }

        }

        public double PercentCompleteDouble
        {
            get
            {
                // A threshold that does not parse yields 0.0, as does an undefined condition
                // through PercentComplete's "0"; e.g. "75" gives 75.0. Double.Parse uses the
                // current culture's number format.
                double perComp = 0.0;
                try
                {
                    perComp = Double.Parse(PercentComplete);
                }
                catch (Exception e) { /* ignored */  }
                return perComp;
            }
        }

        /**
         * 
         * @return "0" if percent complete condition is not defined 
         */

        public virtual string PercentComplete
        {
            get
            {
                if (myPercentComplete == null)
                {
                    return "0";
                }
                return myPercentComplete.Value;
            }
        }

        public virtual bool FastVsFull
        {
            get
            {
                // True only when the condition exists and its CodeInt is -2; FilterBarData
                // compares each bar's fast flag with this.
                return myFastVSfull != null && myFastVSfull.CodeInt == -2;
            }

        }

        public bool HasFastVsFullConditionDefined
        {
            get
            {
                return myFastVSfull != null;
            }
        }

        public virtual bool IsInterpolated
        {
            get
            {
                return myIsInterpolated;
            }
        }

        /// <summary>
        /// Adds nothing; the overload that takes a context writes the FILTERS entry.
        /// </summary>
        public virtual void ApplyFilterToRequestParams(System.Collections.Generic.IDictionary<string, string> @params)
        {
        }


        public virtual bool Weather
        {
            get
            {
                return true;
            }
        }

        public virtual void ApplyFilterToRequestParams(System.Collections.Generic.IDictionary<string, string> parms, TickConditionFilter_ConditionContext context
)
        {
            // The context must be a WeatherConditionContext, or this cast throws.
            var myTimeResolution = ((WeatherConditionContext)context).FieldTimeResolution;
            var filterString = new StringBuilder(70);
            //percentComplete filter applies for daily BOS AND WHEN THE USER HAS BEEN DEFINED
            if (myPercentComplete != null && myTimeResolution == com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexEnum.FieldTimeResolution.daily)
            {
                // Example: threshold "80" at daily resolution, CodeInt -2 and interpolation off
                // give truepercentcomplete>=80&FastVsFull=true&interpolated=false.
                filterString.Append("truepercentcomplete>=").Append(PercentComplete);
            }

            if (myFastVSfull != null) {
                // The separator is written only when the percent part above was written.
                filterString.Append(myPercentComplete != null && myTimeResolution == com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexEnum.FieldTimeResolution.daily ? "&" : "")
                                   .Append("FastVsFull=")
                                   .Append(myFastVSfull.CodeInt == -2 ? "true" : "false");
            }

            //apply only on non default value
            if (!IsInterpolated)
            {
                //or when there is another predicate
                filterString.Append(myPercentComplete != null || myFastVSfull != null ? "&" : "")
                       .Append("interpolated=false");

            }
            
            // Nothing is written when no part applies; otherwise the text joins an existing
            // FILTERS value with '&' or becomes the new value.
            if (filterString.Length >= 1)
            {
                if (parms.ContainsKey("FILTERS"))
                {
                    parms["FILTERS"] += "&" + filterString.ToString();
                }
                else
                {
                    parms["FILTERS"] = filterString.ToString();
                }
            }
        }

        public virtual bool FilterBarData(AbstractBarData barData)
        {
            // Without a context, no bar is rejected.
            return false;
        }

        public virtual bool FilterBarData(AbstractBarData barData, TickConditionFilter_ConditionContext context
)
        {
            // Returns true to reject a bar. At daily resolution with threshold 80, a bar whose
            // percentComplete value is 65 is rejected; that value must be a boxed double for the
            // cast to succeed.
            var myTimeResolution = ((WeatherConditionContext)context).FieldTimeResolution;
            //percentComplete filter applies for daily BOS AND WHEN THE USER HAS BEEN DEFINED
            if (myPercentComplete != null && myTimeResolution == com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexEnum.FieldTimeResolution.daily &&
                (double)((GenericWeatherBarData)(object)barData).GetAdditionalValueFor(StandardFields.percentComplete, null) < PercentCompleteDouble) {
                return true;
            }

            if (myFastVSfull != null)
            {
                // A missing value counts as not fast. The bar is rejected when its fast flag
                // differs from FastVsFull: with CodeInt -2 a bar with value 0 is rejected,
                // otherwise a bar with value 1 is.
                var val = (int?)((GenericWeatherBarData)(object)barData).GetAdditionalValueFor(StandardFields.fastVsFull, null);
                //true == val means fast is true else full
                var barFast = val.HasValue && val == 1;
                return !(barFast == FastVsFull);
            } else if (((WeatherConditionContext)context).myUseDefaultFullFilterIfNotSpecified)
            {
                //filter full always if FULL Filter not specified
                var val = (int?)((GenericWeatherBarData)(object)barData).GetAdditionalValueFor(StandardFields.fastVsFull, null);
                // With no fast-versus-full condition, a context from the one-argument
                // CreateConditionContext still rejects bars whose value is 1.
                if (val != null && val == 1) {
                    return true;
                }


            }
            return false;
        }

        /// <summary>
        /// Per-request settings for ApplyFilterToRequestParams and FilterBarData: time resolution,
        /// interpolation flag, and whether fast bars are rejected when no fast-versus-full
        /// condition is defined.
        /// </summary>
        public class WeatherConditionContext : TickConditionFilter_ConditionContext
        {
            private readonly TickConditionWeatherFilter outerInstance;

            internal readonly com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexEnum.FieldTimeResolution myFieldTimeResolution;
            internal readonly bool myIsInterpolated;
            internal readonly bool myUseDefaultFullFilterIfNotSpecified;

            /// <summary>
            /// Defaults to interpolated and to rejecting fast bars.
            /// </summary>
            public WeatherConditionContext(TickConditionWeatherFilter outerInstance, com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexEnum.FieldTimeResolution fieldTimeResolution) : this(outerInstance, fieldTimeResolution, true, true)
            {
                this.outerInstance = outerInstance;
            }

            public WeatherConditionContext(TickConditionWeatherFilter outerInstance, com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexEnum.FieldTimeResolution fieldTimeResolution, bool interpolated, 
                bool useFullFilterIfNotSpecified)
            {
                this.outerInstance = outerInstance;
                myFieldTimeResolution = fieldTimeResolution;
                myIsInterpolated = interpolated;
                myUseDefaultFullFilterIfNotSpecified = useFullFilterIfNotSpecified;
            }

            public virtual com.dallezo.jmafkit.marketcenter.flexdatadictionary.FlexEnum.FieldTimeResolution FieldTimeResolution
            {
                get
                {
                    return myFieldTimeResolution;
                }
            }

            public virtual bool Interpolated
            {
                get
                {
                    return myIsInterpolated;
                }
            }
        }


        public override int GetHashCode()
        {
            // Combines the three fields Equals compares, using 1231 or 1237 for the flag; with no
            // conditions and interpolation on, the result is ((31+0)*31+1231)*31+0 = 67952.
            int prime = 31;
            int result = 1;
            result = prime * result + ((myFastVSfull == null) ? 0 : myFastVSfull.GetHashCode());
            result = prime * result + (myIsInterpolated ? 1231 : 1237);
            result = prime * result + ((myPercentComplete == null) ? 0 : myPercentComplete.GetHashCode());
            return result;
        }

        public override bool Equals(System.Object obj)
        {
            if (this == obj)
                return true;
            if (obj == null)
                return false;
            // Runtime types must match exactly, so a subclass instance never equals a base
            // instance; conditions compare by their own Equals, and null matches only null.
            if (this.GetType() != obj.GetType())
                return false;
            TickConditionWeatherFilter other = (TickConditionWeatherFilter)obj;
            if (myFastVSfull == null)
            {
                if (other.myFastVSfull != null)
                    return false;
            }
            else if (!myFastVSfull.Equals(other.myFastVSfull))
                return false;
            if (myIsInterpolated != other.myIsInterpolated)
                return false;
            if (myPercentComplete == null)
            {
                if (other.myPercentComplete != null)
                    return false;
            }
            else if (!myPercentComplete.Equals(other.myPercentComplete))
                return false;
            return true;
        }
    }
}
