/*
 * Packs a fill choice and a merge choice into one byte, with the fill in the high nibble and the
 * merge in the low nibble, and exposes them as DLFill and DLMerge wrappers. Each private setter
 * reads the other nibble back and rejoins both, so changing one part keeps the other.
 */
namespace DORLABEX.Base.Enums;

/// <summary>
/// This structure represents simplified but type-safe version of CUFillAndMerge.
/// Simple because Fill and Merge are merged into a single byte containing 2 nibbles.
/// </summary>

public struct DLFillAndMerge {
    private byte myValue;

    // Copy constructor.
    public DLFillAndMerge(DLFillAndMerge other) {
        myValue = other.myValue;
    }

    // Main constructor.
    public DLFillAndMerge(EFill fill, EMergeOption merge) {
        myValue = join(fill, merge);
    }

    public void Clear() {
        // Zero reads back as enum value 0 for both the fill and the merge.
        myValue = 0;
    }

    public DLFill Fill {
        get {
            return new DLFill(getEFill());
        }
        set {
            setEFill(value.Value);
        }
    }

    public DLMerge Merge {
        get {
            return new DLMerge(getEMerge());
        }
        set {
            setEMerge(value.Value);
        }
    }

    private EFill getEFill() {
        return (EFill)getHiNibble(myValue);
    }

    private void setEFill(EFill value) {
        myValue = join(value, getEMerge());
    }

    private EMergeOption getEMerge() {
        return (EMergeOption)getLoNibble(myValue);
    }

    private void setEMerge(EMergeOption value) {
        myValue = join(getEFill(), value);
    }

    private static byte getHiNibble(byte value) {
        return (byte)(value >> 4 & 0x0F);
    }

    private static byte getLoNibble(byte value) {
        return (byte)(value & 0x0F);
    }

    private static byte joinNibbles(byte hiNibble, byte loNibble) {
        // For fill 2 and merge 3 this gives 0x23. Both parts must lie in 0..15 to read back
        // unchanged, because a larger low part would also set fill bits.
        return (byte)(hiNibble << 4 | loNibble);
    }

    private static byte join(EFill fill, EMergeOption merge) {
        return joinNibbles((byte)fill, (byte)merge);
    }
}
