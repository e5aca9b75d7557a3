/*
 * Spins at constant speed toward a target angle and stops on it. InitTarget sets the target from
 * the result's final rotation, a configured angle, or zero, each shifted by the offset. For the
 * "current" type, the first Update also adds the wheel's rotation. Each Update measures the angle
 * still to go in the spin direction. Once reaching it at full speed would take longer than the
 * time left in the minimum duration, GetSpeedRemaining takes over and ends on the last partial
 * step.
 */
using UnityEngine;

namespace QuadeRex
{
public class WheelAnimRotateToTarget : WheelAnimation
{
	protected float m_fRotationTarget;
	protected bool m_bComplete;
	protected long m_lMinDuration = 1000;
	protected bool m_bFirstUpdate = true;
	protected bool m_bUseCurrentAsTarget;

	protected float m_fRotationToTarget;
	protected int m_iTimeToTargetAtFullSpeed;


	protected float m_fRotationOffset;

	public WheelAnimRotateToTarget(AnimationStep config, WheelSpinner.SpinResultData result)
	{
		m_lMinDuration = config.duration;
		Init(config);
		InitTarget(config, result);
	}

	public override bool Complete()
	{
		return m_bComplete;
	}
	public override float Update(int deltaT, float curRotation)
	{
		if (m_bFirstUpdate && m_bUseCurrentAsTarget) {
			m_fRotationTarget += curRotation;
		}
		m_iTime += deltaT;
		m_fRotationToTarget = GetRotationToTarget(curRotation);
		m_iTimeToTargetAtFullSpeed = DurationAtFullSpeed(m_fRotationToTarget);
		m_bFirstUpdate = false;

		// Example: 90 degrees left at speed 3 gives 30000; with duration 1000 and 200 elapsed the
		// bound is 800, so stopping logic begins.
		if (m_iTimeToTargetAtFullSpeed > (m_lMinDuration - m_iTime)) {
			return GetSpeedRemaining (m_fRotationToTarget, deltaT);
		}

		return m_fSpeed * GetFrameScalar(deltaT);
	}

	protected virtual float GetSpeedRemaining (float rotationToTarget, int deltaT)
	{
		// When one more full step would overshoot, return exactly the remaining angle, signed by
		// direction, and mark complete.
		if (rotationToTarget < 
			System.Math.Abs((m_fSpeed * GetFrameScalar(deltaT)))) {
			m_bComplete = true;
			return GetDirectionScalar() * rotationToTarget;
		}
		return m_fSpeed * GetFrameScalar(deltaT);
	}

	protected void InitTarget(AnimationStep config, WheelSpinner.SpinResultData result)
	{
		m_fRotationOffset = config.roationOffset;

		switch(config.targetType.ToLower())
		{
		case ConfigKeys.TARGET_TYPE_END:
			m_fRotationTarget = OffsetRotation(result.FinalRotation, m_fRotationOffset);
			break;
		case ConfigKeys.TARGET_TYPE_DEGREES:
			m_fRotationTarget = OffsetRotation(config.targetRotation, m_fRotationOffset);
			break;
		case ConfigKeys.TARGET_TYPE_CURRENT:
			m_bUseCurrentAsTarget = true;
			m_fRotationTarget = 0 + m_fRotationOffset;
			break;
		case ConfigKeys.TARGET_TYPE_BEGIN:
		default:
			m_fRotationTarget = 0 + m_fRotationOffset;
			break;
		}
	}

	private float OffsetRotation(float rotation, float offset)
	{
		float retRotation = rotation + offset;
		// Wraps a single overshoot back into 0–360, e.g. 350 + 20 gives 10.
		if (retRotation > 360f) {
			retRotation -= 360f;
		} else if (retRotation < 0) {
			retRotation += 360f;
		}
		return retRotation;
	}



	protected int DurationAtFullSpeed (float rotationToTarget)
	{
		return (int)(rotationToTarget / m_fSpeed * 1000);
	}

	protected float GetRotationToTarget(float curRotation)
	{
		if (m_bClockwise) 
			return GetClockwiseRotation(curRotation, m_fRotationTarget);
		else 
			return GetCounterClockwiseRotation(curRotation, m_fRotationTarget);

	}

	private float GetClockwiseRotation(float fFrom, float fTo)
	{
		// Equal angles give a full 360 rather than 0.
		if (fTo > fFrom)
			return fTo - fFrom;
		else 
			return (360f - fFrom) + fTo;
	}

	private float GetCounterClockwiseRotation(float fFrom, float fTo)
	{
		// Counter-clockwise distance is the clockwise distance measured from target back to
		// current.
		return GetClockwiseRotation(fTo, fFrom);
	}

}
}
