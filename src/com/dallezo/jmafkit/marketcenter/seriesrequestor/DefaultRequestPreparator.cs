/*
 * Base for request preparators whose extra options are written into a container of type T by
 * registered consumers. Subclasses build the requests. By default no forward support is reported,
 * and start and end times are read straight from the input.
 */
using System;
using System.Collections.Generic;

namespace com.dallezo.jmafkit.marketcenter.seriesrequestor
{

    public abstract class DefaultRequestPreparator<T> : IRequestPreparator
    {

        /// <summary>
        /// Consumers that take the options container and the input data, kept in the order they
        /// were appended.
        /// </summary>
        private List<Action<T, IRequestInputData>> myAdditionalOptionsConsumers = new List<Action<T, IRequestInputData>>();

        public abstract IRequestOutputData PrepareRequest(IRequestInputData inputData);

        public abstract IRequestOutputData PrepareTickRequest(IRequestInputData inputData);

        public virtual bool HasSupportForForwardRequest()
        {
            return false;
        }

        protected internal virtual System.DateTime ExtractStartTime(IRequestInputData inputData)
        {
            return inputData.StartTime;
        }

        protected internal virtual System.DateTime ExtractEndTime(IRequestInputData inputData)
        {
            return inputData.EndTime;
        }

        protected internal virtual List<Action<T, IRequestInputData>> AdditionalOptionsConsumers
        {
            get
            {
                return myAdditionalOptionsConsumers;
            }

        }

        protected internal virtual bool HasAdditionalOptions()
        {
            return myAdditionalOptionsConsumers.Count > 0;
        }

        /// <summary>
        /// Returns this preparator so calls can be chained.
        /// </summary>
        public virtual DefaultRequestPreparator<T> AppendAdditionalOptions(Action<T, IRequestInputData> consumer)
        {
            myAdditionalOptionsConsumers.Add(consumer);
            return this;
        }
    }

}
