/*
 * Maps an animation step's type key to the matching WheelAnimation subclass; the target-based
 * types also get the spin result so they can aim at its final rotation.
 */
using UnityEngine;

namespace QuadeRex
{
public class WheelAnimFactory {
	public static WheelAnimation CreateAnim(AnimationStep anim, WheelSpinner.SpinResultData result)
	{
		WheelAnimation pAnim;
		switch(anim.type)
		{
		case ConfigKeys.ANIM_TYPE_INTERP_FOR_DURATION:
			pAnim = new WheelAnimInterpolateRotateForDuration(anim);
			break;
		case ConfigKeys.ANIM_TYPE_ROTATE_FOR_DURATION:
			pAnim = new WheelAnimRotateForDuration(anim);
			break;
		case ConfigKeys.ANIM_TYPE_ROTATE_TO_TARGET:
			pAnim = new WheelAnimRotateToTarget(anim, result);
			break;
		case ConfigKeys.ANIM_TYPE_INTERP_TO_TARGET:
			pAnim = new WheelAnimInterpolateRotateToTarget(anim, result);
			break;
		case ConfigKeys.ANIM_TYPE_EASE_OUT_TO_TARGET:
			pAnim = new WheelAnimEaseOutToTarget(anim, result);
			break;
		// Unknown type keys give null, which SpinWheel skips, so that step is dropped from the
		// sequence.
		default:
			pAnim = null;
			break;
		}
		return pAnim;
	}
}
}
