/*
 * Gives typed access to native standard-library vectors and trees, and to a few small buffers, all
 * held as raw memory and read through 32-bit pointers at fixed byte offsets. A vector is read as
 * three pointers: first at offset 0, last at 4 and end of storage at 8. Its size is the byte span
 * from first to last divided by the element stride. A tree keeps its head node pointer at offset 0
 * and its element count at 4. Iterators hold one node pointer, so comparisons only check that
 * pointer, and most values sit at node offset 16. Clear routines hand the nodes to helpers first,
 * then point the head node's three links back at itself and zero the count. The rest covers an
 * intrusive message queue with a count at offset 12, Excel strings with a 16-bit length prefix,
 * and buffers that switch between inline and outside storage based on a byte at offset 7.
 */
using System.Runtime.InteropServices;

internal unsafe partial class Module1
{
    /// <summary>
    /// Fills the caller's iterator d by passing the tree and the key pointer to etg, then handing
    /// etg's int result and the tree, viewed as its allocator, to haj. d itself is returned so the
    /// call can be used in an expression.
    /// </summary>
    internal static unsafe std.tree_iterator<RtdObject.NodeKey, RtdObject.RawNode>* dnz(std.tree<RtdObject.NodeKey, RtdObject.RawNode>* c, std.tree_iterator<RtdObject.NodeKey, RtdObject.RawNode>* d, uint* _Keyval)
    {
        haj(d, etg(c, _Keyval), (std.tree_alloc<RtdObject.NodeKey, RtdObject.RawNode>*)c);
        return d;
    }

    /// <summary>
    /// Empties the tree in place. eth is called first with the link stored at offset 4 of the head
    /// node, and only then are the head's links rewritten; doing the reset first would hand eth the
    /// head itself instead of the existing nodes.
    /// </summary>
    internal static unsafe void doa(std.tree<RtdObject.NodeKey, RtdObject.RawNode>* c)
    {
        // The first word of the tree object is the head node pointer; the count lives in the next
        // word.
        std.tree_node<RtdObject.NodeKey, RtdObject.RawNode>* _Head = (std.tree_node<RtdObject.NodeKey, RtdObject.RawNode>*)*(int*)c;
        eth((std.tree_alloc<RtdObject.NodeKey, RtdObject.RawNode>*)c, (std.tree_val<RtdObject.NodeKey, RtdObject.RawNode>*)c, *(int*)((byte*)_Head + 4));
        *(int*)((byte*)_Head + 4) = (int)_Head;
        *(int*)_Head = (int)_Head;
        *(int*)((byte*)_Head + 8) = (int)_Head;
        *(int*)((byte*)c + 4) = 0;
    }

    /// <summary>
    /// Passes the head node pointer itself, not a looked-up node, to haj to fill d; the result
    /// depends only on the tree, not on any key.
    /// </summary>
    internal static unsafe std.tree_iterator<RtdObject.NodeKey, RtdObject.RawNode>* dob(std.tree<RtdObject.NodeKey, RtdObject.RawNode>* c, std.tree_iterator<RtdObject.NodeKey, RtdObject.RawNode>* d)
    {
        haj(d, *(int*)c, (std.tree_alloc<RtdObject.NodeKey, RtdObject.RawNode>*)c);
        return d;
    }

    /// <summary>
    /// The same address serves as both the allocator view and the value view, so eti receives the
    /// tree twice under two pointer types.
    /// </summary>
    internal static unsafe void dod(std.tree<RtdObject.NodeKey, RtdObject.RawNode>* c)
    {
        eti((std.tree_alloc<RtdObject.NodeKey, RtdObject.RawNode>*)c, (std.tree_val<RtdObject.NodeKey, RtdObject.RawNode>*)c);
    }

    /// <summary>
    /// Element address is first plus pos times 24, with no comparison against last, so pos must be
    /// below the count from dof; for example pos 2 gives first plus 48.
    /// </summary>
    internal static unsafe RtdObject.RawNode* doe(std.vector<RtdObject.RawNode>* c, uint _Pos)
    {
        return (RtdObject.RawNode*)((int)(_Pos * 24u) + *(int*)c);
    }

    /// <summary>
    /// Count comes from the byte span: last 0x1048 minus first 0x1000 is 72 bytes, and 72 / 24
    /// gives 3 elements.
    /// </summary>
    internal static unsafe uint dof(std.vector<RtdObject.RawNode>* c)
    {
        return (uint)((*(int*)((byte*)c + 4) - *(int*)c) / 24);
    }

    /// <summary>
    /// Clears by moving last back to first with no per-element call. The end-of-storage field at
    /// offset 8 is left as it was, and an already empty vector is not written at all.
    /// </summary>
    internal static unsafe void dog(std.vector<RtdObject.RawNode>* c)
    {
        int _Myfirst = *(int*)c;
        if (_Myfirst != *(int*)((byte*)c + 4))
        {
            *(int*)((byte*)c + 4) = _Myfirst;
        }
    }

    /// <summary>
    /// Hands the vector and value pointer to etk unchanged; no fields are read or written here.
    /// </summary>
    internal static unsafe void doh(std.vector<RtdObject.RawNode>* c, RtdObject.RawNode* _Val)
    {
        etk(c, _Val);
    }

    /// <summary>
    /// Passes the vector straight to eaf; nothing else happens in this wrapper.
    /// </summary>
    internal static unsafe void doi(std.vector<RtdObject.RawNode>* c)
    {
        eaf(c);
    }

    /// <summary>
    /// Zeroes first, last and end in that order; a vector in this state reports size 0 through dof,
    /// since 0 minus 0 is 0.
    /// </summary>
    internal static unsafe std.vector<RtdObject.RawNode>* doj(std.vector<RtdObject.RawNode>* c)
    {
        *(int*)c = 0;
        *(int*)((byte*)c + 4) = 0;
        *(int*)((byte*)c + 8) = 0;
        return c;
    }

    /// <summary>
    /// Same indexing as doe but with a 56-byte stride: pos 3 gives first plus 168. There is no
    /// bounds check, so callers must keep pos below dol's count.
    /// </summary>
    internal static unsafe RtdObject.VariantNode* dok(std.vector<RtdObject.VariantNode>* c, uint _Pos)
    {
        return (RtdObject.VariantNode*)((int)(_Pos * 56u) + *(int*)c);
    }

    /// <summary>
    /// Size uses the 56-byte stride: a span of 112 bytes yields 2 elements.
    /// </summary>
    internal static unsafe uint dol(std.vector<RtdObject.VariantNode>* c)
    {
        return (uint)((*(int*)((byte*)c + 4) - *(int*)c) / 56);
    }

    /// <summary>
    /// Unlike dog, this clear visits every element first. It steps 56 bytes at a time, calling gty
    /// on each element with 0, and only then moves last back to first. The surrounding test skips
    /// the do-while entirely when the vector is empty, so gty is never called on an empty range.
    /// </summary>
    internal static unsafe void dom(std.vector<RtdObject.VariantNode>* c)
    {
        int _Myfirst = *(int*)c;
        int _Mylast = *(int*)((byte*)c + 4);
        if (_Myfirst != _Mylast)
        {
            RtdObject.VariantNode* _Ptr = (RtdObject.VariantNode*)_Myfirst;
            RtdObject.VariantNode* _End = (RtdObject.VariantNode*)_Mylast;
            do
            {
                gty(_Ptr, 0u);
                _Ptr = (RtdObject.VariantNode*)((byte*)_Ptr + 56);
            } while (_Ptr != _End);
            *(int*)((byte*)c + 4) = *(int*)c;
        }
    }

    /// <summary>
    /// Passes the vector and value pointer unchanged to etn.
    /// </summary>
    internal static unsafe void don(std.vector<RtdObject.VariantNode>* c, RtdObject.VariantNode* _Val)
    {
        etn(c, _Val);
    }

    /// <summary>
    /// Passes the vector straight to eah.
    /// </summary>
    internal static unsafe void doo(std.vector<RtdObject.VariantNode>* c)
    {
        eah(c);
    }

    /// <summary>
    /// Zeroes its own three pointers first, so etp starts from an empty vector. It then passes the
    /// element count of _Right and the addresses of _Right's first and last fields, not their
    /// values.
    /// </summary>
    internal static unsafe std.vector<RtdObject.VariantNode>* dop(std.vector<RtdObject.VariantNode>* c, std.vector<RtdObject.VariantNode>* _Right)
    {
        *(int*)c = 0;
        *(int*)((byte*)c + 4) = 0;
        *(int*)((byte*)c + 8) = 0;
        // _Last is the address of _Right's offset-4 field, typed as a vector pointer only so it
        // can be read back as an int.
        std.vector<RtdObject.VariantNode>* _Last = (std.vector<RtdObject.VariantNode>*)((byte*)_Right + 4);
        // Example count: if _Right spans 168 bytes, 168 / 56 gives 3, and that count goes to etp
        // ahead of the two field addresses.
        etp(c, (uint)((*(int*)_Last - *(int*)_Right) / 56), (RtdObject.VariantNode**)_Right, (RtdObject.VariantNode**)_Last);
        return c;
    }

    /// <summary>
    /// Default form of the overload: it only zeroes first, last and end, with no helper call.
    /// </summary>
    internal static unsafe std.vector<RtdObject.VariantNode>* dop(std.vector<RtdObject.VariantNode>* c)
    {
        *(int*)c = 0;
        *(int*)((byte*)c + 4) = 0;
        *(int*)((byte*)c + 8) = 0;
        return c;
    }

    /// <summary>
    /// Returns the key and value pair, which starts 16 bytes into the node the iterator points at.
    /// </summary>
    internal static unsafe std.pair<RtdTopicDesignator, std.pointer<RtdSchema>>* dor(std.tree_iterator<RtdTopicDesignator, std.pointer<RtdSchema>>* c)
    {
        return (std.pair<RtdTopicDesignator, std.pointer<RtdSchema>>*)(*(int*)c + 16);
    }

    /// <summary>
    /// Two iterators differ exactly when they hold different node pointers; nothing else in the
    /// iterator is compared.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dos(std.tree_const_iterator<RtdTopicDesignator, std.pointer<RtdSchema>>* c, std.tree_const_iterator<RtdTopicDesignator, std.pointer<RtdSchema>>* _Right)
    {
        return *(int*)c != *(int*)_Right;
    }

    /// <summary>
    /// Advances in place through ejf on the base view of the same iterator, then returns that
    /// iterator so the call can be chained.
    /// </summary>
    internal static unsafe std.tree_iterator<std.LocalID, RtdObject.RawNode>* dot(std.tree_iterator<std.LocalID, RtdObject.RawNode>* c)
    {
        ejf((std.tree_iterator_base<std.LocalID, RtdObject.RawNode>*)c);
        return c;
    }

    /// <summary>
    /// Returns the pair 16 bytes into the current node; the iterator must not point at a position
    /// with no stored value.
    /// </summary>
    internal static unsafe std.pair<std.LocalID, RtdObject.RawNode>* dou(std.tree_iterator<std.LocalID, RtdObject.RawNode>* c)
    {
        return (std.pair<std.LocalID, RtdObject.RawNode>*)(*(int*)c + 16);
    }

    /// <summary>
    /// Inequality by node pointer only, as with the other tree iterators in this file.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dov(std.tree_const_iterator<std.LocalID, RtdObject.RawNode>* c, std.tree_const_iterator<std.LocalID, RtdObject.RawNode>* _Right)
    {
        return *(int*)c != *(int*)_Right;
    }

    /// <summary>
    /// Zeroes the head pointer and count before ejh runs, so ejh always starts from a blank tree
    /// object.
    /// </summary>
    internal static unsafe std.map<std.LocalID, RtdObject.RawNode>* dox(std.map<std.LocalID, RtdObject.RawNode>* c)
    {
        *(int*)c = 0;
        *(int*)((byte*)c + 4) = 0;
        ejh((std.tree<std.LocalID, RtdObject.RawNode>*)c);
        return c;
    }

    /// <summary>
    /// Key lookup for this tree: ets gets the tree and key, and hak turns the int result into the
    /// iterator written to d.
    /// </summary>
    internal static unsafe std.tree_iterator<std.LocalID, RtdObject.RawNode>* doy(std.tree<std.LocalID, RtdObject.RawNode>* c, std.tree_iterator<std.LocalID, RtdObject.RawNode>* d, uint* _Keyval)
    {
        hak(d, ets(c, _Keyval), (std.tree_alloc<std.LocalID, RtdObject.RawNode>*)c);
        return d;
    }

    /// <summary>
    /// Same clear sequence as doa, with ett releasing from the head's offset-4 link before the head
    /// links point back at the head and the count drops to 0.
    /// </summary>
    internal static unsafe void doz(std.tree<std.LocalID, RtdObject.RawNode>* c)
    {
        std.tree_node<std.LocalID, RtdObject.RawNode>* _Head = (std.tree_node<std.LocalID, RtdObject.RawNode>*)*(int*)c;
        ett((std.tree_alloc<std.LocalID, RtdObject.RawNode>*)c, (std.tree_val<std.LocalID, RtdObject.RawNode>*)c, *(int*)((byte*)_Head + 4));
        *(int*)((byte*)_Head + 4) = (int)_Head;
        *(int*)_Head = (int)_Head;
        *(int*)((byte*)_Head + 8) = (int)_Head;
        *(int*)((byte*)c + 4) = 0;
    }

    /// <summary>
    /// The count is read directly from offset 4; no walk over the nodes is needed.
    /// </summary>
    internal static unsafe uint dpb(std.tree<std.LocalID, RtdObject.RawNode>* c)
    {
        return (uint)*(int*)((byte*)c + 4);
    }

    /// <summary>
    /// Builds d from the head node pointer through hak, without any key.
    /// </summary>
    internal static unsafe std.tree_iterator<std.LocalID, RtdObject.RawNode>* dpc(std.tree<std.LocalID, RtdObject.RawNode>* c, std.tree_iterator<std.LocalID, RtdObject.RawNode>* d)
    {
        hak(d, *(int*)c, (std.tree_alloc<std.LocalID, RtdObject.RawNode>*)c);
        return d;
    }

    /// <summary>
    /// Passes the tree to etu under both its allocator and value views.
    /// </summary>
    internal static unsafe void dpe(std.tree<std.LocalID, RtdObject.RawNode>* c)
    {
        etu((std.tree_alloc<std.LocalID, RtdObject.RawNode>*)c, (std.tree_val<std.LocalID, RtdObject.RawNode>*)c);
    }

    /// <summary>
    /// Zeroes the head pointer and count, then leaves the rest of the setup to ejk.
    /// </summary>
    internal static unsafe std.map<RtdTopicDesignator, std.pointer<RtdSchema>>* dpf(std.map<RtdTopicDesignator, std.pointer<RtdSchema>>* c)
    {
        *(int*)c = 0;
        *(int*)((byte*)c + 4) = 0;
        ejk((std.tree<RtdTopicDesignator, std.pointer<RtdSchema>>*)c);
        return c;
    }

    /// <summary>
    /// Fills d from the head node pointer through hal.
    /// </summary>
    internal static unsafe std.tree_iterator<RtdTopicDesignator, std.pointer<RtdSchema>>* dpi(std.tree<RtdTopicDesignator, std.pointer<RtdSchema>>* c, std.tree_iterator<RtdTopicDesignator, std.pointer<RtdSchema>>* d)
    {
        hal(d, *(int*)c, (std.tree_alloc<RtdTopicDesignator, std.pointer<RtdSchema>>*)c);
        return d;
    }

    /// <summary>
    /// Passes the tree to ety under its allocator and value views.
    /// </summary>
    internal static unsafe void dpj(std.tree<RtdTopicDesignator, std.pointer<RtdSchema>>* c)
    {
        ety((std.tree_alloc<RtdTopicDesignator, std.pointer<RtdSchema>>*)c, (std.tree_val<RtdTopicDesignator, std.pointer<RtdSchema>>*)c);
    }

    /// <summary>
    /// Dereferencing just returns the element pointer held at offset 0 of the iterator.
    /// </summary>
    internal static unsafe RtdTopicDesignator* dpl(std.vector_iterator<RtdTopicDesignator>* c)
    {
        return (RtdTopicDesignator*)*(int*)c;
    }

    /// <summary>
    /// Unchecked iterators compare only their element pointers, so equal addresses mean the same
    /// position.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dpm(std.vector_unchecked_iterator<RtdTopicDesignator>* c, std.vector_unchecked_iterator<RtdTopicDesignator>* _Right)
    {
        return *(int*)c != *(int*)_Right;
    }

    /// <summary>
    /// Same as dpl but for the unchecked iterator; the stored address is returned as the element.
    /// </summary>
    internal static unsafe RtdTopicDesignator* dpo(std.vector_unchecked_iterator<RtdTopicDesignator>* c)
    {
        return (RtdTopicDesignator*)*(int*)c;
    }

    /// <summary>
    /// RtdTopicDesignator elements are 24 bytes apart, so pos 4 lands at first plus 96.
    /// </summary>
    internal static unsafe RtdTopicDesignator* dpp(std.vector<RtdTopicDesignator>* c, uint _Pos)
    {
        return (RtdTopicDesignator*)((int)(_Pos * 24u) + *(int*)c);
    }

    /// <summary>
    /// Count from the span: 48 bytes between first and last gives 2 elements.
    /// </summary>
    internal static unsafe uint dpq(std.vector<RtdTopicDesignator>* c)
    {
        return (uint)((*(int*)((byte*)c + 4) - *(int*)c) / 24);
    }

    /// <summary>
    /// Empty means first equals last, with no division; a freshly zeroed vector counts as empty
    /// because both fields are 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dpr(std.vector<RtdTopicDesignator>* c)
    {
        return *(int*)c == *(int*)((byte*)c + 4);
    }

    /// <summary>
    /// The unchecked end iterator is a plain copy of the last pointer into d.
    /// </summary>
    internal static unsafe std.vector_unchecked_iterator<RtdTopicDesignator>* dps(std.vector<RtdTopicDesignator>* c, std.vector_unchecked_iterator<RtdTopicDesignator>* d)
    {
        *(int*)d = *(int*)((byte*)c + 4);
        return d;
    }

    /// <summary>
    /// The checked end iterator goes through ham, which also receives the vector as its container
    /// base along with the last pointer.
    /// </summary>
    internal static unsafe std.vector_iterator<RtdTopicDesignator>* dps(std.vector<RtdTopicDesignator>* c, std.vector_iterator<RtdTopicDesignator>* d)
    {
        ham(d, *(int*)((byte*)c + 4), (std._Container_base0*)c);
        return d;
    }

    /// <summary>
    /// The unchecked begin iterator copies the first pointer into d.
    /// </summary>
    internal static unsafe std.vector_unchecked_iterator<RtdTopicDesignator>* dpt(std.vector<RtdTopicDesignator>* c, std.vector_unchecked_iterator<RtdTopicDesignator>* d)
    {
        *(int*)d = *(int*)c;
        return d;
    }

    /// <summary>
    /// The checked begin iterator is built by ham from the first pointer and the vector as
    /// container base.
    /// </summary>
    internal static unsafe std.vector_iterator<RtdTopicDesignator>* dpt(std.vector<RtdTopicDesignator>* c, std.vector_iterator<RtdTopicDesignator>* d)
    {
        ham(d, *(int*)c, (std._Container_base0*)c);
        return d;
    }

    /// <summary>
    /// Element-wise clear with a 24-byte stride: gtu is called with 0 on each element before last
    /// is set back to first. An empty vector skips the loop.
    /// </summary>
    internal static unsafe void dpu(std.vector<RtdTopicDesignator>* c)
    {
        int _Myfirst = *(int*)c;
        int _Mylast = *(int*)((byte*)c + 4);
        if (_Myfirst != _Mylast)
        {
            RtdTopicDesignator* _Ptr = (RtdTopicDesignator*)_Myfirst;
            RtdTopicDesignator* _End = (RtdTopicDesignator*)_Mylast;
            do
            {
                gtu(_Ptr, 0u);
                _Ptr = (RtdTopicDesignator*)((byte*)_Ptr + 24);
            } while (_Ptr != _End);
            *(int*)((byte*)c + 4) = *(int*)c;
        }
    }

    /// <summary>
    /// _Where is passed by value and euf writes its result into d, which is returned so the caller
    /// can keep using it.
    /// </summary>
    internal static unsafe std.vector_iterator<RtdTopicDesignator>* dpw(std.vector<RtdTopicDesignator>* c, std.vector_iterator<RtdTopicDesignator>* d, std.vector_unchecked_iterator<RtdTopicDesignator> _Where, RtdTopicDesignator* _Val)
    {
        euf(c, d, _Where, _Val);
        return d;
    }

    /// <summary>
    /// Passes the vector and value pointer unchanged to eug.
    /// </summary>
    internal static unsafe void dpx(std.vector<RtdTopicDesignator>* c, RtdTopicDesignator* _Val)
    {
        eug(c, _Val);
    }

    /// <summary>
    /// Passes the vector straight to ebe.
    /// </summary>
    internal static unsafe void dpy(std.vector<RtdTopicDesignator>* c)
    {
        ebe(c);
    }

    /// <summary>
    /// Zeroes first, last and end, leaving an empty vector that dpr reports as empty.
    /// </summary>
    internal static unsafe std.vector<RtdTopicDesignator>* dpz(std.vector<RtdTopicDesignator>* c)
    {
        *(int*)c = 0;
        *(int*)((byte*)c + 4) = 0;
        *(int*)((byte*)c + 8) = 0;
        return c;
    }

    /// <summary>
    /// Equality test reduced to the node pointer, negated here to give inequality.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dqa(std.tree_iterator<RtdSubscriptionRecord>* c, std.tree_iterator<RtdSubscriptionRecord>* _Right)
    {
        return *(int*)c != *(int*)_Right;
    }

    /// <summary>
    /// Moves the iterator in place through ebh and returns it for chaining.
    /// </summary>
    internal static unsafe std.tree_iterator<RtdSubscriptionRecord>* dqb(std.tree_iterator<RtdSubscriptionRecord>* c)
    {
        ebh((std.tree_iterator_base<RtdSubscriptionRecord>*)c);
        return c;
    }

    /// <summary>
    /// In this set the record itself sits at node offset 16; there is no key and value pair.
    /// </summary>
    internal static unsafe RtdSubscriptionRecord* dqc(std.tree_iterator<RtdSubscriptionRecord>* c)
    {
        return (RtdSubscriptionRecord*)(*(int*)c + 16);
    }

    /// <summary>
    /// Zeroes the head pointer and count, then calls ejq to finish setting up the tree.
    /// </summary>
    internal static unsafe std.set<RtdSubscriptionRecord>* dqd(std.set<RtdSubscriptionRecord>* c)
    {
        *(int*)c = 0;
        *(int*)((byte*)c + 4) = 0;
        ejq((std.tree<RtdSubscriptionRecord>*)c);
        return c;
    }

    /// <summary>
    /// Lookup by a full record: eui takes the tree and the record pointer, and han builds d from
    /// the result.
    /// </summary>
    internal static unsafe std.tree_iterator<RtdSubscriptionRecord>* dqe(std.tree<RtdSubscriptionRecord>* c, std.tree_iterator<RtdSubscriptionRecord>* d, RtdSubscriptionRecord* _Keyval)
    {
        han(d, eui(c, _Keyval), (std.tree_alloc<RtdSubscriptionRecord>*)c);
        return d;
    }

    /// <summary>
    /// Same body as dqe: eui then han, with the result written to d.
    /// </summary>
    internal static unsafe std.tree_iterator<RtdSubscriptionRecord>* hiw(std.tree<RtdSubscriptionRecord>* c, std.tree_iterator<RtdSubscriptionRecord>* d, RtdSubscriptionRecord* _Keyval)
    {
        han(d, eui(c, _Keyval), (std.tree_alloc<RtdSubscriptionRecord>*)c);
        return d;
    }

    /// <summary>
    /// Empty means a count of 0 at offset 4; the head links are not inspected.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dqg(std.tree<RtdSubscriptionRecord>* c)
    {
        return *(int*)((byte*)c + 4) == 0;
    }

    /// <summary>
    /// Returns the stored count at offset 4 as unsigned.
    /// </summary>
    internal static unsafe uint dqh(std.tree<RtdSubscriptionRecord>* c)
    {
        return (uint)*(int*)((byte*)c + 4);
    }

    /// <summary>
    /// Fills d from the head node pointer through han.
    /// </summary>
    internal static unsafe std.tree_iterator<RtdSubscriptionRecord>* dqi(std.tree<RtdSubscriptionRecord>* c, std.tree_iterator<RtdSubscriptionRecord>* d)
    {
        han(d, *(int*)c, (std.tree_alloc<RtdSubscriptionRecord>*)c);
        return d;
    }

    /// <summary>
    /// Same body as dqi, filling d from the head node pointer.
    /// </summary>
    internal static unsafe std.tree_iterator<RtdSubscriptionRecord>* hix(std.tree<RtdSubscriptionRecord>* c, std.tree_iterator<RtdSubscriptionRecord>* d)
    {
        han(d, *(int*)c, (std.tree_alloc<RtdSubscriptionRecord>*)c);
        return d;
    }

    /// <summary>
    /// Passes the tree to euj under its allocator and value views.
    /// </summary>
    internal static unsafe void dqk(std.tree<RtdSubscriptionRecord>* c)
    {
        euj((std.tree_alloc<RtdSubscriptionRecord>*)c, (std.tree_val<RtdSubscriptionRecord>*)c);
    }

    /// <summary>
    /// Advances in place through ejt and returns the same iterator.
    /// </summary>
    internal static unsafe std.tree_iterator<std.@string, std.TopicID>* dql(std.tree_iterator<std.@string, std.TopicID>* c)
    {
        ejt((std.tree_iterator_base<std.@string, std.TopicID>*)c);
        return c;
    }

    /// <summary>
    /// The string key and TopicID pair starts 16 bytes into the node.
    /// </summary>
    internal static unsafe std.pair<std.@string, std.TopicID>* dqm(std.tree_iterator<std.@string, std.TopicID>* c)
    {
        return (std.pair<std.@string, std.TopicID>*)(*(int*)c + 16);
    }

    /// <summary>
    /// Returns true when the two iterators hold different node pointers.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dqn(std.tree_const_iterator<std.@string, std.TopicID>* c, std.tree_const_iterator<std.@string, std.TopicID>* _Right)
    {
        return *(int*)c != *(int*)_Right;
    }

    /// <summary>
    /// Exact inverse of dqn: true when both iterators hold the same node pointer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dqo(std.tree_const_iterator<std.@string, std.TopicID>* c, std.tree_const_iterator<std.@string, std.TopicID>* _Right)
    {
        return *(int*)c == *(int*)_Right;
    }

    /// <summary>
    /// Advances in place through ejv and returns the same iterator.
    /// </summary>
    internal static unsafe std.tree_iterator<ushort, std.SchemaID>* dqp(std.tree_iterator<ushort, std.SchemaID>* c)
    {
        ejv((std.tree_iterator_base<ushort, std.SchemaID>*)c);
        return c;
    }

    /// <summary>
    /// The ushort key and SchemaID pair is read at node offset 16.
    /// </summary>
    internal static unsafe std.pair<ushort, std.SchemaID>* dqq(std.tree_iterator<ushort, std.SchemaID>* c)
    {
        return (std.pair<ushort, std.SchemaID>*)(*(int*)c + 16);
    }

    /// <summary>
    /// Inequality by node pointer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dqr(std.tree_const_iterator<ushort, std.SchemaID>* c, std.tree_const_iterator<ushort, std.SchemaID>* _Right)
    {
        return *(int*)c != *(int*)_Right;
    }

    /// <summary>
    /// Equality by node pointer, the inverse of dqr.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dqs(std.tree_const_iterator<ushort, std.SchemaID>* c, std.tree_const_iterator<ushort, std.SchemaID>* _Right)
    {
        return *(int*)c == *(int*)_Right;
    }

    /// <summary>
    /// Zeroes the head pointer and count before handing the tree to ejx.
    /// </summary>
    internal static unsafe std.map<std.@string, std.TopicID>* dqu(std.map<std.@string, std.TopicID>* c)
    {
        *(int*)c = 0;
        *(int*)((byte*)c + 4) = 0;
        ejx((std.tree<std.@string, std.TopicID>*)c);
        return c;
    }

    /// <summary>
    /// String-key lookup: eun gets the tree and key, and hao fills d from its result.
    /// </summary>
    internal static unsafe std.tree_iterator<std.@string, std.TopicID>* dqv(std.tree<std.@string, std.TopicID>* c, std.tree_iterator<std.@string, std.TopicID>* d, std.@string* _Keyval)
    {
        hao(d, eun(c, _Keyval), (std.tree_alloc<std.@string, std.TopicID>*)c);
        return d;
    }

    /// <summary>
    /// Clears with an explicit loop instead of one helper call. Starting from the node linked at
    /// head offset 4, each pass gives euo the current node's offset-8 link, steps to the node's
    /// offset-0 link, and then passes the node it left to fbe. The loop continues while the byte at
    /// offset 13 of the current node is 0. Afterwards the head links and count are reset the same
    /// way as in doa.
    /// </summary>
    internal static unsafe void dqw(std.tree<std.@string, std.TopicID>* c)
    {
        std.tree_node<std.@string, std.TopicID>* _Head = (std.tree_node<std.@string, std.TopicID>*)*(int*)c;
        std.tree_node<std.@string, std.TopicID>* _Node = (std.tree_node<std.@string, std.TopicID>*)*(int*)((byte*)_Head + 4);
        // If the first node's offset-13 byte is already nonzero, neither euo nor fbe is called and
        // only the head reset below runs.
        if (*(sbyte*)((byte*)_Node + 13) == 0)
        {
            do
            {
                euo((std.tree_alloc<std.@string, std.TopicID>*)c, (std.tree_val<std.@string, std.TopicID>*)c, *(int*)((byte*)_Node + 8));
                // The offset-0 link is read before fbe receives the node, so the walk never reads
                // from a node after handing it off.
                std.tree_node<std.@string, std.TopicID>* _Erased = _Node;
                _Node = (std.tree_node<std.@string, std.TopicID>*)*(int*)_Node;
                fbe((std.tree_val<std.@string, std.TopicID>*)c, _Erased);
            } while (*(sbyte*)((byte*)_Node + 13) == 0);
        }
        *(int*)((byte*)_Head + 4) = (int)_Head;
        *(int*)_Head = (int)_Head;
        *(int*)((byte*)_Head + 8) = (int)_Head;
        *(int*)((byte*)c + 4) = 0;
    }

    /// <summary>
    /// Returns the count stored at offset 4.
    /// </summary>
    internal static unsafe uint dqy(std.tree<std.@string, std.TopicID>* c)
    {
        return (uint)*(int*)((byte*)c + 4);
    }

    /// <summary>
    /// Fills d from the head node pointer through hao.
    /// </summary>
    internal static unsafe std.tree_iterator<std.@string, std.TopicID>* dqz(std.tree<std.@string, std.TopicID>* c, std.tree_iterator<std.@string, std.TopicID>* d)
    {
        hao(d, *(int*)c, (std.tree_alloc<std.@string, std.TopicID>*)c);
        return d;
    }

    /// <summary>
    /// Passes the tree to eup under its allocator and value views.
    /// </summary>
    internal static unsafe void drb(std.tree<std.@string, std.TopicID>* c)
    {
        eup((std.tree_alloc<std.@string, std.TopicID>*)c, (std.tree_val<std.@string, std.TopicID>*)c);
    }

    /// <summary>
    /// Zeroes the head pointer and count, then calls eka.
    /// </summary>
    internal static unsafe std.map<ushort, std.SchemaID>* drd(std.map<ushort, std.SchemaID>* c)
    {
        *(int*)c = 0;
        *(int*)((byte*)c + 4) = 0;
        eka((std.tree<ushort, std.SchemaID>*)c);
        return c;
    }

    /// <summary>
    /// Lookup by ushort key: eut gets the tree and key, and hap builds d.
    /// </summary>
    internal static unsafe std.tree_iterator<ushort, std.SchemaID>* drf(std.tree<ushort, std.SchemaID>* c, std.tree_iterator<ushort, std.SchemaID>* d, ushort* _Keyval)
    {
        hap(d, eut(c, _Keyval), (std.tree_alloc<ushort, std.SchemaID>*)c);
        return d;
    }

    /// <summary>
    /// Releases starting from the head's offset-4 link through euu, then points the head links back
    /// at the head and zeroes the count.
    /// </summary>
    internal static unsafe void drg(std.tree<ushort, std.SchemaID>* c)
    {
        std.tree_node<ushort, std.SchemaID>* _Head = (std.tree_node<ushort, std.SchemaID>*)*(int*)c;
        euu((std.tree_alloc<ushort, std.SchemaID>*)c, (std.tree_val<ushort, std.SchemaID>*)c, *(int*)((byte*)_Head + 4));
        *(int*)((byte*)_Head + 4) = (int)_Head;
        *(int*)_Head = (int)_Head;
        *(int*)((byte*)_Head + 8) = (int)_Head;
        *(int*)((byte*)c + 4) = 0;
    }

    /// <summary>
    /// Returns the count stored at offset 4.
    /// </summary>
    internal static unsafe uint dri(std.tree<ushort, std.SchemaID>* c)
    {
        return (uint)*(int*)((byte*)c + 4);
    }

    /// <summary>
    /// Fills d from the head node pointer through hap.
    /// </summary>
    internal static unsafe std.tree_iterator<ushort, std.SchemaID>* drj(std.tree<ushort, std.SchemaID>* c, std.tree_iterator<ushort, std.SchemaID>* d)
    {
        hap(d, *(int*)c, (std.tree_alloc<ushort, std.SchemaID>*)c);
        return d;
    }

    /// <summary>
    /// Passes the tree to euv under its allocator and value views.
    /// </summary>
    internal static unsafe void drl(std.tree<ushort, std.SchemaID>* c)
    {
        euv((std.tree_alloc<ushort, std.SchemaID>*)c, (std.tree_val<ushort, std.SchemaID>*)c);
    }

    /// <summary>
    /// The key and pointer pair is read at node offset 16.
    /// </summary>
    internal static unsafe std.pair<std.LocalID, std.pointer<RtdTopicPtr>>* drm(std.tree_iterator<std.LocalID, std.pointer<RtdTopicPtr>>* c)
    {
        return (std.pair<std.LocalID, std.pointer<RtdTopicPtr>>*)(*(int*)c + 16);
    }

    /// <summary>
    /// Inequality by node pointer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool drn(std.tree_const_iterator<std.LocalID, std.pointer<RtdTopicPtr>>* c, std.tree_const_iterator<std.LocalID, std.pointer<RtdTopicPtr>>* _Right)
    {
        return *(int*)c != *(int*)_Right;
    }

    /// <summary>
    /// Zeroes the head pointer and count, then calls ekf.
    /// </summary>
    internal static unsafe std.map<std.LocalID, std.pointer<RtdTopicPtr>>* drp(std.map<std.LocalID, std.pointer<RtdTopicPtr>>* c)
    {
        *(int*)c = 0;
        *(int*)((byte*)c + 4) = 0;
        ekf((std.tree<std.LocalID, std.pointer<RtdTopicPtr>>*)c);
        return c;
    }

    /// <summary>
    /// The key arrives as a uint pointer and goes to eux along with the tree; haq fills d.
    /// </summary>
    internal static unsafe std.tree_iterator<std.LocalID, std.pointer<RtdTopicPtr>>* drq(std.tree<std.LocalID, std.pointer<RtdTopicPtr>>* c, std.tree_iterator<std.LocalID, std.pointer<RtdTopicPtr>>* d, uint* _Keyval)
    {
        haq(d, eux(c, _Keyval), (std.tree_alloc<std.LocalID, std.pointer<RtdTopicPtr>>*)c);
        return d;
    }

    /// <summary>
    /// Empty when the count at offset 4 is 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool drs(std.tree<std.LocalID, std.pointer<RtdTopicPtr>>* c)
    {
        return *(int*)((byte*)c + 4) == 0;
    }

    /// <summary>
    /// Fills d from the head node pointer through haq.
    /// </summary>
    internal static unsafe std.tree_iterator<std.LocalID, std.pointer<RtdTopicPtr>>* drt(std.tree<std.LocalID, std.pointer<RtdTopicPtr>>* c, std.tree_iterator<std.LocalID, std.pointer<RtdTopicPtr>>* d)
    {
        haq(d, *(int*)c, (std.tree_alloc<std.LocalID, std.pointer<RtdTopicPtr>>*)c);
        return d;
    }

    /// <summary>
    /// Passes the tree to euy under its allocator and value views.
    /// </summary>
    internal static unsafe void drv(std.tree<std.LocalID, std.pointer<RtdTopicPtr>>* c)
    {
        euy((std.tree_alloc<std.LocalID, std.pointer<RtdTopicPtr>>*)c, (std.tree_val<std.LocalID, std.pointer<RtdTopicPtr>>*)c);
    }

    /// <summary>
    /// Inequality by node pointer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool drw(std.tree_iterator<ushort, std.tuple<nint>>* c, std.tree_iterator<ushort, std.tuple<nint>>* _Right)
    {
        return *(int*)c != *(int*)_Right;
    }

    /// <summary>
    /// Equality by node pointer, the inverse of drw.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool drx(std.tree_iterator<ushort, std.tuple<nint>>* c, std.tree_iterator<ushort, std.tuple<nint>>* _Right)
    {
        return *(int*)c == *(int*)_Right;
    }

    /// <summary>
    /// Advances in place through eck and returns the same iterator.
    /// </summary>
    internal static unsafe std.tree_iterator<ushort, std.tuple<nint>>* dry(std.tree_iterator<ushort, std.tuple<nint>>* c)
    {
        eck((std.tree_iterator_base<ushort, std.tuple<nint>>*)c);
        return c;
    }

    /// <summary>
    /// Returns only the ushort key, reading it at node offset 14 instead of the offset 16 the pair
    /// accessors use.
    /// </summary>
    internal static unsafe ushort* drz(std.tree_iterator<ushort, std.tuple<nint>>* c)
    {
        return (ushort*)(*(int*)c + 14);
    }

    /// <summary>
    /// Zeroes the head pointer and count, then calls ekj.
    /// </summary>
    internal static unsafe std.map<ushort, std.tuple<nint>>* dsa(std.map<ushort, std.tuple<nint>>* c)
    {
        *(int*)c = 0;
        *(int*)((byte*)c + 4) = 0;
        ekj((std.tree<ushort, std.tuple<nint>>*)c);
        return c;
    }

    /// <summary>
    /// Lookup by ushort key through euz, with har filling d.
    /// </summary>
    internal static unsafe std.tree_iterator<ushort, std.tuple<nint>>* dsb(std.tree<ushort, std.tuple<nint>>* c, std.tree_iterator<ushort, std.tuple<nint>>* d, ushort* _Keyval)
    {
        har(d, euz(c, _Keyval), (std.tree_alloc<ushort, std.tuple<nint>>*)c);
        return d;
    }

    /// <summary>
    /// Same body as dsb: euz then har.
    /// </summary>
    internal static unsafe std.tree_iterator<ushort, std.tuple<nint>>* hiy(std.tree<ushort, std.tuple<nint>>* c, std.tree_iterator<ushort, std.tuple<nint>>* d, ushort* _Keyval)
    {
        har(d, euz(c, _Keyval), (std.tree_alloc<ushort, std.tuple<nint>>*)c);
        return d;
    }

    /// <summary>
    /// Releases starting from the head's offset-4 link through eva, then resets the head links and
    /// the count.
    /// </summary>
    internal static unsafe void dsc(std.tree<ushort, std.tuple<nint>>* c)
    {
        std.tree_node<ushort, std.tuple<nint>>* _Head = (std.tree_node<ushort, std.tuple<nint>>*)*(int*)c;
        eva((std.tree_alloc<ushort, std.tuple<nint>>*)c, (std.tree_val<ushort, std.tuple<nint>>*)c, *(int*)((byte*)_Head + 4));
        *(int*)((byte*)_Head + 4) = (int)_Head;
        *(int*)_Head = (int)_Head;
        *(int*)((byte*)_Head + 8) = (int)_Head;
        *(int*)((byte*)c + 4) = 0;
    }

    /// <summary>
    /// Fills d from the head node pointer through har.
    /// </summary>
    internal static unsafe std.tree_iterator<ushort, std.tuple<nint>>* dse(std.tree<ushort, std.tuple<nint>>* c, std.tree_iterator<ushort, std.tuple<nint>>* d)
    {
        har(d, *(int*)c, (std.tree_alloc<ushort, std.tuple<nint>>*)c);
        return d;
    }

    /// <summary>
    /// Same body as dse.
    /// </summary>
    internal static unsafe std.tree_iterator<ushort, std.tuple<nint>>* hiz(std.tree<ushort, std.tuple<nint>>* c, std.tree_iterator<ushort, std.tuple<nint>>* d)
    {
        har(d, *(int*)c, (std.tree_alloc<ushort, std.tuple<nint>>*)c);
        return d;
    }

    /// <summary>
    /// Passes the tree to evb under its allocator and value views.
    /// </summary>
    internal static unsafe void dsg(std.tree<ushort, std.tuple<nint>>* c)
    {
        evb((std.tree_alloc<ushort, std.tuple<nint>>*)c, (std.tree_val<ushort, std.tuple<nint>>*)c);
    }

    /// <summary>
    /// Advances in place through ekm and returns the same iterator.
    /// </summary>
    internal static unsafe std.tree_iterator<ushort, std.pointer<RtdSchema>>* dsh(std.tree_iterator<ushort, std.pointer<RtdSchema>>* c)
    {
        ekm((std.tree_iterator_base<ushort, std.pointer<RtdSchema>>*)c);
        return c;
    }

    /// <summary>
    /// The key and schema pointer pair is read at node offset 16.
    /// </summary>
    internal static unsafe std.pair<ushort, std.pointer<RtdSchema>>* dsi(std.tree_iterator<ushort, std.pointer<RtdSchema>>* c)
    {
        return (std.pair<ushort, std.pointer<RtdSchema>>*)(*(int*)c + 16);
    }

    /// <summary>
    /// Inequality by node pointer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dsj(std.tree_const_iterator<ushort, std.pointer<RtdSchema>>* c, std.tree_const_iterator<ushort, std.pointer<RtdSchema>>* _Right)
    {
        return *(int*)c != *(int*)_Right;
    }

    /// <summary>
    /// Equality by node pointer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dsk(std.tree_const_iterator<ushort, std.pointer<RtdSchema>>* c, std.tree_const_iterator<ushort, std.pointer<RtdSchema>>* _Right)
    {
        return *(int*)c == *(int*)_Right;
    }

    /// <summary>
    /// Returns the held pointer from offset 0 without changing the ownership flag.
    /// </summary>
    internal static unsafe RtdServerConnection* dsn(OwningPtr<RtdServerConnection>* c)
    {
        return (RtdServerConnection*)*(int*)c;
    }

    /// <summary>
    /// Null test on the held pointer alone; the word at offset 4 and the flag at offset 8 are not
    /// consulted.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dsq(OwningPtr<RtdServerConnection>* c)
    {
        return *(int*)c == 0;
    }

    /// <summary>
    /// Passes the wrapper to dsl.
    /// </summary>
    internal static unsafe void dsr(OwningPtr<RtdServerConnection>* c)
    {
        dsl(c);
    }

    /// <summary>
    /// Starts with both pointer words at 0 and keeps ownsT at offset 8 exactly as passed, so dsq
    /// reports null right after construction.
    /// </summary>
    internal static unsafe OwningPtr<RtdServerConnection>* dss(OwningPtr<RtdServerConnection>* c, [MarshalAs(UnmanagedType.U1)] bool ownsT)
    {
        *(int*)((byte*)c + 4) = 0;
        *(int*)c = 0;
        *(bool*)((byte*)c + 8) = ownsT;
        return c;
    }

    /// <summary>
    /// Zeroes the head pointer and count, then calls eko.
    /// </summary>
    internal static unsafe std.map<ushort, std.pointer<RtdSchema>>* dsu(std.map<ushort, std.pointer<RtdSchema>>* c)
    {
        *(int*)c = 0;
        *(int*)((byte*)c + 4) = 0;
        eko((std.tree<ushort, std.pointer<RtdSchema>>*)c);
        return c;
    }

    /// <summary>
    /// Lookup by ushort key through evg, with has filling d.
    /// </summary>
    internal static unsafe std.tree_iterator<ushort, std.pointer<RtdSchema>>* dsv(std.tree<ushort, std.pointer<RtdSchema>>* c, std.tree_iterator<ushort, std.pointer<RtdSchema>>* d, ushort* _Keyval)
    {
        has(d, evg(c, _Keyval), (std.tree_alloc<ushort, std.pointer<RtdSchema>>*)c);
        return d;
    }

    /// <summary>
    /// Releases starting from the head's offset-4 link through evh, then resets the head links and
    /// the count.
    /// </summary>
    internal static unsafe void dsw(std.tree<ushort, std.pointer<RtdSchema>>* c)
    {
        std.tree_node<ushort, std.pointer<RtdSchema>>* _Head = (std.tree_node<ushort, std.pointer<RtdSchema>>*)*(int*)c;
        evh((std.tree_alloc<ushort, std.pointer<RtdSchema>>*)c, (std.tree_val<ushort, std.pointer<RtdSchema>>*)c, *(int*)((byte*)_Head + 4));
        *(int*)((byte*)_Head + 4) = (int)_Head;
        *(int*)_Head = (int)_Head;
        *(int*)((byte*)_Head + 8) = (int)_Head;
        *(int*)((byte*)c + 4) = 0;
    }

    /// <summary>
    /// Empty when the count at offset 4 is 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dsx(std.tree<ushort, std.pointer<RtdSchema>>* c)
    {
        return *(int*)((byte*)c + 4) == 0;
    }

    /// <summary>
    /// Returns the count stored at offset 4.
    /// </summary>
    internal static unsafe uint dsy(std.tree<ushort, std.pointer<RtdSchema>>* c)
    {
        return (uint)*(int*)((byte*)c + 4);
    }

    /// <summary>
    /// Fills d from the head node pointer through has.
    /// </summary>
    internal static unsafe std.tree_iterator<ushort, std.pointer<RtdSchema>>* dsz(std.tree<ushort, std.pointer<RtdSchema>>* c, std.tree_iterator<ushort, std.pointer<RtdSchema>>* d)
    {
        has(d, *(int*)c, (std.tree_alloc<ushort, std.pointer<RtdSchema>>*)c);
        return d;
    }

    /// <summary>
    /// Passes the tree to evi under its allocator and value views.
    /// </summary>
    internal static unsafe void dtb(std.tree<ushort, std.pointer<RtdSchema>>* c)
    {
        evi((std.tree_alloc<ushort, std.pointer<RtdSchema>>*)c, (std.tree_val<ushort, std.pointer<RtdSchema>>*)c);
    }

    /// <summary>
    /// Pops from the front of the queue. The queue holds a head at offset 0, a tail at offset 4 and
    /// a count at offset 12, and each message links to the next one at its own offset 128. The
    /// popped message, or null, is always written to elem. The count is decremented and true
    /// returned only when a message was taken.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dtc(SingleLockQueue<SRtdQueueMsg>* c, SRtdQueueMsg** elem)
    {
        SRtdQueueMsg* _Val = (SRtdQueueMsg*)*(int*)c;
        if (_Val != null)
        {
            // The head moves to the popped message's successor before anything else, so the popped
            // message leaves the chain.
            int _Next = *(int*)((byte*)_Val + 128);
            *(int*)c = _Next;
            // When the successor is 0 the queue is now empty, and the tail is cleared as well so
            // it no longer names the popped message.
            if (_Next == 0)
            {
                *(int*)((byte*)c + 4) = 0;
            }
        }
        *(int*)elem = (int)_Val;
        // The flag is 1 exactly when a message was popped, so an empty queue returns false with
        // the count unchanged.
        int _Val_2;
        if (_Val == null)
        {
            _Val_2 = 0;
        }
        else
        {
            _Val_2 = 1;
        }
        if (((byte)_Val_2) == 0)
        {
            return false;
        }
        *(int*)((byte*)c + 12) = *(int*)((byte*)c + 12) + -1;
        return true;
    }

    /// <summary>
    /// Adds elem through eda on the list view of the same object, then raises the count at offset
    /// 12 by one. It returns true on every call.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dtd(SingleLockQueue<SRtdQueueMsg>* c, SRtdQueueMsg* elem)
    {
        eda((IntrusiveList<SRtdQueueMsg>*)c, elem);
        *(int*)((byte*)c + 12) = *(int*)((byte*)c + 12) + 1;
        return true;
    }

    /// <summary>
    /// Empty means the head pointer at offset 0 is 0; the count at offset 12 is not used.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dte(SingleLockQueue<SRtdQueueMsg>* c)
    {
        return *(int*)c == 0;
    }

    /// <summary>
    /// Passes the list to ecy.
    /// </summary>
    internal static unsafe void dtg(IntrusiveList<SRtdQueueMsg>* c)
    {
        ecy(c);
    }

    /// <summary>
    /// Derives a count from the 16-bit field at offset 2, chosen by the type byte at offset 0. Type
    /// 5 subtracts 1, type 6 halves and then subtracts 1, and type 7 and every other type return
    /// the field as it is. For example, type 6 with 10 stored gives 10 &gt;&gt; 1 = 5, then 4.
    /// </summary>
    internal static unsafe uint dth(XlOper* c)
    {
        int _Val;
        _Val = *(byte*)c;
        switch (_Val)
        {
        // A stored 0 here gives 0u - 1u, which under unchecked uint arithmetic becomes 4294967295.
        case 5:
            return *(ushort*)((byte*)c + 2) - 1u;
        // The shift happens before the subtraction: stored 7 gives 3, then 2.
        case 6:
            return ((uint)*(ushort*)((byte*)c + 2) >> 1) - 1u;
        // Type 7 returns the field unchanged, the same result as the fallthrough below.
        case 7:
            return *(ushort*)((byte*)c + 2);
        }
        // Every type not listed above returns the raw 16-bit field.
        return *(ushort*)((byte*)c + 2);
    }

    /// <summary>
    /// The length is the 16-bit prefix at offset 0.
    /// </summary>
    internal static unsafe uint dtl(ExcelBStr* c)
    {
        return *(ushort*)c;
    }

    /// <summary>
    /// Characters start right after the 2-byte length prefix.
    /// </summary>
    internal static unsafe sbyte* dtm(ExcelBStr* c)
    {
        return (sbyte*)((byte*)c + 2);
    }

    /// <summary>
    /// Takes the character pointer of s through ehw and passes it to eeg with 0 as the third
    /// argument.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dtn(ExcelBStr* c, std.@string* s)
    {
        // The string is viewed as its value storage to obtain the character pointer.
        sbyte* _Str = ehw((std.string_val*)s);
        return eeg(c, _Str, 0u);
    }

    /// <summary>
    /// Overload for a raw character pointer; it goes to eeg unchanged with 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dtn(ExcelBStr* c, sbyte* s)
    {
        return eeg(c, s, 0u);
    }

    /// <summary>
    /// Characters start at offset 2, after the length prefix.
    /// </summary>
    internal static unsafe sbyte* dto(ExcelBStr10k* c)
    {
        return (sbyte*)((byte*)c + 2);
    }

    /// <summary>
    /// Passes the text to eeh with 0 as the third argument.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dtp(ExcelBStr10k* c, sbyte* s)
    {
        return eeh(c, s, 0u);
    }

    /// <summary>
    /// Sets the length prefix to 0 and the first character byte to 0, so the string is empty both
    /// by length and by terminator.
    /// </summary>
    internal static unsafe ExcelBStr10k* dtq(ExcelBStr10k* c)
    {
        *(short*)c = 0;
        *(sbyte*)((byte*)c + 2) = 0;
        return c;
    }

    /// <summary>
    /// Characters start at offset 2, after the length prefix.
    /// </summary>
    internal static unsafe sbyte* dtr(ExcelStr255* c)
    {
        return (sbyte*)((byte*)c + 2);
    }

    /// <summary>
    /// Gets the character pointer from s through ehw and passes it to eej with 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dts(ExcelStr255* c, std.@string* s)
    {
        sbyte* _Str = ehw((std.string_val*)s);
        return eej(c, _Str, 0u);
    }

    /// <summary>
    /// Raw pointer overload, passed to eej with 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dts(ExcelStr255* c, sbyte* s)
    {
        return eej(c, s, 0u);
    }

    /// <summary>
    /// Characters start at offset 2, after the length prefix.
    /// </summary>
    internal static unsafe sbyte* dtt(ExcelStr32767* c)
    {
        return (sbyte*)((byte*)c + 2);
    }

    /// <summary>
    /// Gets the character pointer from s through ehw and passes it to eek with 0.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool dtu(ExcelStr32767* c, std.@string* s)
    {
        sbyte* _Str = ehw((std.string_val*)s);
        return eek(c, _Str, 0u);
    }

    /// <summary>
    /// Passes the pair to ete as both its allocator view and its storage view.
    /// </summary>
    internal static unsafe void dtv(std.pair<std.@string, std.@string>* c)
    {
        ete((std.allocator<std.pair<std.@string, std.@string>>*)c, (std.pair_storage<std.@string, std.@string>*)c);
    }

    /// <summary>
    /// SfNamedValue elements are 48 bytes apart, so pos 2 lands at first plus 96.
    /// </summary>
    internal static unsafe SfNamedValue* dua(std.vector<SfNamedValue>* c, uint _Pos)
    {
        return (SfNamedValue*)((int)(_Pos * 48u) + *(int*)c);
    }

    /// <summary>
    /// Count from the span: 144 bytes divided by 48 gives 3.
    /// </summary>
    internal static unsafe uint dub(std.vector<SfNamedValue>* c)
    {
        return (uint)((*(int*)((byte*)c + 4) - *(int*)c) / 48);
    }

    /// <summary>
    /// Passes the vector and value pointer unchanged to evm.
    /// </summary>
    internal static unsafe void duc(std.vector<SfNamedValue>* c, SfNamedValue* _Val)
    {
        evm(c, _Val);
    }

    /// <summary>
    /// Passes the vector straight to eeu.
    /// </summary>
    internal static unsafe void dud(std.vector<SfNamedValue>* c)
    {
        eeu(c);
    }

    /// <summary>
    /// Zeroes first, last and end.
    /// </summary>
    internal static unsafe std.vector<SfNamedValue>* due(std.vector<SfNamedValue>* c)
    {
        *(int*)c = 0;
        *(int*)((byte*)c + 4) = 0;
        *(int*)((byte*)c + 8) = 0;
        return c;
    }

    /// <summary>
    /// Element size is 16, so the shift by 4 divides the span: 64 bytes gives 4 elements.
    /// </summary>
    internal static unsafe uint duf(std.vector<SfVariant>* c)
    {
        return (uint)((*(int*)((byte*)c + 4) - *(int*)c) >> 4);
    }

    /// <summary>
    /// Calls gtw with 0 on each 16-byte element, then sets last back to first. An empty vector
    /// skips the loop.
    /// </summary>
    internal static unsafe void dug(std.vector<SfVariant>* c)
    {
        int _Myfirst = *(int*)c;
        int _Mylast = *(int*)((byte*)c + 4);
        if (_Myfirst != _Mylast)
        {
            SfVariant* _Ptr = (SfVariant*)_Myfirst;
            SfVariant* _End = (SfVariant*)_Mylast;
            do
            {
                gtw(_Ptr, 0u);
                _Ptr = (SfVariant*)((byte*)_Ptr + 16);
            } while (_Ptr != _End);
            *(int*)((byte*)c + 4) = *(int*)c;
        }
    }

    /// <summary>
    /// Passes the vector and value pointer unchanged to evr.
    /// </summary>
    internal static unsafe void duh(std.vector<SfVariant>* c, SfVariant* _Val)
    {
        evr(c, _Val);
    }

    /// <summary>
    /// Passes the vector straight to eex.
    /// </summary>
    internal static unsafe void dui(std.vector<SfVariant>* c)
    {
        eex(c);
    }

    /// <summary>
    /// Zeroes first, last and end.
    /// </summary>
    internal static unsafe std.vector<SfVariant>* duj(std.vector<SfVariant>* c)
    {
        *(int*)c = 0;
        *(int*)((byte*)c + 4) = 0;
        *(int*)((byte*)c + 8) = 0;
        return c;
    }

    /// <summary>
    /// Indexes the wrapper's storage directly with a 16-byte stride, without a bounds check: index
    /// 5 gives first plus 80.
    /// </summary>
    internal static unsafe SfVariant* duk(SfVariantVect* c, uint index)
    {
        return (SfVariant*)((int)(index * 16u) + *(int*)c);
    }

    /// <summary>
    /// Clears c with dug first and then appends every element of other through dum, so c ends up
    /// holding only other's elements.
    /// </summary>
    internal static unsafe void dul(SfVariantVect* c, SfVariantVect* other)
    {
        dug((std.vector<SfVariant>*)c);
        dum(c, other);
    }

    /// <summary>
    /// Appends other's elements to c. eez is first given the combined count; for example 3 existing
    /// and 2 incoming give 5. Each element of other is then passed to evr in order.
    /// </summary>
    internal static unsafe void dum(SfVariantVect* c, SfVariantVect* other)
    {
        // The combined count is computed from both spans before any element is added.
        eez((std.vector<SfVariant>*)c, (uint)(((*(int*)((byte*)c + 4) - *(int*)c) >> 4) + ((*(int*)((byte*)other + 4) - *(int*)other) >> 4)));
        uint _Index = 0u;
        int _Myfirst = *(int*)other;
        // The outer test skips the loop when other is empty, so evr is not called at all.
        if (0u < (uint)((*(int*)((byte*)other + 4) - _Myfirst) >> 4))
        {
            int _Offset = 0;
            do
            {
                evr((std.vector<SfVariant>*)c, (SfVariant*)(_Offset + _Myfirst));
                _Index = _Index + 1u;
                _Offset = _Offset + 16;
                // other's first pointer and size are read again on each pass; only the byte
                // offset, which grows by 16 per element, carries over.
                _Myfirst = *(int*)other;
            } while (_Index < (uint)((*(int*)((byte*)other + 4) - _Myfirst) >> 4));
        }
    }

    /// <summary>
    /// Appends one value through evr on the vector view of the wrapper.
    /// </summary>
    internal static unsafe void dum(SfVariantVect* c, SfVariant* v)
    {
        evr((std.vector<SfVariant>*)c, v);
    }

    /// <summary>
    /// Count by span shifted right by 4, the same calculation as duf.
    /// </summary>
    internal static unsafe uint dun(SfVariantVect* c)
    {
        return (uint)((*(int*)((byte*)c + 4) - *(int*)c) >> 4);
    }

    /// <summary>
    /// Zeroes the three pointer words, giving an empty wrapper.
    /// </summary>
    internal static unsafe SfVariantVect* dup(SfVariantVect* c)
    {
        *(int*)c = 0;
        *(int*)((byte*)c + 4) = 0;
        *(int*)((byte*)c + 8) = 0;
        return c;
    }

    /// <summary>
    /// Byte access is delegated entirely to efi with the same index.
    /// </summary>
    internal static unsafe byte* duq(StaticBuffer* c, uint index)
    {
        return efi(c, index);
    }

    /// <summary>
    /// Passes the buffer to efh.
    /// </summary>
    internal static unsafe void dus(StaticBuffer* c)
    {
        efh(c);
    }

    /// <summary>
    /// Appends dataLen bytes. The byte at offset 7 is a marker: values below 8 give the inline fill
    /// level, and 255 selects outside storage. If the inline data would reach 8 bytes or more, efg
    /// is called first. The marker is read again after that call, so whatever value efg leaves
    /// there picks the branch.
    /// </summary>
    internal static unsafe void dut(StaticBuffer* c, void* dataBuf, uint dataLen)
    {
        byte _Size = *(byte*)((byte*)c + 7);
        // Example: marker 5 with 2 new bytes gives 7 and stays inline; marker 5 with 3 gives 8 and
        // calls efg first. A marker already at 8 or above skips this call.
        if (_Size < 8u && !(_Size + dataLen < 8u))
        {
            efg(c);
        }
        byte* _Src = (byte*)dataBuf;
        // Read again rather than reusing _Size, because efg may have changed the marker.
        byte _Src_cap = *(byte*)((byte*)c + 7);
        // With marker 255, each byte goes to ezv one at a time along with the int at offset 0. A
        // dataLen of 0 writes nothing.
        if (_Src_cap == 255)
        {
            if (dataLen > 0u)
            {
                do
                {
                    dataLen = dataLen - 1u;
                    // ezv receives the word at offset 0 as its first argument, which in this mode
                    // holds a pointer rather than inline bytes.
                    ezv(*(int*)c, _Src);
                    _Src = _Src + 1;
                } while (dataLen > 0u);
            }
        }
        else
        {
            // Any marker other than 255 is used as the write offset into the struct itself. With
            // size 3, the first new byte lands at byte 3, and the marker then moves past the new
            // bytes.
            byte* _Dest = (byte*)c + _Src_cap;
            if (dataLen > 0u)
            {
                do
                {
                    dataLen = dataLen - 1u;
                    *_Dest = *_Src;
                    _Dest = _Dest + 1;
                    _Src = _Src + 1;
                } while (dataLen > 0u);
            }
            *(byte*)((byte*)c + 7) = (byte)(_Dest - (byte*)c);
        }
    }

    /// <summary>
    /// Calls efj on the buffer and then appends through dut, so the new bytes are added to whatever
    /// state efj leaves.
    /// </summary>
    internal static unsafe void duu(StaticBuffer* c, void* dataBuf, uint dataLen)
    {
        efj(c);
        dut(c, dataBuf, dataLen);
    }

    /// <summary>
    /// Returns the stored length. A marker below 8 is the inline byte count. Any other marker, 255
    /// included, means the int at offset 0 points to a byte vector whose last minus first is the
    /// length.
    /// </summary>
    internal static unsafe uint duv(StaticBuffer* c)
    {
        byte _Size = *(byte*)((byte*)c + 7);
        int _Val;
        if (_Size < 8u)
        {
            _Val = _Size;
        }
        else
        {
            // In outside mode the first word of the buffer is the address of the byte vector.
            std.vector<byte>* _Heap = (std.vector<byte>*)*(int*)c;
            _Val = *(int*)((byte*)_Heap + 4) - *(int*)_Heap;
        }
        return (uint)_Val;
    }

    /// <summary>
    /// Takes the length from the int at offset 16 of ws and the data pointer from ehk. It passes
    /// both to the four-argument dux with true.
    /// </summary>
    internal static unsafe void dux(wcharBuf* c, std.wstring* ws)
    {
        char* _Data;
        // The length is read before ehk is called; the two are independent reads of ws.
        uint _Size = (uint)*(int*)((byte*)ws + 16);
        _Data = ehk((std.wstring_val*)ws);
        dux(c, _Data, _Size, true);
    }

    /// <summary>
    /// Passes the buffer to efp.
    /// </summary>
    internal static unsafe void duy(wcharBuf* c)
    {
        efp(c);
    }

    /// <summary>
    /// Returns the character data: the buffer's own bytes when the 16-bit field at offset 6 is 0,
    /// otherwise the data of the wide string whose address is stored at offset 0.
    /// </summary>
    internal static unsafe char* duz(wcharBuf* c)
    {
        wcharBuf* _Result;
        // A zero at offset 6 means the characters are held inside the struct itself.
        if (*(ushort*)((byte*)c + 6) == 0)
        {
            _Result = c;
        }
        else
        {
            _Result = (wcharBuf*)ehk((std.wstring_val*)*(int*)c);
        }
        return (char*)_Result;
    }

    /// <summary>
    /// Passes s to dxy together with the text. The text is the pointer stored at offset 0 when the
    /// byte at offset 7 is nonzero, and the struct's own bytes when that byte is 0.
    /// </summary>
    internal static unsafe void dvb(wcharToUTF8Buf* c, std.@string* s)
    {
        int _OnHeap;
        // The flag only mirrors whether the byte at offset 7 is nonzero; it picks which address
        // goes to dxy.
        if (*(sbyte*)((byte*)c + 7) == 0)
        {
            _OnHeap = 0;
        }
        else
        {
            _OnHeap = 1;
        }
        if ((byte)_OnHeap != 0)
        {
            dxy(s, (sbyte*)*(int*)c);
        }
        else
        {
            dxy(s, (sbyte*)c);
        }
    }
}
