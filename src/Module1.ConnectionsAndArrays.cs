/*
 * Small unsafe helpers over raw native layouts, with no fields of their own. Most either
 * reinterpret one pointer type as another or store a helper's result into a structure's first
 * pointer-sized field. Sized array allocators guard the byte count against ulong overflow, and
 * each has a fixed-size deallocator and a MaxCount function with the same limit. Comparers test
 * raw 64-bit words or scalar keys. A group of builders obtains RTD connection messages, choosing
 * one of two calls by IsConnectionV2Ready.
 */
using System.IO.Compression;
using System.IO.Pipes;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Windows.Forms;
using NativeLayouts;
using RtdInterfaces;

internal partial class Module1
{
    /// <summary>
    /// Passes state, seen as aoc, to lgq, then writes the returned pointer over the first
    /// pointer-sized field of state. The call reads state before the store, so lgq sees the old
    /// contents of that field.
    /// </summary>
    internal static unsafe void StoreHeadLink(anp* state)
    {
        *(void**)state = lgq((aoc*)state);
    }

    /// <summary>
    /// Pure reinterpretation. The returned aof view aliases the same memory as state, so writes
    /// through either pointer change the same bytes.
    /// </summary>
    internal static unsafe aof* AsNodeView(anr* state)
    {
        return (aof*)state;
    }

    /// <summary>
    /// Same pattern as StoreHeadLink, but through ijx with state seen as pb. The result replaces
    /// the first pointer-sized field of state.
    /// </summary>
    internal static unsafe void StoreTailLink(ans* state)
    {
        *(void**)state = ijx((pb*)state);
    }

    /// <summary>
    /// Reads the pointer held in the first field of state and steps 32 bytes past it. For example,
    /// if that field holds address A, the result is A + 32. Nothing checks that the field is
    /// non-null.
    /// </summary>
    internal static unsafe anu* GetDataPointerPlus32(anv* state)
    {
        return (anu*)(*(byte**)state + 32);
    }

    /// <summary>
    /// Reinterprets state as aod without copying. AsAodFromAog returns the same view, so the two
    /// are interchangeable.
    /// </summary>
    internal static unsafe aod* AsBucketView(aog* state)
    {
        return (aod*)state;
    }

    /// <summary>
    /// Stores lgr's result into the first pointer-sized field of state. The aod view of the same
    /// state is the argument; MaxCountAnw gives the same 48-byte element limit as the aod
    /// allocator.
    /// </summary>
    internal static unsafe void StoreBucketLink(anw* state)
    {
        *(void**)state = lgr((aod*)state);
    }

    /// <summary>
    /// Follows the pointer in state's first field and adds a 32-byte offset. The result is only
    /// valid while that stored pointer is.
    /// </summary>
    internal static unsafe ij* GetDataBlockAddress(ik* state)
    {
        return (ij*)(*(byte**)state + 32);
    }

    /// <summary>
    /// Same 32-byte offset from the pointer stored at the start of state, typed as im.
    /// </summary>
    internal static unsafe im* GetBlockDataAddress(io* state)
    {
        return (im*)(*(byte**)state + 32);
    }

    /// <summary>
    /// Pure cast. AsOhFromQl produces the identical oh view of the same address.
    /// </summary>
    internal static unsafe oh* AsTreeHeaderView(ql* state)
    {
        return (oh*)state;
    }

    /// <summary>
    /// Writes lgs's result over the first pointer-sized field of state. MaxCountIp returns the same
    /// 48-byte limit as MaxCountOh, matching this oh view.
    /// </summary>
    internal static unsafe void StoreTreeRoot(ip* state)
    {
        *(void**)state = lgs((oh*)state);
    }

    /// <summary>
    /// Returns the same address as an oj view. The oj view is the type AllocateArray72 takes.
    /// </summary>
    internal static unsafe oj* AsListNodeView(qm* state)
    {
        return (oj*)state;
    }

    /// <summary>
    /// Replaces the first pointer-sized field of state with the value lgt returns for the oj view
    /// of state.
    /// </summary>
    internal static unsafe void StoreListHead(iq* state)
    {
        *(void**)state = lgt((oj*)state);
    }

    internal static unsafe void NoOpCopyAssignDg(dg* target, dg* source)
    {
    }

    /// <summary>
    /// Reinterprets state as om, the type AllocateArray40 and DeallocateBlock40 take.
    /// </summary>
    internal static unsafe om* AsMapNodeView(qo* state)
    {
        return (om*)state;
    }

    /// <summary>
    /// Stores lgu's result into the first pointer-sized field of state.
    /// </summary>
    internal static unsafe void StoreMapRoot(iv* state)
    {
        *(void**)state = lgu((om*)state);
    }

    /// <summary>
    /// Dereferences the first field of state and offsets it by 32 bytes. No null or bounds check is
    /// made.
    /// </summary>
    internal static unsafe ix* GetVectorDataAddress(iy* state)
    {
        return (ix*)(*(byte**)state + 32);
    }

    /// <summary>
    /// Same 32-byte offset pattern, returning a ja pointer.
    /// </summary>
    internal static unsafe ja* GetStringDataAddress(jb* state)
    {
        return (ja*)(*(byte**)state + 32);
    }

    /// <summary>
    /// Reinterprets state as op. That is the type used by AllocateArrayMs72 and MaxCountOp, whose
    /// 72-byte limit MaxCountJc repeats for jc.
    /// </summary>
    internal static unsafe op* AsSetNodeView(qp* state)
    {
        return (op*)state;
    }

    /// <summary>
    /// Overwrites the first pointer-sized field of state with lgv's result for its op view.
    /// </summary>
    internal static unsafe void StoreSetRoot(jc* state)
    {
        *(void**)state = lgv((op*)state);
    }

    /// <summary>
    /// Same address as an oq view. The oq allocator and deallocator work in 48-byte elements.
    /// </summary>
    internal static unsafe oq* AsDequeView(qq* state)
    {
        return (oq*)state;
    }

    /// <summary>
    /// Stores lgw's result into the first pointer-sized field of state.
    /// </summary>
    internal static unsafe void StoreDequeState(jd* state)
    {
        *(void**)state = lgw((oq*)state);
    }

    /// <summary>
    /// Unlike the other data-address helpers, this one offsets the stored pointer by 28 bytes, not
    /// 32. For example, stored address A gives A + 28.
    /// </summary>
    internal static unsafe jf* GetDataAddressPlus28(jg* state)
    {
        return (jf*)(*(byte**)state + 28);
    }

    /// <summary>
    /// Reinterprets state as ou, matching the 40-byte allocator AllocateArrayMw40.
    /// </summary>
    internal static unsafe ou* AsQueueView(qr* state)
    {
        return (ou*)state;
    }

    /// <summary>
    /// Writes lgx's result over the first pointer-sized field of state. MaxCountJh gives the
    /// 40-byte limit of the ou view.
    /// </summary>
    internal static unsafe void StoreQueueState(jh* state)
    {
        *(void**)state = lgx((ou*)state);
    }

    /// <summary>
    /// Reinterprets state as ow, the type AllocateArrayMy32 and DeallocateBlock32B take.
    /// </summary>
    internal static unsafe ow* AsStackView(qt* state)
    {
        return (ow*)state;
    }

    /// <summary>
    /// Stores lgy's result into the first pointer-sized field of state.
    /// </summary>
    internal static unsafe void StoreStackState(jk* state)
    {
        *(void**)state = lgy((ow*)state);
    }

    /// <summary>
    /// Follows the pointer in state's first field and adds 32 bytes.
    /// </summary>
    internal static unsafe jl* GetHeapDataAddress(jm* state)
    {
        return (jl*)(*(byte**)state + 32);
    }

    /// <summary>
    /// Reinterprets state as ox, the type of the 48-byte allocator AllocateArrayNa48.
    /// </summary>
    internal static unsafe ox* AsHashView(qu* state)
    {
        return (ox*)state;
    }

    /// <summary>
    /// Writes lgz's result over the first pointer-sized field of state.
    /// </summary>
    internal static unsafe void StoreHashState(jo* state)
    {
        *(void**)state = lgz((ox*)state);
    }

    /// <summary>
    /// The argument is never read; the same constant comes back for every state, including null.
    /// </summary>
    internal static unsafe ushort GetSpecialCode113(jr* state)
    {
        return 113;
    }

    internal static unsafe ushort GetSpecialCode117(js* state)
    {
        return 117;
    }

    internal static unsafe ushort GetSpecialCode61(jt* state)
    {
        return 61;
    }

    /// <summary>
    /// Reinterprets state as pm, the allocator type DeallocateWaitTaskRange takes.
    /// </summary>
    internal static unsafe pm* AsAllocatorView(rh* state)
    {
        return (pm*)state;
    }

    internal static unsafe pn* AsAllocatorBaseView(ri* state)
    {
        return (pn*)state;
    }

    internal static unsafe void NoOpCopyAssignLf(lf* target, lf* source)
    {
    }

    /// <summary>
    /// Compares only the first 8 bytes of each operand as a 64-bit word, so two handles holding the
    /// same address are equal even if they are different objects. The result is marshalled as a
    /// single byte.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNotEqualAddress(anc* left, anc* right)
    {
        return *(long*)left != *(long*)right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsEqualAddress(anc* left, anc* right)
    {
        return *(long*)left == *(long*)right;
    }

    /// <summary>
    /// Reinterprets state as aof, the same view type AsNodeView returns for anr.
    /// </summary>
    internal static unsafe aof* AsBufferView(aoh* state)
    {
        return (aof*)state;
    }

    /// <summary>
    /// The iterator equality helpers below all compare the first 64-bit word of each operand. They
    /// never compare what that word points at, and each Equal/NotEqual pair is exact negation.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNotEqualIterator(ed* left, ed* right)
    {
        return *(long*)left != *(long*)right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsEqualIterator(ed* left, ed* right)
    {
        return *(long*)left == *(long*)right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNotEqualNode(ee* left, ee* right)
    {
        return *(long*)left != *(long*)right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsEqualNode(ee* left, ee* right)
    {
        return *(long*)left == *(long*)right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNotEqualCursor(ef* left, ef* right)
    {
        return *(long*)left != *(long*)right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsEqualCursor(ef* left, ef* right)
    {
        return *(long*)left == *(long*)right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNotEqualSlot(eg* left, eg* right)
    {
        return *(long*)left != *(long*)right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsEqualSlot(eg* left, eg* right)
    {
        return *(long*)left == *(long*)right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNotEqualEntry(eh* left, eh* right)
    {
        return *(long*)left != *(long*)right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsEqualEntry(eh* left, eh* right)
    {
        return *(long*)left == *(long*)right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsNotEqualRange(ei* left, ei* right)
    {
        return *(long*)left != *(long*)right;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsEqualRange(ei* left, ei* right)
    {
        return *(long*)left == *(long*)right;
    }

    internal static unsafe ushort GetSpecialCode9(ju* state)
    {
        return 9;
    }

    internal static unsafe void DestroyElementsNoOpMr(mr* allocator, mq* block)
    {
    }

    internal static unsafe void DestroyBucketsNoOp(mx* allocator, mw* block)
    {
    }

    /// <summary>
    /// Returns the raw pointer stored at the start of the iterator. GetSBytePointer does the same.
    /// </summary>
    internal static unsafe sbyte* GetIteratorPointer(cg* iterator)
    {
        return *(sbyte**)iterator;
    }

    /// <summary>
    /// Subtracts the two stored byte pointers, so the result counts bytes. For example, first at P
    /// and last at P + 10 gives 10; a last before first gives a negative distance.
    /// </summary>
    internal static unsafe long ComputeDistance(sbyte** first, sbyte** last)
    {
        return *last - *first;
    }

    internal static unsafe sbyte* GetIteratorPointerAtOffset(cg* iterator, long offset)
    {
        return *(sbyte**)iterator;
    }

    /// <summary>
    /// Appends through jro, then returns the same builder so calls can be chained.
    /// </summary>
    internal static unsafe SfStringBuilder* AppendCString(SfStringBuilder* builder, sbyte* value)
    {
        jro(builder, value);
        return builder;
    }

    /// <summary>
    /// The typed accessors below each read the first pointer-sized field of the view and
    /// reinterpret it. Which accessor is correct depends on the element type actually stored; none
    /// checks it.
    /// </summary>
    internal static unsafe int* GetIntPointer(SF.MemBlock.TView* view)
    {
        return *(int**)view;
    }

    internal static unsafe long* GetLongPointer(SF.MemBlock.TView* view)
    {
        return *(long**)view;
    }

    internal static unsafe double* GetDoublePointer(SF.MemBlock.TView* view)
    {
        return *(double**)view;
    }

    internal static unsafe bool* GetBoolPointer(SF.MemBlock.TView* view)
    {
        return *(bool**)view;
    }

    internal static unsafe SfDate* GetDatePointer(SF.MemBlock.TView* view)
    {
        return *(SfDate**)view;
    }

    internal static unsafe SfTime* GetTimePointer(SF.MemBlock.TView* view)
    {
        return *(SfTime**)view;
    }

    internal static unsafe sbyte* GetBytePointer(SF.MemBlock.TView* view)
    {
        return *(sbyte**)view;
    }

    internal static unsafe char* GetCharPointer(SF.MemBlock.TView* view)
    {
        return *(char**)view;
    }

    /// <summary>
    /// If IsConnectionV2Ready holds, the message comes from PostConnectionMessage with a per-type
    /// constant, 88 here. Otherwise GetConnectionMessage is used and no constant is passed. Either
    /// result is cast to the request layout without checking it.
    /// </summary>
    internal static unsafe SRtdMsgConnectRq* CreateConnectRequest(RtdConnectionBaseExt* connection, ERtdMsgID msgID)
    {
        RtdMessage* message = IsConnectionV2Ready(connection)
            ? PostConnectionMessage(connection, msgID, 88ul)
            : GetConnectionMessage(connection, msgID);
        return (SRtdMsgConnectRq*)message;
    }

    /// <summary>
    /// Same two-way choice as CreateConnectRequest, with 100 passed on the ready path.
    /// </summary>
    internal static unsafe SRtdMsgConnectRp* CreateConnectReply(RtdConnectionBaseExt* connection, ERtdMsgID msgID)
    {
        RtdMessage* message = IsConnectionV2Ready(connection)
            ? PostConnectionMessage(connection, msgID, 100ul)
            : GetConnectionMessage(connection, msgID);
        return (SRtdMsgConnectRp*)message;
    }

    /// <summary>
    /// Ready connections pass 128 to PostConnectionMessage; others go through GetConnectionMessage.
    /// </summary>
    internal static unsafe SRtdMsgDisconnectRq* CreateDisconnectRequest(RtdConnectionBaseExt* connection, ERtdMsgID msgID)
    {
        RtdMessage* message = IsConnectionV2Ready(connection)
            ? PostConnectionMessage(connection, msgID, 128ul)
            : GetConnectionMessage(connection, msgID);
        return (SRtdMsgDisconnectRq*)message;
    }

    /// <summary>
    /// Heartbeat request and reply, unsubscribe, and topic remove all pass 12 on the ready path.
    /// </summary>
    internal static unsafe SRtdMsgHeartbeatRq* CreateHeartbeatRequest(RtdConnectionBaseExt* connection, ERtdMsgID msgID)
    {
        RtdMessage* message = IsConnectionV2Ready(connection)
            ? PostConnectionMessage(connection, msgID, 12ul)
            : GetConnectionMessage(connection, msgID);
        return (SRtdMsgHeartbeatRq*)message;
    }

    internal static unsafe SRtdMsgHeartbeatRp* CreateHeartbeatReply(RtdConnectionBaseExt* connection, ERtdMsgID msgID)
    {
        RtdMessage* message = IsConnectionV2Ready(connection)
            ? PostConnectionMessage(connection, msgID, 12ul)
            : GetConnectionMessage(connection, msgID);
        return (SRtdMsgHeartbeatRp*)message;
    }

    internal static unsafe SRtdMsgUnsubscribeRq* CreateUnsubscribeRequest(RtdConnectionBaseExt* connection, ERtdMsgID msgID)
    {
        RtdMessage* message = IsConnectionV2Ready(connection)
            ? PostConnectionMessage(connection, msgID, 12ul)
            : GetConnectionMessage(connection, msgID);
        return (SRtdMsgUnsubscribeRq*)message;
    }

    /// <summary>
    /// Passes 8, the smallest constant among these builders, on the ready path.
    /// </summary>
    internal static unsafe SRtdMsgUnsubscribeAllRq* CreateUnsubscribeAllRequest(RtdConnectionBaseExt* connection, ERtdMsgID msgID)
    {
        RtdMessage* message = IsConnectionV2Ready(connection)
            ? PostConnectionMessage(connection, msgID, 8ul)
            : GetConnectionMessage(connection, msgID);
        return (SRtdMsgUnsubscribeAllRq*)message;
    }

    /// <summary>
    /// Passes 20 on the ready path.
    /// </summary>
    internal static unsafe SRtdMsgSetDefaultPublisherRq* CreateSetDefaultPublisherRequest(RtdConnectionBaseExt* connection, ERtdMsgID msgID)
    {
        RtdMessage* message = IsConnectionV2Ready(connection)
            ? PostConnectionMessage(connection, msgID, 20ul)
            : GetConnectionMessage(connection, msgID);
        return (SRtdMsgSetDefaultPublisherRq*)message;
    }

    /// <summary>
    /// Monitor request and reply both pass 16 on the ready path.
    /// </summary>
    internal static unsafe SRtdMsgMonitorRq* CreateMonitorRequest(RtdConnectionBaseExt* connection, ERtdMsgID msgID)
    {
        RtdMessage* message = IsConnectionV2Ready(connection)
            ? PostConnectionMessage(connection, msgID, 16ul)
            : GetConnectionMessage(connection, msgID);
        return (SRtdMsgMonitorRq*)message;
    }

    internal static unsafe SRtdMsgMonitorRp* CreateMonitorReply(RtdConnectionBaseExt* connection, ERtdMsgID msgID)
    {
        RtdMessage* message = IsConnectionV2Ready(connection)
            ? PostConnectionMessage(connection, msgID, 16ul)
            : GetConnectionMessage(connection, msgID);
        return (SRtdMsgMonitorRp*)message;
    }

    internal static unsafe SRtdMsgTopicRemove* CreateTopicRemoveMessage(RtdConnectionBaseExt* connection, ERtdMsgID msgID)
    {
        RtdMessage* message = IsConnectionV2Ready(connection)
            ? PostConnectionMessage(connection, msgID, 12ul)
            : GetConnectionMessage(connection, msgID);
        return (SRtdMsgTopicRemove*)message;
    }

    /// <summary>
    /// Reinterprets the builder as GfValue for kum, then returns the original builder pointer for
    /// chaining.
    /// </summary>
    internal static unsafe SfStringBuilder* AppendChar2(SfStringBuilder* builder, sbyte value)
    {
        kum((GfValue*)builder, value);
        return builder;
    }

    /// <summary>
    /// The pass-through helpers below return their argument unchanged, with no copy or check. A
    /// null argument comes back as null.
    /// </summary>
    internal static unsafe double* PassThroughDoublePointer(double* value)
    {
        return value;
    }

    internal static unsafe GfValue* PassThroughGfPointer(GfValue* value)
    {
        return value;
    }

    internal static unsafe aap* PassThroughAapPointerA(aap* value)
    {
        return value;
    }

    internal static unsafe aap* PassThroughAapPointerB(aap* value)
    {
        return value;
    }

    internal static unsafe void DeallocateWaitTaskRange(SfWaitHandleSet.TWaitTask** first, SfWaitHandleSet.TWaitTask** last, pm* allocator)
    {
    }

    internal static unsafe void DeallocateVoidPointerRange(void** first, void** last, pn* allocator)
    {
    }

    internal static unsafe sbyte* PassThroughSBytePointerA(sbyte* value)
    {
        return value;
    }

    internal static unsafe nr* PassThroughNrPointer(nr* value)
    {
        return value;
    }

    internal static unsafe sbyte* PassThroughSBytePointerB(sbyte* value)
    {
        return value;
    }

    internal static unsafe jl* PassThroughJlPointer(jl* value)
    {
        return value;
    }

    internal static unsafe jf* PassThroughJfPointer(jf* value)
    {
        return value;
    }

    internal static unsafe ja* PassThroughJaPointer(ja* value)
    {
        return value;
    }

    internal static unsafe ix* PassThroughIxPointer(ix* value)
    {
        return value;
    }

    internal static unsafe RtdSubscriptionRecord* PassThroughSubscriptionRecord(RtdSubscriptionRecord* value)
    {
        return value;
    }

    internal static unsafe im* PassThroughImPointer(im* value)
    {
        return value;
    }

    internal static unsafe ij* PassThroughIjPointer(ij* value)
    {
        return value;
    }

    internal static unsafe anu* PassThroughAnuPointer(anu* value)
    {
        return value;
    }

    internal static unsafe any* PassThroughAnyPointer(any* value)
    {
        return value;
    }

    internal static unsafe anc* PassThroughAncIterator(anc* iterator)
    {
        return iterator;
    }

    internal static unsafe void DeallocateDoubleRange(double* first, double* last, aof* allocator)
    {
    }

    internal static unsafe aoa* PassThroughAoaPointerA(aoa* value)
    {
        return value;
    }

    internal static unsafe aoa* PassThroughAoaPointerB(aoa* value)
    {
        return value;
    }

    internal static unsafe mn* PassThroughMnPointerA(mn* value)
    {
        return value;
    }

    internal static unsafe mn* PassThroughMnPointerB(mn* value)
    {
        return value;
    }

    internal static unsafe ed* PassThroughEdIterator(ed* iterator)
    {
        return iterator;
    }

    internal static unsafe mp* PassThroughMpPointer(mp* value)
    {
        return value;
    }

    internal static unsafe mr* PassThroughMrPointerA(mr* value)
    {
        return value;
    }

    internal static unsafe mr* PassThroughMrPointerB(mr* value)
    {
        return value;
    }

    internal static unsafe ee* PassThroughEeIterator(ee* iterator)
    {
        return iterator;
    }

    internal static unsafe mt* PassThroughMtPointerA(mt* value)
    {
        return value;
    }

    internal static unsafe mt* PassThroughMtPointerB(mt* value)
    {
        return value;
    }

    internal static unsafe ef* PassThroughEfIterator(ef* iterator)
    {
        return iterator;
    }

    internal static unsafe mv* PassThroughMvPointerA(mv* value)
    {
        return value;
    }

    internal static unsafe mv* PassThroughMvPointerB(mv* value)
    {
        return value;
    }

    internal static unsafe eg* PassThroughEgIterator(eg* iterator)
    {
        return iterator;
    }

    internal static unsafe mx* PassThroughMxPointerA(mx* value)
    {
        return value;
    }

    internal static unsafe mx* PassThroughMxPointerB(mx* value)
    {
        return value;
    }

    internal static unsafe eh* PassThroughEhIterator(eh* iterator)
    {
        return iterator;
    }

    internal static unsafe mz* PassThroughMzPointerA(mz* value)
    {
        return value;
    }

    internal static unsafe mz* PassThroughMzPointerB(mz* value)
    {
        return value;
    }

    internal static unsafe ei* PassThroughEiIterator(ei* iterator)
    {
        return iterator;
    }

    internal static unsafe nb* PassThroughNbPointerA(nb* value)
    {
        return value;
    }

    internal static unsafe nb* PassThroughNbPointerB(nb* value)
    {
        return value;
    }

    /// <summary>
    /// Frees exactly 32 bytes through delete. That matches what AllocateArray32 requests for a
    /// count of one from the same aoc/anx pairing.
    /// </summary>
    internal static unsafe void DeallocateBlock32(aoc* allocator, anx* block)
    {
        delete((void*)block, 32ul);
    }

    /// <summary>
    /// 48-byte free, matching one element from AllocateArrayMm48 for the oh/mm pairing.
    /// </summary>
    internal static unsafe void DeallocateBlock48(oh* allocator, mm* block)
    {
        delete((void*)block, 48ul);
    }

    /// <summary>
    /// 40-byte free, matching one element from AllocateArray40 for the om/mq pairing.
    /// </summary>
    internal static unsafe void DeallocateBlock40(om* allocator, mq* block)
    {
        delete((void*)block, 40ul);
    }

    /// <summary>
    /// 48-byte free, matching one element from AllocateArrayMu48 for oq/mu.
    /// </summary>
    internal static unsafe void DeallocateBlock48B(oq* allocator, mu* block)
    {
        delete((void*)block, 48ul);
    }

    /// <summary>
    /// 40-byte free, matching one element from AllocateArrayMw40 for ou/mw.
    /// </summary>
    internal static unsafe void DeallocateBlock40B(ou* allocator, mw* block)
    {
        delete((void*)block, 40ul);
    }

    /// <summary>
    /// 32-byte free, matching one element from AllocateArrayMy32 for ow/my.
    /// </summary>
    internal static unsafe void DeallocateBlock32B(ow* allocator, my* block)
    {
        delete((void*)block, 32ul);
    }

    /// <summary>
    /// Swaps via a temporary. If both pointers are the same address, the byte ends up unchanged.
    /// </summary>
    internal static unsafe void SwapSBytes(sbyte* left, sbyte* right)
    {
        sbyte temp = *left;
        *left = *right;
        *right = temp;
    }

    /// <summary>
    /// Each Release helper reinterprets the state and forwards it to one Std destroy or clear
    /// routine. Ownership of anything it frees passes to that routine.
    /// </summary>
    internal static unsafe void ReleaseAcjState(acj* state)
    {
        StdTreeDestroy((adu*)state);
    }

    internal static unsafe void ReleaseAclState(acl* state)
    {
        StdListClear((adv*)state);
    }

    internal static unsafe void ReleaseAcnState(acn* state)
    {
        StdVectorDestroy((adw*)state);
    }

    internal static unsafe void ReleaseActState(act* state)
    {
        StdSetDestroy((ady*)state);
    }

    internal static unsafe void ReleaseAooState(aoo* state)
    {
        StdStringDestroy((aot*)state);
    }

    /// <summary>
    /// Runs kyr on the same memory seen as en, then returns the original nv pointer.
    /// </summary>
    internal static unsafe nv* ResetNvState(nv* state)
    {
        kyr((en*)state);
        return state;
    }

    /// <summary>
    /// Zeroes the first 64-bit word of the handle and returns the handle. After this,
    /// IsEqualAddress-style word comparisons against another zeroed handle report equal.
    /// </summary>
    internal static unsafe en* ClearEnHandle(en* handle)
    {
        *(long*)handle = 0L;
        return handle;
    }

    internal static unsafe any* AsAnyView(anp* state)
    {
        return (any*)state;
    }

    internal static unsafe oi* AsOiView(anp* state)
    {
        return (oi*)state;
    }

    /// <summary>
    /// The limit is floor((2^64 - 1) / 32), the largest count whose byte size, count * 32, still
    /// fits in a ulong; hmp is called above it.
    /// </summary>
    internal static unsafe anx* AllocateArray32(aoc* allocator, ulong count)
    {
        if (count > 576460752303423487ul)
        {
            hmp();
        }
        // Example: count 100 gives 3200 bytes, below 4096, so @new is used. Count 128 gives
        // exactly 4096 and goes to iuu.
        ulong size = count * 32ul;
        void* block;
        // A zero count returns null without calling either allocator, so callers must accept null
        // for an empty array.
        if (size == 0ul)
            block = null;
        else if (size >= 4096ul)
            block = iuu(size);
        else
            block = @new(size);
        return (anx*)block;
    }

    internal static unsafe uint* PassThroughUintPointer(uint* value)
    {
        return value;
    }

    /// <summary>
    /// Pointer arithmetic in doubles: position 3 yields the stored base plus 24 bytes. No bounds
    /// check is made.
    /// </summary>
    internal static unsafe double* GetDoubleAtPosition(anr* state, ulong position)
    {
        return *(double**)state + position;
    }

    internal static unsafe aof* PassThroughAofPointer(aof* value)
    {
        return value;
    }

    /// <summary>
    /// Hands InitNvNode the pointer in state's first field and state itself as pa, then returns
    /// target for chaining.
    /// </summary>
    internal static unsafe nv* InitializeNvFromState(ans* state, nv* target)
    {
        InitNvNode(target, *(qh**)state, (pa*)state);
        return target;
    }

    /// <summary>
    /// Assigns target from the pointer stored at the start of state; the third argument is null.
    /// </summary>
    internal static unsafe aos* InitializeAosFromState(ant* state, aos* target)
    {
        StdVectorAssign(target, *(anz**)state, null);
        return target;
    }

    /// <summary>
    /// 384307168202282325 is floor((2^64 - 1) / 48), so count * 48 cannot overflow. Zero and large
    /// sizes follow the same rules as AllocateArray32. MaxCountAod reports this same limit.
    /// </summary>
    internal static unsafe anz* AllocateArray48(aod* allocator, ulong count)
    {
        if (count > 384307168202282325ul)
        {
            hmp();
        }
        ulong size = count * 48ul;
        void* block;
        if (size == 0ul)
            block = null;
        else if (size >= 4096ul)
            block = iuu(size);
        else
            block = @new(size);
        return (anz*)block;
    }

    internal static unsafe VariantNodeTag* PassThroughOfPointer(VariantNodeTag* value)
    {
        return value;
    }

    /// <summary>
    /// Fills target through StdMapAssign from the mo pointer stored at the start of state, passing
    /// null as the third argument.
    /// </summary>
    internal static unsafe ada* InitializeAdaFromState(dh* state, ada* target)
    {
        StdMapAssign(target, *(mo**)state, null);
        return target;
    }

    internal static unsafe oi* AsOiFromIp(ip* state)
    {
        return (oi*)state;
    }

    /// <summary>
    /// Same 48-byte element rules as AllocateArray48. MaxCountOh and MaxCountIp return this limit.
    /// </summary>
    internal static unsafe mm* AllocateArrayMm48(oh* allocator, ulong count)
    {
        if (count > 384307168202282325ul)
        {
            hmp();
        }
        ulong size = count * 48ul;
        void* block;
        if (size == 0ul)
            block = null;
        else if (size >= 4096ul)
            block = iuu(size);
        else
            block = @new(size);
        return (mm*)block;
    }

    internal static unsafe mp* AsMpFromIq(iq* state)
    {
        return (mp*)state;
    }

    internal static unsafe ok* AsOkFromIq(iq* state)
    {
        return (ok*)state;
    }

    internal static unsafe mo* AllocateArray72(oj* allocator, ulong count)
    {
        if (count > 256204778801521550ul)
        {
            hmp();
        }
        ulong size = count * 72ul;
        void* block;
        if (size == 0ul)
            block = null;
        else if (size >= 4096ul)
            block = iuu(size);
        else
            block = @new(size);
        return (mo*)block;
    }

    /// <summary>
    /// Looks up topic with StdSetFind, writing the result into target, and passes state as the
    /// container base.
    /// </summary>
    internal static unsafe ir* InitializeIrFromTopic(it* state, ir* target, RtdTopicDesignator* topic)
    {
        StdSetFind(target, topic, (_Container_base0*)state);
        return target;
    }

    internal static unsafe oo* AsOoFromIv(iv* state)
    {
        return (oo*)state;
    }

    internal static unsafe mq* AllocateArray40(om* allocator, ulong count)
    {
        if (count > 461168601842738790ul)
        {
            hmp();
        }
        ulong size = count * 40ul;
        void* block;
        if (size == 0ul)
            block = null;
        else if (size >= 4096ul)
            block = iuu(size);
        else
            block = @new(size);
        return (mq*)block;
    }

    internal static unsafe RtdSubscriptionRecord* PassThroughSubscriptionRecordB(RtdSubscriptionRecord* value)
    {
        return value;
    }

    /// <summary>
    /// Ordering is whatever law decides; the comparer argument plays no part in the result.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsLessGfKey(ok* comparer, GfValue* left, GfValue* right)
    {
        return law(left, right);
    }

    internal static unsafe ok* AsOkFromJc(jc* state)
    {
        return (ok*)state;
    }

    /// <summary>
    /// Same 72-byte limit and size rules as AllocateArray72, for the op view. MaxCountOp reports
    /// this limit.
    /// </summary>
    internal static unsafe ms* AllocateArrayMs72(op* allocator, ulong count)
    {
        if (count > 256204778801521550ul)
        {
            hmp();
        }
        ulong size = count * 72ul;
        void* block;
        if (size == 0ul)
            block = null;
        else if (size >= 4096ul)
            block = iuu(size);
        else
            block = @new(size);
        return (ms*)block;
    }

    internal static unsafe ot* AsOtFromJd(jd* state)
    {
        return (ot*)state;
    }

    /// <summary>
    /// 48-byte elements for oq; the limit equals MaxCountOq and MaxCountJd.
    /// </summary>
    internal static unsafe mu* AllocateArrayMu48(oq* allocator, ulong count)
    {
        if (count > 384307168202282325ul)
        {
            hmp();
        }
        ulong size = count * 48ul;
        void* block;
        if (size == 0ul)
            block = null;
        else if (size >= 4096ul)
            block = iuu(size);
        else
            block = @new(size);
        return (mu*)block;
    }

    internal static unsafe oi* AsOiFromJh(jh* state)
    {
        return (oi*)state;
    }

    /// <summary>
    /// 40-byte elements for ou; the limit equals MaxCountOu and MaxCountJh.
    /// </summary>
    internal static unsafe mw* AllocateArrayMw40(ou* allocator, ulong count)
    {
        if (count > 461168601842738790ul)
        {
            hmp();
        }
        ulong size = count * 40ul;
        void* block;
        if (size == 0ul)
            block = null;
        else if (size >= 4096ul)
            block = iuu(size);
        else
            block = @new(size);
        return (mw*)block;
    }

    internal static unsafe ot* AsOtFromJk(jk* state)
    {
        return (ot*)state;
    }

    /// <summary>
    /// 32-byte elements for ow. The bound is the same as AllocateArray32's, and freeing one element
    /// pairs with DeallocateBlock32B.
    /// </summary>
    internal static unsafe my* AllocateArrayMy32(ow* allocator, ulong count)
    {
        if (count > 576460752303423487ul)
        {
            hmp();
        }
        ulong size = count * 32ul;
        void* block;
        if (size == 0ul)
            block = null;
        else if (size >= 4096ul)
            block = iuu(size);
        else
            block = @new(size);
        return (my*)block;
    }

    internal static unsafe ushort* PassThroughUshortPointer(ushort* value)
    {
        return value;
    }

    /// <summary>
    /// Assigns target through StdSetAssign from the na pointer stored at the start of state, with
    /// null as the third argument.
    /// </summary>
    internal static unsafe adf* InitializeAdfFromState(dd* state, adf* target)
    {
        StdSetAssign(target, *(na**)state, null);
        return target;
    }

    /// <summary>
    /// Strict less-than, so equal keys compare false both ways. That is the usual
    /// strict-weak-ordering rule for ordered containers.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsLessUshort(ot* comparer, ushort* left, ushort* right)
    {
        return *left < *right;
    }

    /// <summary>
    /// 48-byte elements for ox; MaxCountOx and MaxCountJo report this limit.
    /// </summary>
    internal static unsafe na* AllocateArrayNa48(ox* allocator, ulong count)
    {
        if (count > 384307168202282325ul)
        {
            hmp();
        }
        ulong size = count * 48ul;
        void* block;
        if (size == 0ul)
            block = null;
        else if (size >= 4096ul)
            block = iuu(size);
        else
            block = @new(size);
        return (na*)block;
    }

    internal static unsafe pm* PassThroughPmPointer(pm* value)
    {
        return value;
    }

    internal static unsafe pn* PassThroughPnPointer(pn* value)
    {
        return value;
    }

    /// <summary>
    /// Unsigned strict comparison: 0xFFFFFFFF sorts after 1, not before as a signed value would.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsLessUint(oi* comparer, uint* left, uint* right)
    {
        return *left < *right;
    }

    internal static unsafe sbyte* GetSBytePointer(cg* iterator)
    {
        return *(sbyte**)iterator;
    }

    internal static unsafe void NoOpAdvanceLf(lf* iterator, long offset)
    {
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool IsEqualSByte(sbyte left, sbyte right)
    {
        return left == right;
    }

    internal static unsafe oi* AsOiFromAok(aok* state)
    {
        return (oi*)state;
    }

    internal static unsafe pa* AsPaFromAns(ans* state)
    {
        return (pa*)state;
    }

    /// <summary>
    /// The MaxCount helpers return a fixed element limit and ignore their argument. Each value is
    /// floor((2^64 - 1) / element size) for 72, 48 or 40 bytes, matching the guard in the allocator
    /// of the same view.
    /// </summary>
    internal static unsafe ulong MaxCountAns(ans* state)
    {
        return 256204778801521550ul;
    }

    internal static unsafe ulong MaxCountAnw(anw* state)
    {
        return 384307168202282325ul;
    }

    internal static unsafe oi* AsOiFromAbn(abn* state)
    {
        return (oi*)state;
    }

    internal static unsafe ulong MaxCountIp(ip* state)
    {
        return 384307168202282325ul;
    }

    internal static unsafe ok* AsOkFromAbo(abo* state)
    {
        return (ok*)state;
    }

    internal static unsafe oo* AsOoFromAbp(abp* state)
    {
        return (oo*)state;
    }

    internal static unsafe ok* AsOkFromAbq(abq* state)
    {
        return (ok*)state;
    }

    internal static unsafe ulong MaxCountJc(jc* state)
    {
        return 256204778801521550ul;
    }

    internal static unsafe ot* AsOtFromAbr(abr* state)
    {
        return (ot*)state;
    }

    internal static unsafe ulong MaxCountJd(jd* state)
    {
        return 384307168202282325ul;
    }

    internal static unsafe oi* AsOiFromAbs(abs* state)
    {
        return (oi*)state;
    }

    internal static unsafe ulong MaxCountJh(jh* state)
    {
        return 461168601842738790ul;
    }

    internal static unsafe ot* AsOtFromAbt(abt* state)
    {
        return (ot*)state;
    }

    internal static unsafe ulong MaxCountJo(jo* state)
    {
        return 384307168202282325ul;
    }

    internal static unsafe pb* AsPbFromAns(ans* state)
    {
        return (pb*)state;
    }

    internal static unsafe aod* AsAodFromAnw(anw* state)
    {
        return (aod*)state;
    }

    /// <summary>
    /// Equals the guard in AllocateArray48. A count above it makes that allocator call hmp.
    /// </summary>
    internal static unsafe ulong MaxCountAod(aod* allocator)
    {
        return 384307168202282325ul;
    }

    internal static unsafe oh* AsOhFromIp(ip* state)
    {
        return (oh*)state;
    }

    internal static unsafe ulong MaxCountOh(oh* allocator)
    {
        return 384307168202282325ul;
    }

    internal static unsafe op* AsOpFromJc(jc* state)
    {
        return (op*)state;
    }

    /// <summary>
    /// Equals the guard in AllocateArrayMs72.
    /// </summary>
    internal static unsafe ulong MaxCountOp(op* allocator)
    {
        return 256204778801521550ul;
    }

    internal static unsafe oq* AsOqFromJd(jd* state)
    {
        return (oq*)state;
    }

    internal static unsafe ulong MaxCountOq(oq* allocator)
    {
        return 384307168202282325ul;
    }

    internal static unsafe ou* AsOuFromJh(jh* state)
    {
        return (ou*)state;
    }

    /// <summary>
    /// Equals the guard in AllocateArrayMw40.
    /// </summary>
    internal static unsafe ulong MaxCountOu(ou* allocator)
    {
        return 461168601842738790ul;
    }

    internal static unsafe ox* AsOxFromJo(jo* state)
    {
        return (ox*)state;
    }

    internal static unsafe ulong MaxCountOx(ox* allocator)
    {
        return 384307168202282325ul;
    }

    /// <summary>
    /// The casts from here on are pure reinterpretations that duplicate the As...View helpers for
    /// the same source types.
    /// </summary>
    internal static unsafe aod* AsAodFromAog(aog* state)
    {
        return (aod*)state;
    }

    internal static unsafe oh* AsOhFromQl(ql* state)
    {
        return (oh*)state;
    }

    internal static unsafe op* AsOpFromQp(qp* state)
    {
        return (op*)state;
    }

    internal static unsafe oq* AsOqFromQq(qq* state)
    {
        return (oq*)state;
    }

    internal static unsafe ou* AsOuFromQr(qr* state)
    {
        return (ou*)state;
    }

    internal static unsafe ox* AsOxFromQu(qu* state)
    {
        return (ox*)state;
    }

    internal static unsafe void NoOpRangeCg(cg* first, cg* last)
    {
    }
}
