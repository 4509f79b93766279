/*
 * Plain holder of a start and end time, with no behaviour.
 */
using System;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite
{
    public class PeriodDefinition
    {
        public DateTime Start;
        public DateTime End;       
    }
}
