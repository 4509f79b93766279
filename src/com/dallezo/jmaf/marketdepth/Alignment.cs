/*
 * Four alignment values: none, left, right and center. NONE, the first member, is the enum's
 * default of 0.
 */
namespace com.dallezo.jmaf.marketdepth {

    public enum Alignment { NONE, LEFT, RIGHT, CENTER };
}
