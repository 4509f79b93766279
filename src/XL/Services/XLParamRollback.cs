/*
 * Declares contracts for moving a typed parameter between worksheet function text and request
 * objects.
 */
using CU;
using DORLABEX.Base;
using XL.Core.Block.Components;
using XL.Core.Block.Interfaces;

namespace XL.Services
{
    internal interface IXLFnParamRule<TValue>
    {
        string Name { get; }
        void Write(XLFunctionBuilder fnBuilder, TValue value);
        bool Read(StrView s, out TValue value);
    }
    internal interface IXLRqParamRule<TRq, TRqView, TValue>
    {
        void ClearValue(TRq rq);
        void SetValue(TRq rqView, TValue value);
        bool TryGetValue(TRqView rqView, out TValue value);
    }

}
