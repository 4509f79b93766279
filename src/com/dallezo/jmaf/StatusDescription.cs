/*
 * Redeclares ToString so that a status description can be read as text.
 */
using System;

namespace com.dallezo.jmaf {
    public interface StatusDescription {
        String ToString();
    }
}
