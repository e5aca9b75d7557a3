/*
 * Paged dialog variant whose empty enable hook skips the opening animation, for orientation swaps.
 */
using EldaTra;

namespace OrientationSwapDialogs {
    public class OrientationSwapPagedDialog : PagedDialog {
        protected override void AnimationOnEnable() {}
    }

}
