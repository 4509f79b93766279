/*
 * Holds one editable bond-analytics row for data binding: a symbol, a valuation date bounded below
 * by MinimumDate, a price and a quantity each with an input kind, read-only flags that drive the
 * grey or white look, and a selection flag. Setters ignore unchanged values and raise
 * PropertyChanged for the property and for any computed property that depends on it. Both
 * constructors assign MinimumDate before Date so that the date check uses the intended bound.
 * IsValid and TryFixInvalidData let callers reject or repair a row whose date fell below the
 * bound.
 */
using DORLABEX.IPA.Interfaces;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System;
using System.Windows.Media;
using XL.Common;

namespace UI.BondAnalytics.Model
{
	public class ItemDataBA : INotifyPropertyChanged
	{
		/// <summary>
		/// Pairs an input kind with its enum description, so a list can show readable text for a
		/// stored enum value.
		/// </summary>
		public class PriceTypeItem
		{
			public EIPAInputType PriceType { get; set; }
			public string PriceTypeDescription { get; set; }

			public PriceTypeItem(EIPAInputType priceType)
			{
				PriceType = priceType;
				PriceTypeDescription = Helpers.GetEnumDescription(priceType);
			}

			/// <summary>
			/// Returns the description, so controls without an item template still display the
			/// readable text.
			/// </summary>
			public override string ToString()
			{
				return PriceTypeDescription;
			}
		}
		public class QuantityTypeItem
		{
			public EIPAQuantityType QuantityType { get; set; }
			public string QuantityTypeDescription { get; set; }

			public QuantityTypeItem(EIPAQuantityType quantityType)
			{
				QuantityType = quantityType;
				QuantityTypeDescription = Helpers.GetEnumDescription(quantityType);
			}

			public override string ToString()
			{
				return QuantityTypeDescription;
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private DateTime dateTime;
		private bool calculate;
		private EIPAInputType priceType;
		private double? price;
		private bool isPriceReadOnly;
		private EIPAQuantityType quantityType;
		private double? quantity;
		private bool isQuantityReadOnly;
		private bool isSelected;
		private DateTime _minimumDate;

		public string Symbol { get; set; }
		public DateTime MinimumDate
		{
			get => _minimumDate;
			set
			{
				_minimumDate = value;
				OnPropertyChanged(nameof(MinimumDate));
			}
		}
		/// <summary>
		/// The date is cut to midnight before it is compared. Values earlier than MinimumDate are
		/// silently dropped. For example, with MinimumDate on the 10th, setting the 9th keeps the
		/// old date and raises nothing.
		/// </summary>
		public DateTime Date
		{
			get => dateTime.Date;
			set
			{
				value = value.Date;

				if(value != dateTime && value >= MinimumDate)
				{
					dateTime = value;
					OnPropertyChanged(nameof(Date));
				}
			}
		}
		public bool Calculate
		{
			get => calculate;
			set
			{
				if (value != calculate)
				{
					calculate = value;
					OnPropertyChanged(nameof(Calculate));
					// Also raises a change for MinimumDate, so bindings read it again whenever
					// Calculate changes.
					OnPropertyChanged(nameof(MinimumDate));
				}
			}
		}
		public EIPAInputType PriceType
		{
			get => priceType;
			set
			{
				if (value != priceType)
				{
					priceType = value;
					IsPriceReadOnly = false;
					if (IsPriceReadOnly) Price = null;
					OnPropertyChanged(nameof(PriceType));
				}
			}
		}
		public double? Price
		{
			get => price;
			set
			{
				if (value != price)
				{
					// While read-only, any differing value is stored as null and a change is still
					// raised. For example, a price of 5 set to 7 becomes null.
					price = IsPriceReadOnly ? null : value;
					OnPropertyChanged(nameof(Price));
				}
			}
		}
		public bool IsPriceReadOnly
		{
			get => isPriceReadOnly;
			set
			{
				if (isPriceReadOnly != value)
				{
					isPriceReadOnly = value;
					OnPropertyChanged(nameof(IsPriceReadOnly));
					// PriceWatermark and PriceBackground are computed from this flag, so their
					// bindings must be told to read them again.
					OnPropertyChanged(nameof(PriceWatermark));
					OnPropertyChanged(nameof(PriceBackground));
				}
			}
		}
		public string PriceWatermark => IsPriceReadOnly ? string.Empty : "Enter Value";
		public Brush PriceBackground => IsPriceReadOnly ? Brushes.LightGray : Brushes.White;
		public EIPAQuantityType QuantityType
		{
			get => quantityType;
			set
			{
				if (value != quantityType)
				{
					quantityType = value;
					IsQuantityReadOnly = false;
					if (IsQuantityReadOnly) Quantity = null;
					OnPropertyChanged(nameof(QuantityType));
				}
			}
		}
		public double? Quantity
		{
			get => quantity;
			set
			{
				// Unlike Price, this stores the value whatever IsQuantityReadOnly is.
				if (value != quantity)
				{
					quantity = value;
					OnPropertyChanged(nameof(Quantity));
				}
			}
		}
		public bool IsQuantityReadOnly
		{
			get => isQuantityReadOnly;
			set
			{
				if (isQuantityReadOnly != value)
				{
					isQuantityReadOnly = value;
					OnPropertyChanged(nameof(IsQuantityReadOnly));
					OnPropertyChanged(nameof(QuantityWatermark));
					OnPropertyChanged(nameof(QuantityBackground));
				}
			}
		}
		public string QuantityWatermark => IsQuantityReadOnly ? string.Empty : "Enter Value";
		public Brush QuantityBackground => IsQuantityReadOnly ? Brushes.LightGray : Brushes.White;
		public bool IsSelected
		{
			get => isSelected;
			set
			{
				if (value != isSelected)
				{
					isSelected = value;
					OnPropertyChanged(nameof(IsSelected));
				}
			}
		}

		/// <summary>
		/// Each row gets its own list of the three price kinds it offers for selection.
		/// </summary>
		public ObservableCollection<PriceTypeItem> PriceTypeList { get; } = new ObservableCollection<PriceTypeItem>
		{
			new PriceTypeItem(EIPAInputType.Value),
			new PriceTypeItem(EIPAInputType.Percent),
			new PriceTypeItem(EIPAInputType.PV01)
		};
		public ObservableCollection<QuantityTypeItem> QuantityTypeList { get; } = new ObservableCollection<QuantityTypeItem>
		{
			new QuantityTypeItem(EIPAQuantityType.Value),
			new QuantityTypeItem(EIPAQuantityType.Percent)
		};

		public ItemDataBA(string symbol, DateTime minimumDate)
		{
			Symbol = symbol;
			MinimumDate = minimumDate;
			// If today is before minimumDate, the setter rejects it and the date stays at
			// default(DateTime), so IsValid returns false.
			Date = DateTime.Now;
			Calculate = true;
			PriceType = EIPAInputType.Value;
			Price = null;
			QuantityType = EIPAQuantityType.Value;
			Quantity = null;
		}
		public ItemDataBA(string symbol, DateTime minimumDate, DateTime dateTime, bool calculate, EIPAInputType priceType, double? price, EIPAQuantityType quantityType, double? quantity)
		{
			Symbol = symbol;
			MinimumDate = minimumDate;
			Date = dateTime;
			Calculate = calculate;
			PriceType = priceType;
			Price = price;
			QuantityType = quantityType;
			Quantity = quantity;
		}

		/// <summary>
		/// A row is valid when it has a non-empty symbol and its midnight-truncated date is not
		/// before MinimumDate.
		/// </summary>
		public bool IsValid()
		{
			return!string.IsNullOrEmpty(Symbol) && Date >= MinimumDate;
		}
		/// <summary>
		/// This works only when MinimumDate has no time of day. Otherwise the truncated value falls
		/// below MinimumDate, the assignment is ignored, and the method returns false.
		/// </summary>
		public bool TryFixInvalidData()
		{
			Date = MinimumDate;
			return IsValid();
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
