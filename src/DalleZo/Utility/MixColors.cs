/*
 * Blends two colors channel by channel, alpha included, weighting the first color by a percentage
 * from 0 to 100.
 */
using System.Drawing;
using CommonUtility;

namespace DalleZo.Utility
{
	public class MixColors
	{
		public static Color Mix(Color c1, Color c2, int percentOfFirst)
		{
			CommonUtility.Param.Check(0<=percentOfFirst && percentOfFirst<=100);
			return Color.FromArgb(Mix(c1.A, c2.A, percentOfFirst),
								  Mix(c1.R, c2.R, percentOfFirst),
								  Mix(c1.G, c2.G, percentOfFirst),
								  Mix(c1.B, c2.B, percentOfFirst));
		}

		private static byte Mix(byte b1, byte b2, int percentOfFirst)
		{
			// Example: 200 and 100 at 30 percent give (6000+7000)/100 = 130; integer division
			// truncates.
			return (byte)((b1*percentOfFirst + b2*(100-percentOfFirst))/100);
		}
	}
}
