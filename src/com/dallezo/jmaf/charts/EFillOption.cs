/*
 * Four fill options: none, forward, backward or interpolation.
 */
namespace com.dallezo.jmaf.charts {

    public enum EFillOption {
        None,
        Forward,
        Backward,
        Interpolate
    }
}
