/*
 * Holds one set of history request options: aggregation, optional fill, day-of-week mask,
 * time-of-day range, reference date and time reference code. The constructor stores each argument
 * as given, without validation, and the private setters keep outside code from reassigning them.
 */
namespace DORLABEX.Providers.KitProvider
{
    using System;

    using DalleZo.Avalanche.TimeSeriesSuite;

    public class SHistoryParam
    {
        public SHistoryParam( Aggregation agg, EFillOption? fillOption, DayOfWeekMask dowMask, TimeOfDayRange tr, DateTime forWhen, string timeRefType)
        {
            aggregation = agg;
            fillOpt = fillOption;
            this.dowMask = dowMask;
            this.timeOfDayRange = tr;
            this.forWhen = forWhen;
            this.timeRefType = timeRefType;
           
        }
        public Aggregation aggregation {get; private set; }
        /// <summary>
        /// Nullable, so an absent fill option can be told apart from an explicit EFillOption.None.
        /// </summary>
        public EFillOption? fillOpt { get; private set; }
       
        public DayOfWeekMask dowMask { get; private set; }
        public TimeOfDayRange timeOfDayRange { get; private set; }
        public DateTime forWhen { get; private set; }
        public string timeRefType {get; private set; }
      
    }
}
