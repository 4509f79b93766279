/*
 * Power-of-two size classes: index i means 16 << i bytes, from 16 bytes at index 0 to 1 GB at
 * index 26. The conversions round a size down or up to a class.
 */
namespace CU.Core.Mem
{
    internal class MemSizeUtil
    {
        public const uint KB = 0x0400;
        public const uint MB = 0x0010_0000;
        public const uint GB = 0x4000_0000;

        public const uint MinSize = 0x0010;
        public const uint MaxSize = GB;
        public const uint InvalidSize = 0xFFFF_FFFF;

        public const byte MinSizeIndex = 0;
        public const byte MaxSizeIndex = 26;
        public const byte InvalidSizeIndex = 0x7F;

        public const uint CacheLineSize = 64;
        /// <summary>
        /// CalcSize(2) = 16 &lt;&lt; 2 = 64, the cache line size.
        /// </summary>
        public const byte CacheLineSizeIndex = 2;

        public static bool IsValidSize(uint size) => size <= MaxSize;

        public static bool VerifySize(uint size)
        {
            if (IsValidSize(size))
            {
                return true;
            }

            DebugUtil.Failed($"Invalid mem size {size} > {MaxSize}");
            return false;
        }

        public static bool IsValidSizeIndex(byte sizeIndex) => sizeIndex <= MaxSizeIndex;
        public static uint CalcSize(byte sizeIndex) => MinSize << sizeIndex;

        public static byte CalcIndexLE(uint size)
        {
            if (size < MinSize)
            {
                return InvalidSizeIndex;
            }

            // Shifting right by 4 divides by MinSize, so the bit index counts classes upward from
            // 16 bytes; anything past the top class is clamped to 26.
            var i = (byte) IntUtil.MSBitIndex(size >> 4);
            if (i > MaxSizeIndex)
            {
                i = MaxSizeIndex;
            }
            return i;
        }

        public static byte CalcIndexGE(uint size)
        {
            if (size <= MinSize)
            {
                return MinSizeIndex;
            }

            // Subtracting 1 before and adding 1 after rounds up to the smallest class that holds
            // size. Past index 26 no class exists, so the result is InvalidSizeIndex instead of a
            // clamped value.
            var i = (byte) IntUtil.MSBitIndex((size - 1) >> 4);
            if ((i += 1) > MaxSizeIndex)
            {
                i = InvalidSizeIndex;
            }
            return i;
        }
    }
}
