namespace com.dallezo.jmaf.dataaggregator.dictionary {
    /// <summary>
    /// This enum represent the types for the dictionaries given by S2F
    /// </summary>
    public enum EDataAggregatorDataType {
        /// <summary>
        /// UNDEFINED is -1, so it sits outside the 0 and 1 values of the other members.
        /// </summary>
        STRING, NUMERIC, UNDEFINED = -1
    }
}
