/*
 * Holds display settings: a value format defaulting to Pretty, a Greek format defaulting to Ticks,
 * and a volatility-in-percent flag.
 */
using DalleZo.Avalanche;
using DalleZo.Utility;
namespace DalleZo.Avalanche
{
	public class FormatDefinitionSettings
	{
        public ValueDisplayFormat ValueDisplayFormat = ValueDisplayFormat.Pretty;
        public EGreekDisplayFormat GreekDisplayFormat = EGreekDisplayFormat.Ticks;
        public bool VolatilityDisplayInPercents;
    }
}
