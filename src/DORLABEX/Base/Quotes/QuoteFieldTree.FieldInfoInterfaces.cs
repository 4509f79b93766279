/*
 * Read-only descriptions for a quote field tree. IQuoteFieldInfo carries a field's ID, several
 * name and caption forms, RTD name, description, field and display FlatType, LRT code, unit and
 * flags. IQuoteFieldCategoryInfo carries only an ID and a name.
 */
using System;
using CU.ShMem;

namespace DORLABEX.Base.Quotes
{
    public interface IQuoteFieldInfo
    {
        Int32 ID
        {
            get;
        }
        string Name
        {
            get;
        }
        string AbbreviatedName
        {
            get;
        }
        string Caption
        {
            get;
        }
        string AbbreviatedCaption
        {
            get;
        }
        string RtdName
        {
            get;
        }
        string Description
        {
            get;
        }
        /// <summary>
        /// FieldType and DisplayType are separate properties, so a field's stored type can differ
        /// from its display type.
        /// </summary>
        FlatType FieldType
        {
            get;
        }
        FlatType DisplayType
        {
            get;
        }
        Int32 LRTCode
        {
            get;
        }
        string Unit
        {
            get;
        }
        bool IsPresentable
        {
            get;
        }
        bool IsForexConvertible
        {
            get;
        }
        bool IsUnitConvertible
        {
            get;
        }
        bool IsOption
        {
            get;
        }
        bool IsPrice
        {
            get;
        }
    }

    public interface IQuoteFieldCategoryInfo
    {
        Int32 ID
        {
            get;
        }
        string Name
        {
            get;
        }
    }
}
