/*
 * Reads and writes the checked state of a MultipleCheckBox as letters instead of hex digits, using
 * a fixed table from box index to one character.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UI.Common.Controls
{
	public class MonthMultipleCheckBox : MultipleCheckBox
	{
		/// <summary>
		/// Box 0 maps to F and box 11 maps to Z. Boxes past index 11 have no entry, so they add
		/// nothing when read and keep their state when set.
		/// </summary>
		private readonly Dictionary<int, char> monthCodes = new Dictionary<int, char>
		{
			{ 0, 'F' },
			{ 1, 'G' },
			{ 2, 'H' },
			{ 3, 'J' },
			{ 4, 'K' },
			{ 5, 'M' },
			{ 6, 'N' },
			{ 7, 'Q' },
			{ 8, 'U' },
			{ 9, 'V' },
			{ 10, 'X' },
			{ 11, 'Z' }
		};

		public MonthMultipleCheckBox()
		{
		}

		public override string SelectionAsString
		{
			get
			{

				string result = "";
				for (int i = 0; i < boxes.Count; i++)
				{
					var item = boxes[i];
					if (item.IsChecked.GetValueOrDefault())
					{
						if(monthCodes.TryGetValue(i, out char val))
						{
							result += val.ToString();
						}
					}
				}

				return result;
			}

			// A null value leaves every box unchanged. Otherwise a box is checked exactly when its
			// letter appears in the string, so "FZ" checks only boxes 0 and 11.
			set
			{
				for (int i = 0; i < boxes.Count; i++)
				{
					var item = boxes[i];
					if (value != null && monthCodes.TryGetValue(i, out char val))
					{
						item.IsChecked = value.Contains(val);
					}
				}
			}
		}

	}
}
