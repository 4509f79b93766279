/*
 * Implements the core factory by parsing text into a block, a position or a multi-block: each
 * method turns the string into a StrReader and returns the result of the matching type's Parse. A
 * shared instance is created on first access.
 */
using CU;
using CU.Core;

namespace XL.Common
{
    public class XLEasyFactory : ICoreXLFactory
    {
        public static XLEasyFactory Instance { get { return getInstance(); } }
        public XLEasyFactory()
        {
        }
        public ICoreXLBlock ParseBlock(string strBlock)
        {
            return XLEasyBlock.Parse((StrReader)strBlock);
        }
        public ICoreXLPosition ParsePosition(string strPosition)
        {
            return XLEasyCell.Parse((StrReader)strPosition);
        }
        public ICoreXLMultiBlock ParseMultiBlock(string strMultiBlock)
        {
            return XLEasyRange.Parse((StrReader)strMultiBlock);
        }
        /// <summary>
        /// Created lazily with no locking; the public constructor still lets callers make separate
        /// instances.
        /// </summary>
        private static XLEasyFactory getInstance()
        {
            if (ourInstance == null)
            {
                ourInstance = new XLEasyFactory();
            }
            return ourInstance;
        }


        private static XLEasyFactory ourInstance = null;
    }
}
