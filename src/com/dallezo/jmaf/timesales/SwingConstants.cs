/*
 * Alignment codes, left or right, that TimeSalesFields passes to each TimeSalesField.
 */
namespace com.dallezo.jmaf.timesales
{
	public class SwingConstants
	{
		public const int LEFT = 0;
		public const int RIGHT = 1;
	}
}
