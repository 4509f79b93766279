/*
 * Callback that identifies a changed mapping by its int type and ID.
 */
namespace com.dallezo.jmaf.mapping {

    public interface MappingListener {
        void OnMappingChanged(int mappingType, int mappingID);
    }
}
