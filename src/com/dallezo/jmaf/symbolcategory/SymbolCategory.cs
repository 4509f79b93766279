namespace com.dallezo.jmaf.symbolcategory {

    /// <summary>
    /// Symbol categories beyond the CATEGORY_ constants of StandardActiveFields, in the same
    /// numbering; they take the two numbers that list leaves free (8 and 39).
    /// </summary>
    public enum SymbolCategory {
        SINGLE_STOCK_FUTURE = 8,
        INDEX_FUTURE = 39
    }
}
