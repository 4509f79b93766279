/*
 * Session facet that returns a MappingProvider for an int mapping type. It names two mapping
 * constants, 0 and 1.
 */
using com.dallezo.jmaf.session;

namespace com.dallezo.jmaf.mapping {
    public static class MappingSession_Fields {
        public const int MD_MAPPING = 0; // 'null' mapping
        public const int CID_MAPPING = 1; // CID mapping
    }

    public interface MappingSession : SessionFacet {
        MappingProvider GetMappingProviderFor(int mappingType);
    }
}
