/*
 * Accepts a tick when its qualifier string contains any of four block-trade condition names, each
 * matched as a pipe-delimited token.
 */
using System;

namespace com.dallezo.jmaf.timesales
{
	
	public class TimeSalesBlocksFilter:TimeSalesFilterBase
	{
		private System.String[] myConds = new System.String[]{"BlkCrackLeg", "BlkSysLeg" , "BlkXing" , "BlockTrde" };
		public TimeSalesBlocksFilter():base()
		{
			for (int i = 0; i < myConds.Length; i++)
			{
				// Wrapping each name in pipes makes it match only a whole token: |BlkXing| is
				// found in |BlkXing|Other| but not in |BlkXingOther|.
				myConds[i] = '|' + myConds[i] + '|';
			}
		}
		
		override public bool IsCondition(TimeSalesInfo timeSalesInfo, TimeSalesProvider timeSalesProvider)
		{
			if (timeSalesInfo != null)
			{
				System.String qualifier = timeSalesInfo.QualifierCondition;
				for (int i = 0; i < myConds.Length; i++)
				{
					if (qualifier.Contains(myConds[i]))
					{
						return true;
					}
				}
				return false;
			}
			return false;
		}
	}
}
