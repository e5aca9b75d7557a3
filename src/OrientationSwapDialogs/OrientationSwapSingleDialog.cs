/*
 * Single-page dialog variant whose empty enable hook skips the opening animation on orientation
 * swaps.
 */
using EldaTra;

namespace OrientationSwapDialogs {
    public class OrientationSwapSingleDialog : Dialog {
        protected override void AnimationOnEnable() {}
    }

}
