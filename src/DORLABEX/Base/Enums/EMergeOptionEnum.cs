/*
 * Registers each of the four merge options with a display name through TStrEnum, under the labels
 * "TimelineMerge" and "tl". The private constructor makes Instance the only object.
 */
namespace DORLABEX.Base.Enums;

public class EMergeOptionEnum : TStrEnum<EMergeOption> {
    private EMergeOptionEnum() :
        base("TimelineMerge", "tl") {
        Add(EMergeOption.Union,             "Union",                null);
        Add(EMergeOption.Intersection,      "Intersection",         null);
        Add(EMergeOption.Leftmost,          "Leftmost",             null);
        Add(EMergeOption.Calendar,          "Calendar",             null);
    }
    public static readonly EMergeOptionEnum Instance = new();
}
