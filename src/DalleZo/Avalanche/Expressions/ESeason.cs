namespace DalleZo.Avalanche.Expressions
{
    /// <summary>
    /// Season enums
    /// </summary>
    public enum ESeason
    {
        /// <summary>
        /// No season
        /// </summary>
        ESNone,

        /// <summary>
        /// Summer
        /// </summary>
        ESSummer, 

        /// <summary>
        /// Winter
        /// </summary>
        ESWinter, 

        /// <summary>
        /// Whole year
        /// </summary>
        ESWholeYear,

        /// <summary>
        /// Alternate "Whole year"
        /// </summary>
        ESWholeYearAlt,

        /// <summary>
        /// On- or off-peak Q1
        /// </summary>
        ESQuarter1,

        /// <summary>
        /// On- or off-peak Q2
        /// </summary>
        ESQuarter2,

        /// <summary>
        /// On- or off-peak Q3
        /// </summary>
        ESQuarter3,

        /// <summary>
        /// On- or off-peak Q4
        /// </summary>
        ESQuarter4,

        /// <summary>
        /// Semi 1; equivalent to a combined Q1 and Q2
        /// </summary>
        ESSemiAnnual1,

        /// <summary>
        /// Semi 2; equivalent to a combined Q3 and Q4
        /// </summary>
        ESSemiAnnual2
    }
}
