/*
 * Adapts a flex preparator for forward requests. Each input is wrapped in a flex input whose
 * StartTime and EndTime go through the forward time rules, and the wrapped preparator then builds
 * the request. Series and tick requests use the same wrapping. Consumers appended here are stored
 * on the wrapped preparator, together with a consumer that adds the FORWARD option.
 */
using System.Collections.Generic;

namespace com.dallezo.jmafkit.marketcenter.seriesrequestor
{
    public class FlexForwardRequestPreparator : DefaultForwardCapableRequestPreparator<IDictionary<string, string>>
    {
        public FlexForwardRequestPreparator(FlexRequestPreparator requestPreparator, System.DateTime currentBeaconUTCTime) :
          base(requestPreparator, currentBeaconUTCTime)
        {

        }

        public override IRequestOutputData PrepareRequest(IRequestInputData inputData)
        {
            // The input must be a FlexRequestInputData, or the cast throws.
            IRequestInputData flexRawData = new FlexRequestInputDataAnonymousInnerClassHelper(this, (FlexRequestInputData)inputData, inputData);
            return base.PrepareRequest(flexRawData);
        }

        /// <summary>
        /// Exposes the original input's fields with times rewritten by the outer preparator. The
        /// original input, not this wrapper, is passed to the extract methods, which read its
        /// StartTime, so the getters do not call themselves.
        /// </summary>
        private class FlexRequestInputDataAnonymousInnerClassHelper : FlexRequestInputData
        {
            private readonly FlexForwardRequestPreparator outerInstance;

            private IRequestInputData inputData;

            public FlexRequestInputDataAnonymousInnerClassHelper(FlexForwardRequestPreparator outerInstance, FlexRequestInputData flexInputData, IRequestInputData inputData) :
              base(flexInputData)
            {
                this.outerInstance = outerInstance;
                this.inputData = inputData;
            }


            public override System.DateTime StartTime
            {
                get
                {
                    return outerInstance.ExtractStartTime(inputData);
                }
            }

            public override System.DateTime EndTime
            {
                get
                {
                    return outerInstance.ExtractEndTime(inputData);
                }
            }
        }

        public override IRequestOutputData PrepareTickRequest(IRequestInputData inputData)
        {
            IRequestInputData flexRawData = new FlexRequestInputDataAnonymousInnerClassHelper2(this, (FlexRequestInputData)inputData, inputData);
            return base.PrepareTickRequest(flexRawData);
        }

        /// <summary>
        /// Same wrapper as the first helper, used for tick requests.
        /// </summary>
        private class FlexRequestInputDataAnonymousInnerClassHelper2 : FlexRequestInputData
        {
            private readonly FlexForwardRequestPreparator outerInstance;

            private IRequestInputData inputData;

            public FlexRequestInputDataAnonymousInnerClassHelper2(FlexForwardRequestPreparator outerInstance, FlexRequestInputData flexInputData, IRequestInputData inputData) :
              base(flexInputData)
            {
                this.outerInstance = outerInstance;
                this.inputData = inputData;
            }


            public override System.DateTime StartTime
            {
                get
                {
                    return outerInstance.ExtractStartTime(inputData);
                }
            }

            public override System.DateTime EndTime
            {
                get
                {
                    return outerInstance.ExtractEndTime(inputData);
                }
            }
        }

        /// <summary>
        /// Registers a consumer that sets FORWARD=T for forward requests. The consumer passed in is
        /// added as well; the FORWARD option is registered once for each call.
        /// </summary>
        public override DefaultRequestPreparator<IDictionary<string, string>> AppendAdditionalOptions(System.Action<IDictionary<string, string>, IRequestInputData> consumer)
        {
            base.AppendAdditionalOptions(consumer);
            // The option is set only for forward requests; other requests leave FORWARD absent.
            base.AppendAdditionalOptions((@params, flexIData) => {
              if (flexIData.ForwardRequest)
              {
                  @params["FORWARD"] = "T";
              }
            });
            return this;
        }
    }
}
