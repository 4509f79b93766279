/*
 * Dataset event of type datasetDeleted whose deleted set is the source set kept by
 * DefaultDatasetEvent.
 */
using com.dallezo.jmafkit.marketcenter.liberator.objects;

namespace com.dallezo.jmafkit.marketcenter.liberator.data.pushnotiferevent
{
    public class DatasetDeletedEvent : DefaultDatasetEvent
    {
        public DatasetDeletedEvent(CloudQuantDataSet deletedSet) : base(LiberatorService.CloudQuantDatasetEventType.datasetDeleted, deletedSet)
        {
            
        }

        /// <summary>
        /// Another name for SourceSet; no separate field is kept.
        /// </summary>
        public virtual CloudQuantDataSet DeletedSet
        {
            get
            {
                return SourceSet;
            }
        }
    }
}
