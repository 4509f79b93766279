/*
 * Wraps an EMergeOption in a single byte and converts it to and from the CU library's
 * CUTimelineMerge. The two conversions are not exact inverses. An unrecognised CU ID decodes to
 * Calendar, while a stored value outside the four options encodes to CUTimelineMerge.None.
 */
namespace DORLABEX.Base.Enums;

public struct DLMerge {
    public static readonly DLMerge  Union                   = new DLMerge(EMergeOption.Union);
    public static readonly DLMerge  Intersection            = new DLMerge(EMergeOption.Intersection);
    public static readonly DLMerge  Leftmost                = new DLMerge(EMergeOption.Leftmost);
    public static readonly DLMerge  Calendar                = new DLMerge(EMergeOption.Calendar);

    /// <summary>
    /// A default DLMerge holds 0 and reads back as the EMergeOption with value 0.
    /// </summary>
    private byte myValue;
    public DLMerge(DLMerge other) {
        myValue = other.myValue;
    }
    public DLMerge(EMergeOption merge) {
        // The option is narrowed to a byte, so its value must fit in 0..255 to be kept.
        myValue = (byte)merge;
    }
    public DLMerge(CU.CUTimelineMerge cuTimelineMerge) {
        EMergeOption option = decodeMergeOption(cuTimelineMerge);
        myValue = (byte)option;
    }
    private static EMergeOption decodeMergeOption(CU.CUTimelineMerge cuTimelineMerge) {
        switch(cuTimelineMerge.ID) {
            case CU.CUTimelineMerge.EID.Calendar:       return EMergeOption.Calendar;
            case CU.CUTimelineMerge.EID.Leftmost:       return EMergeOption.Leftmost;
            case CU.CUTimelineMerge.EID.Union:          return EMergeOption.Union;
            case CU.CUTimelineMerge.EID.Intersection:   return EMergeOption.Intersection;
            // Any ID other than the four listed maps to Calendar rather than failing.
            default:                                    return EMergeOption.Calendar;
        }
    }

    public CU.CUTimelineMerge ToCUTimelineMerge() {
        switch(Value) {
            case EMergeOption.Union:                        return CU.CUTimelineMerge.Union;
            case EMergeOption.Intersection:                 return CU.CUTimelineMerge.Intersection;
            case EMergeOption.Leftmost:                     return CU.CUTimelineMerge.Leftmost;
            case EMergeOption.Calendar:                     return CU.CUTimelineMerge.Calendar;
            // Reached only when the stored byte matches none of the four options, such as an
            // unlisted enum value passed to the constructor.
            default:                                        return CU.CUTimelineMerge.None;
        }
    }

    public EMergeOption Value {
        get { return (EMergeOption)myValue; }
    }
}
