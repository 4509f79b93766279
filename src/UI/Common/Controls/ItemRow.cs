using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UI.Common.Data;

namespace UI.Common.Controls
{
    /// <summary>
    /// One row of an item row container: a symbol (Name) and the fields asked for it (ItemList).
    /// The static events tell the windows while a row's fields are being looked up, so Retrieve
    /// and Apply to all wait for them.
    /// </summary>
    public class ItemRow
    {
        public ItemRow(string name, IList<string> fields)
        {
            Name = name;
            ItemList.AddRange(fields ?? new List<string>());
        }

        /// <summary>The file the default fields of a new row are read from.</summary>
        public static string DefaultRowItemsFileName { get; set; }

        /// <summary>The fields a new row gets when the defaults file holds none.</summary>
        public static IList<string> ResetDefaultRowItems { get; set; }

        public static event Action<string> FieldsLoadingStarted;

        public static event Action<string> FieldsLoadingCompleted;

        /// <summary>Set by the owner's loading tracker: true once no row is still loading its fields.</summary>
        public static Func<bool> AreAllFieldsLoaded { get; set; }

        /// <summary>The values of ShowDescriptionMode: the symbol alone, or with its description.</summary>
        public static class ShowDescriptionType
        {
            public const int SymbolOnly = 1;
            public const int FullDescription = 2;
        }

        public string Name { get; set; }

        public ItemListViewModel ItemList { get; } = new ItemListViewModel();

        public bool IsSelected { get; set; }

        public static void OnFieldsLoadingStarted(string symbolName) => FieldsLoadingStarted?.Invoke(symbolName);

        public static void OnFieldsLoadingCompleted(string symbolName) => FieldsLoadingCompleted?.Invoke(symbolName);

        /// <summary>A row's field search asks the window for its auto-suggest data.</summary>
        public static event Action<ItemSearch> SetAutoSuggestData;

        /// <summary>A row's fields are to become the window's default fields.</summary>
        public static event Action<IList<string>> SetAsDefault;

        /// <summary>A row's fields are to be narrowed to what the window's time series offer.</summary>
        public static event Action SetTimeSeriesFields;

        public static void OnSetAutoSuggestData(ItemSearch fieldSearch) => SetAutoSuggestData?.Invoke(fieldSearch);

        public static void OnSetAsDefault(IList<string> fields) => SetAsDefault?.Invoke(fields);

        public static void OnSetTimeSeriesFields() => SetTimeSeriesFields?.Invoke();
    }

    /// <summary>The rows of an item row container, in order.</summary>
    public class ItemRowCollection : ObservableCollection<ItemRow>
    {
        public IList<string> GetAllNames() => this.Select(r => r.Name).ToList();
    }
}
