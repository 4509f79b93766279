/*
 * Dataset event of type datasetUpdated that keeps sourceSet in DefaultDatasetEvent and adds a
 * second dataset passed as updatedSet.
 */
namespace com.dallezo.jmafkit.marketcenter.liberator.data.pushnotiferevent
{
    using LiberatorService = com.dallezo.jmafkit.marketcenter.liberator.LiberatorService;
    using CloudQuantDataSet = com.dallezo.jmafkit.marketcenter.liberator.objects.CloudQuantDataSet;

    public class DatasetUpdatedEvent : DefaultDatasetEvent
    {
        private readonly CloudQuantDataSet myUpdatedSet;
        
        public DatasetUpdatedEvent(CloudQuantDataSet sourceSet, CloudQuantDataSet updatedSet) : base(LiberatorService.CloudQuantDatasetEventType.datasetUpdated, sourceSet)
        {
            myUpdatedSet = updatedSet;
        }

        /// <summary>
        /// Holds the updatedSet argument, which is separate from SourceSet, the sourceSet argument.
        /// </summary>
        public virtual CloudQuantDataSet UpdatedSet
        {
            get { return myUpdatedSet; }
        }
    }
}
