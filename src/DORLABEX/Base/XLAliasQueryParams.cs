/*
 * Builds an alias lookup request as a flat record holding a list of symbols and a roots flag. A
 * matching view struct reads those same two items back out of flat data, given a handle. Construct
 * fills a new record in one call. Callers then get a view, or a handle, through the base record
 * type.
 */
using System.Collections.Generic;

using CU.ShMem;

namespace DORLABEX.Base
{
    public class XLAliasQueryParams :
        TFlatRecordT<XLAliasQueryParamsView>
    {
        public TStringArray Symbols;
        public TScalar<bool> AreRoots;

        /// <summary>
        /// Symbols are appended in the order the sequence yields them, so an empty sequence leaves
        /// the list empty. areRoots is false unless the caller passes true.
        /// </summary>
        public static XLAliasQueryParams Construct(
                IEnumerable<string> symbols,
                bool areRoots = false)
        {
            XLAliasQueryParams lParams = new XLAliasQueryParams();
            lParams.Symbols.AppendRange(symbols);
            lParams.AreRoots.Value = areRoots;
            return lParams;
        }

        public XLAliasQueryParams()
            : base((ushort)EUserType.XLAliasQueryParams)
        {
            AutoInit();
        }

        public override XLAliasQueryParamsView ConstructView(
                FlatHandle flatHandle)
        {
            return new XLAliasQueryParamsView(flatHandle);
        }

        public override XLAliasQueryParamsView GetView()
        {
            return new XLAliasQueryParamsView(GetHandle(false));
        }
    }

    public struct XLAliasQueryParamsView
    {
        /// <summary>
        /// The view holds nothing but this handle; every property read goes through the shared
        /// template record below.
        /// </summary>
        private FlatHandle myHandle;

        /// <summary>
        /// A template instance shared by every view of this type; its members locate each item for
        /// whatever handle a view carries.
        /// </summary>
        private static XLAliasQueryParams ourRecord;

        public XLAliasQueryParamsView(FlatHandle flatHandle)
        {
            myHandle = flatHandle;
        }

        public TStringArrayView Symbols => ourRecord.Symbols.GetRecordItemView(myHandle);
        public TScalarView<bool> AreRoots => ourRecord.AreRoots.GetRecordItemView(myHandle);

        static XLAliasQueryParamsView()
        {
            ourRecord = new XLAliasQueryParams();
        }
    }
}
