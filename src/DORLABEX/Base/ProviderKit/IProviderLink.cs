/*
 * Describes a provider link. The non-generic core has ID, UserID, Refresh and Release. The generic
 * form adds an unmanaged request view plus reply and info builders, each builder with its own
 * flush method.
 */
using System;
using CU.ShMem;

namespace DORLABEX.Base.ProviderKit
{
    public interface IProviderLink
    {
        UInt32 ID
        {
            get;
        }
        UInt16 UserID
        {
            get;
        }

        void Refresh();
        void Release();
    }

    public interface IProviderLink<TRqView, TReplyBuilder, TInfoBuilder> : IProviderLink
        where TRqView: unmanaged
        where TReplyBuilder: IFlatObject
        where TInfoBuilder: IFlatObject
    {
        TRqView RqView
        {
            get;
        }

        TReplyBuilder ReplyBuilder
        {
            get;
        }

        void FlushReply();

        TInfoBuilder InfoBuilder
        {
            get;
        }

        void FlushInfo();
    }
}
