/*
 * Looks up mappings by int ID, either whole as a Hashtable or per key with a default value. The
 * constants overlap: MD_MMID_TSX and CID_QUALIFIER_SHORT are both 0, and MD_EXCH_ID and
 * CID_QUALIFIER_LONG are both 1.
 */
using com.dallezo.jmaf;
using System;
using System.Collections;

namespace com.dallezo.jmaf.mapping {

    public static class MappingProvider_Fields {
        public const int MD_MMID_TSX = 0;
        public const int MD_EXCH_ID = 1;
        public const int CID_QUALIFIER_SHORT = 0;
        public const int CID_QUALIFIER_LONG = 1;
    }

    public interface MappingProvider : StatusSource, IDisposable {
        Hashtable GetMappingFor(int mappingID);
        Object GetMappingFor(int mappingID, Object key, Object defaultValue);
        void AddMappingListener(MappingListener mappingListener);
        void RemoveMappingListener(MappingListener mappingListener);
    }
}
