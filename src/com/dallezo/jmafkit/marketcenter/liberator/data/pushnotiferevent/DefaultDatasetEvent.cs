/*
 * Abstract base for dataset events that stores an event type and a source dataset, both fixed when
 * a subclass is constructed. DatasetDeletedEvent and DatasetUpdatedEvent each pass their own event
 * type.
 */
using com.dallezo.jmafkit.marketcenter.liberator.objects;

namespace com.dallezo.jmafkit.marketcenter.liberator.data.pushnotiferevent
{
    public abstract class DefaultDatasetEvent : LiberatorService.ICloudQuantDatasetEvent
    {
        private LiberatorService.CloudQuantDatasetEventType myEventType;
        private readonly CloudQuantDataSet mySourceSet;

        /// <summary>
        /// Callable only from subclasses, because the class is abstract.
        /// </summary>
        protected internal DefaultDatasetEvent(LiberatorService.CloudQuantDatasetEventType eventType, CloudQuantDataSet sourceSet)
        {
            myEventType = eventType;
            mySourceSet = sourceSet;
        }

        public virtual LiberatorService.CloudQuantDatasetEventType EventType
        {
            get { return myEventType; }
        }

        public virtual CloudQuantDataSet SourceSet
        {
            get { return mySourceSet; }
        }
    }
}
