using System;
using CU;
using CU.Core;
using CU.ShMem;
using Microsoft.Office.Interop.Excel;
#if _USE_XL_IPA_
using XL.API;
#endif

namespace XL.Common
{
    public class XLEasyAction
    {

        #region External interface

        public static ICUAction WriteValues(ICoreMatrixViewT<object> data,
                                            XLEasyCell dstCell,
                                            bool isTransposed = false,
                                            XLEasyCell transposePivot = null)
        {
            return new XLEasyWrite(writeValues, data, dstCell, isTransposed, transposePivot);
        }

        public static ICUAction WriteValues2(ICoreMatrixViewT<object> data,
                                             XLEasyCell dstCell,
                                             bool isTransposed = false,
                                             XLEasyCell transposePivot = null)
        {
            return new XLEasyWrite(writeValues2, data, dstCell, isTransposed, transposePivot);
        }

        public static ICUAction WriteFormulas(ICoreMatrixViewT<object> data,
                                              XLEasyCell dstCell,
                                              bool isTransposed = false,
                                              XLEasyCell transposePivot = null)
        {
            return new XLEasyWrite(writeFormulas, data, dstCell, isTransposed, transposePivot);
        }

        public static ICUAction WriteFormula(XLEasyCell dstCell,
                                             string formula)
        {
            return WriteFormulas(CoreMatrixView.ConstructSingleCell<object>(formula), dstCell);
        }

        public static ICUAction Merge(XLEasyBlock blk,
                                      bool isTransposed = false,
                                      XLEasyCell transposePivot = null)
        {
            return new XLEasySet(merge,
                                 blk,
                                 isTransposed,
                                 transposePivot);
        }

        public static ICUAction UnMerge(XLEasyBlock blk,
                                        bool isTransposed = false,
                                        XLEasyCell transposePivot = null) 
        {
            return new XLEasySet(unmerge,
                                 blk,
                                 isTransposed,
                                 transposePivot);
        }

        public static ICUAction SetBold(XLEasyBlock blk,
                                        bool isTransposed = false,
                                        XLEasyCell transposePivot = null)
        {
            return new XLEasySet(setBold,
                                 blk,
                                 isTransposed,
                                 transposePivot);
        }

        public static ICUAction ClearValues(XLEasyBlock blk,
                                            bool isTransposed = false,
                                            XLEasyCell transposePivot = null)
        {
            return new XLEasySet(clearValues,
                                 blk,
                                 isTransposed,
                                 transposePivot);
        }

        public static ICUAction ClearFormats(XLEasyBlock blk,
                                             bool isTransposed = false,
                                             XLEasyCell transposePivot = null)
        {
            return new XLEasySet(clearFormats,
                                 blk,
                                 isTransposed,
                                 transposePivot);
        }

        public static ICUAction ClearAll(XLEasyBlock blk,
                                         bool isTransposed = false,
                                         XLEasyCell transposePivot = null)
        {
            return new XLEasySet(clearAll,
                                 blk,
                                 isTransposed,
                                 transposePivot);
        }

        public static ICUAction SetNumberFormats(object numberFormat,
                                                 XLEasyBlock blk,
                                                 bool isTransposed = false,
                                                 XLEasyCell transposePivot = null)
        {
            return new XLEasySetT<object>(setNumberFormats,
                                          numberFormat,
                                          blk,
                                          isTransposed,
                                          transposePivot);
        }
        #endregion

        #region Implementation of services

        private static void writeValues(XLEasyCell dstCell, ICoreMatrixView data)
        {
            dstCell.Values = data;
        }

        private static void writeValues2(XLEasyCell dstCell, ICoreMatrixView data)
        {
            dstCell.Values2 = data;
        }

        private static void writeFormulas(XLEasyCell dstCell, ICoreMatrixView data)
        {
            dstCell.Formulas = data;
        }

        private static void merge(XLEasyBlock blk)
        {
            blk.Merge();
        }

        private static void unmerge(XLEasyBlock blk)
        {
            blk.UnMerge();
        }

        private static void setBold(XLEasyBlock blk)
        {
            blk.SetBold(true);
        }

        private static void clearBold(XLEasyBlock blk)
        {
            blk.SetBold(false);
        }

        private static void clearValues(XLEasyBlock blk)
        {
            blk.ClearValues();
        }

        private static void clearFormats(XLEasyBlock blk)
        {
            blk.ClearFormats();
        }

        private static void clearAll(XLEasyBlock blk)
        {
            clearValues(blk);
            clearFormats(blk);
            unmerge(blk);
        }

        private static void setNumberFormats(XLEasyBlock blk, object numberFormat)
        {
            blk.NumberFormat = numberFormat;
        }

        #endregion

    }

    #region Action services

    internal class XLEasyWrite : ICUAction
    {
        readonly XLEasyCell myDstCell;
        readonly ICoreMatrixView myData;
        readonly Action<XLEasyCell, ICoreMatrixView> myAction;

        public XLEasyWrite(Action<XLEasyCell, ICoreMatrixView> action,
                           ICoreMatrixViewT<object> data,
                           XLEasyCell dstCell,
                           bool isTransposed = false,
                           XLEasyCell transposePivot = null)
        {
            myAction = action;
            myData = data.TransposeIf(isTransposed);
            myDstCell = dstCell.GetTransposedIf(isTransposed, transposePivot);
        }

        public void Execute()
        {
            myAction(myDstCell, myData);
        }
    }

    internal class XLEasySet : ICUAction
    {
        readonly XLEasyBlock myDstBlock;
        readonly Action<XLEasyBlock> myAction;

        public XLEasySet(Action<XLEasyBlock> action,
                         XLEasyBlock dstBlock,
                         bool isTransposed = false,
                         XLEasyCell transposePivot = null)
        {
            myAction = action;
            myDstBlock = dstBlock.GetTransposedIf(isTransposed, transposePivot);
        }

        public void Execute()
        {
            myAction(myDstBlock);
        }

    }

    internal class XLEasySetT<TParam> : ICUAction
    {
        readonly XLEasyBlock myDstBlock;
        readonly Action<XLEasyBlock, TParam> myAction;
        readonly TParam myParam;

        public XLEasySetT(Action<XLEasyBlock, TParam> action,
                          TParam param,
                          XLEasyBlock dstBlock,
                          bool isTransposed = false,
                          XLEasyCell transposePivot = null)
        {
            myAction = action;
            myDstBlock = dstBlock.GetTransposedIf(isTransposed, transposePivot);
            myParam = param;
        }

        public void Execute()
        {
            myAction(myDstBlock, myParam);
        }

    }
    #endregion
}
