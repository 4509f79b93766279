/*
 * Wraps another preparator and passes request building, option consumers and option checks to it,
 * while reporting forward-request support and supplying its own start and end times. The times
 * depend on a beacon time given at construction: a missing start on a forward request and a
 * missing end on a normal request both fall back to it. Subclasses must route the input's times
 * through ExtractStartTime and ExtractEndTime for these rules to reach the wrapped preparator.
 */
using System.Collections.Generic;

namespace com.dallezo.jmafkit.marketcenter.seriesrequestor
{
    public abstract class DefaultForwardCapableRequestPreparator<T> : DefaultRequestPreparator<T>
    {

        private readonly DefaultRequestPreparator<T> myRealRequestPreparator;
        private readonly System.DateTime myCurrentBeaconUTCTime;

        protected internal DefaultForwardCapableRequestPreparator(DefaultRequestPreparator<T> requestPreparator, System.DateTime currentBeaconUTCTime)
        {
            myRealRequestPreparator = requestPreparator;
            myCurrentBeaconUTCTime = currentBeaconUTCTime;
        }


        public override IRequestOutputData PrepareRequest(IRequestInputData inputData)
        {
            return myRealRequestPreparator.PrepareRequest(inputData);
        }

        public override IRequestOutputData PrepareTickRequest(IRequestInputData inputData)
        {
            return myRealRequestPreparator.PrepareTickRequest(inputData);
        }

        public override bool HasSupportForForwardRequest()
        {
            return true;
        }

        /// <summary>
        /// Forward requests use the given start, or the beacon time when it is unset; non-forward
        /// requests always get MinValue as start.
        /// </summary>
        protected internal override System.DateTime ExtractStartTime(IRequestInputData inputData)
        {
            System.DateTime time = inputData.StartTime;
            if (inputData.ForwardRequest && time == System.DateTime.MinValue)
            {
                return myCurrentBeaconUTCTime;
            }
            else if (!inputData.ForwardRequest)
            {
                return System.DateTime.MinValue;
            }
            else
            {
                return time;
            }
        }

        /// <summary>
        /// Non-forward requests use the given end, or the beacon time when it is unset.
        /// </summary>
        protected internal override System.DateTime ExtractEndTime(IRequestInputData inputData)
        {
            System.DateTime time = inputData.EndTime;
            if (!inputData.ForwardRequest && time == System.DateTime.MinValue)
            {
                return myCurrentBeaconUTCTime;
            }

            else if (inputData.ForwardRequest)
            {
                //set the end time to start time +  15years
                System.DateTime startTime = ExtractStartTime(inputData);
                // A forward request whose start resolves to beacon time T ends at T plus 15 years,
                // and any end given in the input is not used.
                startTime = startTime.AddYears(15);
                return startTime;
            }
            return time;
        }

        protected internal override List<System.Action<T, IRequestInputData>> AdditionalOptionsConsumers
        {
            get
            {
                return myRealRequestPreparator.AdditionalOptionsConsumers;
            }
        }

        protected internal override bool HasAdditionalOptions()
        {
            return myRealRequestPreparator.HasAdditionalOptions();
        }

        /// <summary>
        /// The consumer is stored on the wrapped preparator, but the wrapper is returned so chained
        /// calls keep using it.
        /// </summary>
        public override DefaultRequestPreparator<T> AppendAdditionalOptions(System.Action<T, IRequestInputData> consumer)
        {
            myRealRequestPreparator.AppendAdditionalOptions(consumer);
            return this;
        }
    }
}
