/*
 * Builds a captioned row of check boxes at runtime through SetContent. Their states can be read or
 * set by index, or as a compact string of checked positions.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Media;

namespace UI.Common.Controls
{
	public partial class MultipleCheckBox : UserControl
	{
		/// <summary>
		/// Only SetContent fills this list, and it appends, so a second call adds boxes after the
		/// existing ones.
		/// </summary>
		protected List<CheckBox> boxes = new List<CheckBox>();

		public MultipleCheckBox()
		{
			InitializeComponent();
		}

		public bool this[int index]
		{
			get => boxes[index].IsChecked.GetValueOrDefault();

			set => boxes[index].IsChecked = value;
		}

		public string Caption
		{
			get => labCaption.Content.ToString();

			set => labCaption.Content = value;
		}

		/// <summary>
		/// Each checked box adds one hex digit, (i + 1) modulo the box count. With seven boxes, box
		/// 0 gives "1", box 5 gives "6" and box 6 gives "0", so boxes 0 and 6 checked read as "10".
		/// The setter checks a box when its digit appears in the string.
		/// </summary>
		public virtual string SelectionAsString
		{
			get
			{
				var result = "";
				for (int i = 0; i < boxes.Count; i++)
				{
					var item = boxes[i];
					if (item.IsChecked.GetValueOrDefault())
					{
						result += ((i + 1) % boxes.Count).ToString("X");
					}
				}

				return result;
			}

			set
			{
				for (int i = 0; i < boxes.Count; i++)
				{
					var item = boxes[i];
					item.IsChecked = value.Contains(((i + 1) % boxes.Count).ToString("X"));
				}
			}
		}

		/// <summary>
		/// captions needs at least as many entries as boxNames, since both are read at each index.
		/// Every new box starts checked.
		/// </summary>
		public void SetContent(List<string> captions, List<string> boxNames)
		{
			for (int i = 0; i < boxNames.Count; i++)
			{
				var cb = new CheckBox
				{
					Name = boxNames[i],
					Content = captions[i],
					Margin = new System.Windows.Thickness(0, 0, 3, 0),
					Width = 40,
					VerticalAlignment = System.Windows.VerticalAlignment.Center,
					HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
					FontSize = 13.3333333333333,
					FontFamily = new FontFamily("Calibri"),
					Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF3F3F3F")),
					Background = Brushes.White,
					BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFA8A8A8")),
					IsChecked = true
				};

				boxes.Add(cb);
				spBoxes.Children.Add(cb);
			}
		}
	}
}
