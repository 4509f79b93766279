/*
 * A selectable, possibly nested unit-of-measure entry for data binding that can also write and
 * read itself as a delimited list through the StrLoadSave helpers. Save writes the code,
 * description, IsIdFx, IsSelected and then the child list, and Load must read them back in exactly
 * that order. The private begin, item and end helpers only wrap StrLoadSave calls, which keeps the
 * two methods symmetric.
 */
using CU;
using System.Collections.Generic;
using System.Linq;
using UI.Common.ViewModel;

namespace UI.Common.Data
{
    public class UnitOfMeasureItem : BindableBase, IStrLoadSave
    {
        string _code;
        public string Code
        {
            get { return _code; }
            set { SetField(ref _code, value); }
        }

        string _description;
        public string Description
        {
            get { return _description; }
            set { SetField(ref _description, value); }
        }

        bool _isIdFx;
        public bool IsIdFx
        {
            get { return _isIdFx; }
            set { SetField(ref _isIdFx, value); }
        }

        bool _isSelected;
        /// <summary>
        /// Selection can only be turned on for a leaf: assigning true is ignored when Children has
        /// any entry. Assigning false clears this item and, through each child's own setter, every
        /// descendant. For example, setting false on a parent with two leaf children clears all
        /// three.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set 
            {
                if(value == true)
                {
                    if(Children == null || Children.Any() == false)
                        SetField(ref _isSelected, value); 
                }
                else
                {
                    SetField(ref _isSelected, value);
                    if (Children != null)
                        Children.ForEach(x => x.IsSelected = value);
                }
            }
        }

        /// <summary>
        /// Both null and an empty list count as a leaf for IsSelected.
        /// </summary>
        public List<UnitOfMeasureItem> Children { get; set; }

        #region File content presentation

        // Save to file: 
        public void Save(StrWriter wr)
        {
            beginWrite(wr);
            writeItem(wr, _code, isFirst: true);
            writeItem(wr, _description);
            writeItem(wr, _isIdFx);
            writeItem(wr, _isSelected);
            // Children is written last as a nested list, so any change to this order must be made
            // in Load as well.
            writeItem(wr, Children);
            endWrite(wr);
        }

        public bool Load(StrReader rd)
        {
            // The && chain stops at the first failed read and leaves the later fields untouched.
            // Values go straight into the backing fields, so SetField is not called while loading.
            bool ok = beginRead(rd) &&
                   readItem(rd, out _code, isFirst: true) &&
                   readItem(rd, out _description) &&
                   readItem(rd, out _isIdFx) &&
                   readItem(rd, out _isSelected);
            List<UnitOfMeasureItem> childs = null;
            ok = ok && readItem(rd, out childs);
            // Children is assigned even when a read failed, and in that case it becomes null.
            Children = childs;
            return ok && endRead(rd);
        }

        private void beginWrite(StrWriter wr)
        {
            StrLoadSave.BeginList(wr);
        }

        private void writeItem(StrWriter wr, string value, bool isFirst = false)
        {
            StrLoadSave.SaveListItem(wr, value, isFirst);
        }

        private void writeItem(StrWriter wr, bool value, bool isFirst = false)
        {
            StrLoadSave.SaveListItem(wr, value, isFirst);
        }


        private void writeItem(StrWriter wr, List<UnitOfMeasureItem> value, bool isFirst = false)
        {            
            // Only the code field is written with isFirst true, so this list gets the prefix for a
            // non-first item.
            StrLoadSave.BeginListItem(wr, isFirst);
            StrLoadSave.TList<UnitOfMeasureItem>.Save(wr, value);
        }

        private void endWrite(StrWriter wr)
        {
            StrLoadSave.EndList(wr);
        }

        private bool beginRead(StrReader rd)
        {
            return StrLoadSave.SkipBeginList(rd);
        }

        private bool readItem(StrReader rd, out string value, bool isFirst = false)
        {
            return StrLoadSave.LoadListItem(rd, out value, isFirst);
        }

        private bool readItem(StrReader rd, out bool value, bool isFirst = false)
        {
            return StrLoadSave.LoadListItem(rd, out value, isFirst);
        }

        private bool readItem(StrReader rd, out List<UnitOfMeasureItem> value, bool isFirst = false)
        {
            // value stays null unless both the item prefix and the nested items load; after that
            // the array is copied into a new List.
            value = null;
            if (!StrLoadSave.SkipBeginListItem(rd, isFirst))
                return false;

            if (!StrLoadSave.TList<UnitOfMeasureItem>.LoadNewItems(rd, out UnitOfMeasureItem[] childArr))
                return false;

            value = new List<UnitOfMeasureItem>(childArr);
            return true;


        }

        private bool endRead(StrReader rd)
        {
            return StrLoadSave.SkipEndList(rd);
        }

        #endregion
    }
}
