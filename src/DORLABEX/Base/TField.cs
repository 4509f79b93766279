/*
 * Defines a flat record with type code 16 that describes a data field by its names, captions,
 * description, type, conversion flags, ids, parent, suffixes and leg count, together with a struct
 * view over it. The view reads typed properties through a shared template record. It also
 * implements IRecordReader, so callers can walk the fields generically by index or by name. The
 * reader's private helpers take counts, names, indexes and types from the template's layout, and
 * take values by resolving the child handle under the view's handle.
 */
namespace DORLABEX.Base
{
    using System;

    using CU.ShMem;

    public class TField : TFlatRecordT<TFieldView> 
    {
        public TString Name;
        public TString AbbreviatedName;
        public TString UpperName;
        public TString Caption;
        public TString AbbreviatedCaption;
        public TString RtdName;
        public TString UpperRtdName;
        public TString Description;
        public TScalar<FlatType> FieldType;
        public TScalar<bool> IsPresentable;
        public TScalar<bool> IsForexConvertible;
        public TScalar<bool> IsUnitConvertible;
        public TScalar<int> HashCode;
        public TScalar<int> ID;
        public TString FieldParent;
        public TStringArray	Suffix;
        public TScalar<int> LegCount;

        public TField() : base((ushort) 16)
        {
            AutoInit();
        }

        public override TFieldView ConstructView(FlatHandle flatHandle)
        {
            return new TFieldView(flatHandle);
        }

        public override TFieldView GetView()
        {
            return new TFieldView(GetHandle());
        }
    }

    public struct TFieldView : IRecordReader
    {
        private FlatHandle			myHandle;
        /// <summary>
        /// Shared template whose layout answers every name, index and type query, for all views
        /// alike.
        /// </summary>
        private static TField	ourRecord = new TField();

        public TFieldView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringView Name
        {
            get { return ourRecord.Name.GetRecordItemView(myHandle); }
        }

        public TStringView AbbreviatedName
        {
            get { return ourRecord.AbbreviatedName.GetRecordItemView(myHandle); }
        }

        public TStringView UpperName
        {
            get { return ourRecord.UpperName.GetRecordItemView(myHandle); }
        }

        public TStringView Caption
        {
            get { return ourRecord.Caption.GetRecordItemView(myHandle); }
        }

        public TStringView AbbreviatedCaption
        {
            get { return ourRecord.AbbreviatedCaption.GetRecordItemView(myHandle); }
        }

        public TStringView RtdName
        {
            get { return ourRecord.RtdName.GetRecordItemView(myHandle); }
        }

        public TStringView UpperRtdName
        {
            get { return ourRecord.UpperRtdName.GetRecordItemView(myHandle); }
        }

        public TStringView Description
        {
            get { return ourRecord.Description.GetRecordItemView(myHandle); }
        }

        public TScalarView<FlatType> FieldType
        {
            get { return ourRecord.FieldType.GetRecordItemView(myHandle); }
        }

        public TScalarView<bool> IsPresentable
        {
            get { return ourRecord.IsPresentable.GetRecordItemView(myHandle); }
        }

        public TScalarView<bool> IsForexConvertible
        {
            get { return ourRecord.IsForexConvertible.GetRecordItemView(myHandle); }
        }

        public TScalarView<bool> IsUnitConvertible
        {
            get { return ourRecord.IsUnitConvertible.GetRecordItemView(myHandle); }
        }

        public TScalarView<int> HashCode
        {
            get { return ourRecord.HashCode.GetRecordItemView(myHandle); }
        }

        public TScalarView<int> ID
        {
            get { return ourRecord.ID.GetRecordItemView(myHandle); }
        }

        public TStringView FieldParent
        {
            get { return ourRecord.FieldParent.GetRecordItemView(myHandle); }
        }

        /// <summary>
        /// Exposes the Suffix field under the name Sufix.
        /// </summary>
        public TStringArrayView Sufix
        {
            get { return ourRecord.Suffix.GetRecordItemView(myHandle); }
        }

        public TScalarView<int> LegCount
        {
            get { return ourRecord.LegCount.GetRecordItemView(myHandle); }
        }

        /// <summary>
        /// Counts the template's children, so the result depends on the record layout and not on
        /// which handle the view holds.
        /// </summary>
        int getCount()
        {
            return ourRecord.ChildrenCount;
        }

        /// <summary>
        /// This record has no header entries, so the reader reports zero.
        /// </summary>
        int getHeaderCount()
        {
            return 0;
        }

        /// <summary>
        /// Resolves the child at index relative to myHandle, so the value comes from this view's
        /// data while the position comes from the shared layout.
        /// </summary>
        TVarView getValueAt(int index)
        {
            return TVarView.FromHandle(
                ourRecord.ResolveChildHandle(myHandle, index));
        }

        /// <summary>
        /// Looks up the name in the layout. An unknown name gives a negative index and returns
        /// TVarView.Null instead of calling getValueAt.
        /// </summary>
        TVarView getValue(string name)
        {
            var i = ourRecord.IndexOfName(name);
            if (i < 0) return TVarView.Null;

            return getValueAt(i);
        }

        string getNameAt(int index)
        {
            return ourRecord.GetNameAt(index);
        }

        /// <summary>
        /// Returns the same index that getValue uses, so a negative result means not found.
        /// </summary>
        int getNameIndex(string name)
        {
            return ourRecord.IndexOfName(name);
        }

        /// <summary>
        /// Reads the type from the layout child, not from the data, so it is the same for every
        /// handle.
        /// </summary>
        FlatType getTypeAt(int index)
        {
            return ourRecord.GetChildAt(index).StrongType;
        }

        /// <summary>
        /// The explicit IRecordReader members below only forward to the private helpers, so any
        /// change in behaviour belongs in the helpers.
        /// </summary>
        int IRecordReader.Count
        {
            get { return getCount(); }
        }

        int IRecordReader.HeaderCount
        {
            get { return getHeaderCount(); }
        }

        TVarView IRecordReader.GetValueAt(int i)
        {
            return getValueAt(i);
        }

        TVarView IRecordReader.GetValue(string name)
        {
            return getValue(name);
        }

        string IRecordReader.GetNameAt(int i)
        {
            return getNameAt(i);
        }

        int IRecordReader.GetNameIndex(string name)
        {
            return getNameIndex(name);
        }

        FlatType IRecordReader.GetTypeAt(int i)
        {
            return getTypeAt(i);
        }
    }
}
