using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common.Services;
using UI.Common.Data;
using UI.Common.Services;

namespace UI.Common.Controls
{
    /// <summary>
    /// A list of symbol rows, each with its own fields. A row added without fields gets the
    /// defaults (read from DefaultRowItemsFileName, else ResetDefaultRowItems); fields chosen in a
    /// side bar go to the selected rows, or to the last row when none is selected.
    /// </summary>
    public class ItemRowContainer : UserControl
    {
        private const int toutMs = 5000;
        private readonly StackPanel rowsPanel = new StackPanel();
        private readonly Button btnClearAll = new Button { Content = "Clear All", HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 4, 0, 0) };

        public ItemRowContainer()
        {
            btnClearAll.Click += (s, e) => ClearRowData();
            var panel = new DockPanel();
            DockPanel.SetDock(btnClearAll, Dock.Bottom);
            panel.Children.Add(btnClearAll);
            panel.Children.Add(new ScrollViewer { Content = rowsPanel, VerticalScrollBarVisibility = ScrollBarVisibility.Auto });
            Content = panel;
            ItemRowList.CollectionChanged += (s, e) => Redraw();
        }

        public ItemRowCollection ItemRowList { get; } = new ItemRowCollection();

        public ItemType Type { get; private set; }

        public FieldType FieldType { get; set; }

        /// <summary>An ItemRow.ShowDescriptionType value: 1 the symbols only, 2 with their descriptions.</summary>
        public int ShowDescriptionMode { get; set; } = 1;

        public string DefaultRowItemsFileName { get; set; }

        public IList<string> ResetDefaultRowItems { get; set; }

        public double ItemTextWidth { get; set; } = double.NaN;

        public double ItemButtonWidth { get; set; } = double.NaN;

        public string DragDropFormatToTargetRow { get; private set; }

        public string DragDropFormatFromTargetRow { get; private set; }

        public void LoadItemRowContainer(ItemType type, string dragDropFormatToTargetRow, string dragDropFormatFromTargetRow,
            string defaultRowItemsFileName, IList<string> resetDefaultRowItems, bool showClearAllButton)
        {
            Type = type;
            DragDropFormatToTargetRow = dragDropFormatToTargetRow;
            DragDropFormatFromTargetRow = dragDropFormatFromTargetRow;
            DefaultRowItemsFileName = defaultRowItemsFileName;
            ResetDefaultRowItems = resetDefaultRowItems;
            btnClearAll.Visibility = showClearAllButton ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>Adds a row per symbol, each with the default fields.</summary>
        public void AddData(IList<string> symbols)
        {
            if (symbols == null || symbols.Count == 0) return;
            IList<string> defaults = ReadDefaultRowItems();
            foreach (string symbol in symbols)
                ItemRowList.Add(new ItemRow(symbol, defaults));
        }

        public void AddData(string symbol, IList<string> fields)
        {
            ItemRowList.Add(new ItemRow(symbol, fields));
        }

        /// <summary>Adds fields to the selected rows, or to the last row when none is selected.</summary>
        public void AddRowData(IList<string> fields)
        {
            var targets = ItemRowList.Where(r => r.IsSelected).ToList();
            if (targets.Count == 0 && ItemRowList.Count > 0)
                targets.Add(ItemRowList[ItemRowList.Count - 1]);
            foreach (ItemRow row in targets)
                row.ItemList.AddRange(fields);
            Redraw();
        }

        public void ClearRowData()
        {
            ItemRowList.Clear();
        }

        /// <summary>Gives every row the same fields.</summary>
        public void OnApplyToAll(IList<string> fields)
        {
            foreach (ItemRow row in ItemRowList)
            {
                row.ItemList.Clear();
                row.ItemList.AddRange(fields);
            }
            Redraw();
        }

        /// <summary>The default fields saved in DefaultRowItemsFileName; ResetDefaultRowItems when there are none.</summary>
        public IList<string> ReadDefaultRowItems()
        {
            string fileName = DefaultRowItemsFileName ?? ItemRow.DefaultRowItemsFileName;
            IList<string> reset = ResetDefaultRowItems ?? ItemRow.ResetDefaultRowItems ?? new List<string>();
            if (string.IsNullOrEmpty(fileName))
                return reset.ToList();

            using (XLReadDefault par = new XLReadDefault())
            {
                par.Name.Set(fileName);
                using (ReadDefaultService svc = new ReadDefaultService(par, s => { }))
                {
                    if (!svc.IsError && NodeSvcUtil.WaitForReply(svc.InnerNodeSvc, toutMs))
                    {
                        TVarRecordView rpView = svc.RpView;
                        if (rpView.Names.NotNull)
                        {
                            var names = rpView.GetDefaultNames().ToList();
                            if (names.Count > 0)
                                return names;
                        }
                    }
                }
            }
            return reset.ToList();
        }

        /// <summary>The exchanges of the flex fields the rows ask for, one comma-separated entry per field.</summary>
        public List<string> GetFlexExchanges()
        {
            var fieldNames = new HashSet<string>(ItemRowList.SelectMany(r => r.ItemList.GetAllNames()));
            return CommonUIDataService.Instance.GetFields(FieldType, true)
                .SelectMany(f => f.LeafChildren)
                .Where(f => !string.IsNullOrEmpty(f.FlexParentName) && !string.IsNullOrEmpty(f.Exchanges) && fieldNames.Contains(f.DisplayName))
                .Select(f => f.Exchanges)
                .Distinct()
                .ToList();
        }

        private void Redraw()
        {
            rowsPanel.Children.Clear();
            foreach (ItemRow row in ItemRowList)
            {
                ItemRow current = row;
                var select = new CheckBox { IsChecked = row.IsSelected, VerticalAlignment = VerticalAlignment.Center };
                select.Click += (s, e) => current.IsSelected = select.IsChecked == true;
                var remove = new Button { Content = "X", Margin = new Thickness(4, 0, 0, 0) };
                remove.Click += (s, e) => ItemRowList.Remove(current);
                var text = new TextBlock
                {
                    Text = row.Name + ": " + string.Join(", ", row.ItemList.GetAllNames()),
                    Width = ItemTextWidth,
                    TextTrimming = TextTrimming.CharacterEllipsis,
                    Margin = new Thickness(4, 0, 0, 0)
                };
                var line = new DockPanel { Margin = new Thickness(0, 1, 0, 1) };
                DockPanel.SetDock(select, Dock.Left);
                DockPanel.SetDock(remove, Dock.Right);
                line.Children.Add(select);
                line.Children.Add(remove);
                line.Children.Add(text);
                rowsPanel.Children.Add(line);
            }
        }
    }
}
