/*
 * Ties an item name to currency and unit qualifiers. FieldWithUoM resolves its item to a record
 * field from the master field set by trying several lookups in turn, and falls back to a
 * placeholder field. ItemWithUnitOfMeasure converts between items and kit symbol names through
 * KitSymbolNameParser: getKitUoMSymbolName builds a name from an item, and
 * getItemWithUoM_From_KitUomSymbolName parses a name back into an item.
 */
using CommonUtility;
using System;
using System.Collections.Generic;



namespace DalleZo.Avalanche
{
    public class FieldWithUoM : ItemWithUnitOfMeasure
    {
        public RecordSuite.RecordField recordField;

        public FieldWithUoM(string fieldNameExtended, bool searchHidden = false) : base(fieldNameExtended)
        {
            // Lookups run in a fixed order: RTD name, description, caption, name, then alternate
            // name. Unless searchHidden is set, a match that is not presentable is dropped and the
            // next lookup is tried. The result of the last lookup is kept as it is.
            if (!string.IsNullOrWhiteSpace(fieldNameExtended))
            {
                recordField = RecordSuite.RecordFieldSet.MasterSet.FindByRtdName(item);
                if (recordField == null || (!searchHidden && !recordField.IsPresentable) ) recordField = RecordSuite.RecordFieldSet.MasterSet.FindByDescription(item);
                if (recordField == null || (!searchHidden && !recordField.IsPresentable) ) recordField = RecordSuite.RecordFieldSet.MasterSet.FindByCaption(item);
                if (recordField == null || (!searchHidden && !recordField.IsPresentable) ) recordField = RecordSuite.RecordFieldSet.MasterSet.FindByName(item);
                if (recordField == null || (!searchHidden && !recordField.IsPresentable) ) recordField = RecordSuite.RecordFieldSet.MasterSet.FindByAltName(item);
            }

            // An unresolved field, or a failed base status, yields a string-typed placeholder
            // named after the item and captioned "N/A field", so recordField is never left null.
            if (recordField == null || !status) recordField = new RecordSuite.RecordField(item, "N/A field", Type.GetType("System.String"), false, false, false, null);
        }

    }
}

namespace DalleZo.Avalanche
{
    public class ItemWithUnitOfMeasure : UnitOfMeasureBase
    {
        public ItemWithUnitOfMeasure(string itemNameExtended) : base(itemNameExtended) { }

        /// <summary>
        /// True only when castUnit holds non-whitespace text.
        /// </summary>
        public bool hasCastUnit { get { return !string.IsNullOrWhiteSpace(castUnit); } }

        //castCurr,unitCast can be null
        public ItemWithUnitOfMeasure(string item, string postfixCurr, string postfixUnit, string castCurr = null, string castUnit = null) : base(item, postfixCurr, postfixUnit, castCurr, castUnit) { }

        /// <summary>
        /// Builds the item from parsed name parts and sets status to true directly, bypassing the
        /// base string-parsing constructors.
        /// </summary>
        public ItemWithUnitOfMeasure(KitSymbolNameParser sp)
        {
            status = true;
            //create it 
            this.item = sp.Symbol;
            this.postfixCurrency = sp.postfixCurrencyCode;
            this.castCurrency = sp.castCurrencyCode;
            this.postfixUnit = sp.postfixUnit;
            this.castUnit = sp.castUnit;

            string castForexAndUnit, postfixForexAndUnit;

            castForexAndUnit = createForexAndUnit(castCurrency, castUnit); postfixForexAndUnit = createForexAndUnit(postfixCurrency, postfixUnit);
            // The cast part goes before the item and the postfix part after it. A part that is
            // null or only whitespace adds nothing, so an item with neither part stays as it is.
            itemWithUoM = (!string.IsNullOrWhiteSpace(castForexAndUnit) ? castForexAndUnit : "") + item + (!string.IsNullOrWhiteSpace(postfixForexAndUnit) ? postfixForexAndUnit : "");
        }


        public string getKitUoMSymbolName(List<string> fieldCurrCodes, List<string> fieldUnitCodes)
        {
            // The field code lists are passed to the parser, which does the actual name
            // composition.
            KitSymbolNameParser spTmp = new KitSymbolNameParser(this, fieldCurrCodes, fieldUnitCodes);
            return spTmp.CreateKitSymbolUoMName();
        }


        public static ItemWithUnitOfMeasure getItemWithUoM_From_KitUomSymbolName(string UomSymbolName)
        {
            // Parsing happens first, and the parsed parts feed the parser-based constructor above.
            KitSymbolNameParser sp = KitSymbolNameParser.Parse(UomSymbolName);
            ItemWithUnitOfMeasure tmpItem = new ItemWithUnitOfMeasure(sp);

            return tmpItem;
        }

    }
}
