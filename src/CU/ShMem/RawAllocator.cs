/*
 * Hands out raw memory from the shared-memory allocator: the request is sized to include the block
 * header, and callers see only the data pointer past it.
 */
using CU.Core;
using System;
using System.Runtime.CompilerServices;

namespace CU.ShMem {
    internal unsafe class RawAllocator {
        public static void* Alloc(Int32 nBytes) {
            return FlatBlock.GetDataPtr(Allocator.Alloc(Core.Mem.MemSizeUtil.CalcIndexGE((uint)(FlatBlock.HeaderSize + nBytes)), FlatType.None));
        }
        public static T* AllocT<T>(Int32 itemCount) where T : unmanaged {
            return (T*)Alloc(sizeof(T) * itemCount);
        }
        public static void Free(void* ptr) {
            if (ptr != null) {
                // Drops one reference rather than freeing outright; the block is reclaimed when
                // its count reaches zero.
                Allocator.Release(FlatBlock.FromDataPtr(ptr));
            }
        }
    }
}
