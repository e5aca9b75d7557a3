using UnityEngine;

namespace QuadeRex
{
public class WheelAnimFactory {
	public static WheelAnimation CreateAnim(AnimationStep anim, WheelSpinner.SpinResultData result)
	{
		WheelAnimation pAnim;
		switch(anim.type)
		{
		case "interpolateRotateForDuration":
			pAnim = new WheelAnimInterpolateRotateForDuration(anim);
			break;
		case "rotateForDuration":
			pAnim = new WheelAnimRotateForDuration(anim);
			break;
		case "rotateToTarget":
			pAnim = new WheelAnimRotateToTarget(anim, result);
			break;
		case "interpolateRotateToTarget":
			pAnim = new WheelAnimInterpolateRotateToTarget(anim, result);
			break;
		case "EaseOutToTarget":
			pAnim = new WheelAnimEaseOutToTarget(anim, result);
			break;
		default:
			pAnim = null;
			break;
		}
		return pAnim;
	}
}
}
