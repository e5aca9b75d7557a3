using UnityEngine;

namespace QuadeRex
{
public class WheelAnimInterpolateRotateToTarget : WheelAnimRotateToTarget
{
	private float m_fInterpRotationDistance;
	private InterpolationDelegate m_interpFunction;

	private bool m_bEaseOut;
	private float m_fPreviousProgress = -1.0f;
	private float m_fNextRotation;
	private float m_fRotationToTargetAtEaseStart;

	private float m_fMinSpeedMult = 0.1f;
	private float m_fMaxSpeedMult = 1.0f;

	protected float m_fSpeedFinal;
	protected float m_fSpeedInitial;
	protected float m_fSpeedDelta = 1.0f;


	// for when we calc interp out distance before hand
	private static readonly int iEstimatedFrameLength = 19;// ms


	public WheelAnimInterpolateRotateToTarget(AnimationStep config, WheelSpinner.SpinResultData result) : 
		base(config, result)
	{
		m_interpFunction = GetInterpFunctionFromString(config.interpolationType);
		InterpInit(config);
		CalculateInterpRotationDistance();
	}
	protected void InterpInit(AnimationStep config)
	{
		m_fSpeedFinal = System.Math.Abs(config.speedFinal);
		m_fSpeedInitial = System.Math.Abs(config.speedInitial);
		m_fSpeedDelta = m_fSpeedFinal - m_fSpeedInitial;
	}

	public override float Update(int deltaT, float curRotation)
	{
		if (m_bFirstUpdate)
		{
			// don't wanna keep doing this so before updating the target rotation, 
			// we will set a flags that lets us know we can set the target rotation
			// before looking at the distance to our target
			if (m_bUseCurrentAsTarget) {
				// reset target rotation, as now if we are animating on the bg - 
				// we don't want it to extend beyond a full rotation, otherwise the
				// wheel will just over spin.
				// Since this is relative to the background, if we don't spin around only 360 degrees
				// we might hit our target on the background when we still have wheel moving along,
				// since the background animations are not dependant upon each other
				//
				// Important to note is that we don't want to update this on the first frame of update, 
				// but rather after we have gotten the current rotation
				m_fRotationTarget += curRotation;
			}
			m_bFirstUpdate = false;
		}

		m_iTime += deltaT;
		if (m_bEaseOut) {
			return GetSpeedRemaining(GetRotationToTarget(curRotation), deltaT);
		}
		else
		{
			m_fRotationToTarget = GetRotationToTarget(curRotation);
			if (m_fInterpRotationDistance > m_fRotationToTarget)
			{
				m_bEaseOut = true;
				m_fRotationToTargetAtEaseStart = m_fRotationToTarget;
			}
			return m_fSpeedInitial * GetFrameScalar(deltaT);
		}
	}


	protected override float GetSpeedRemaining (float rotationToTarget, int deltaT)
	{

		float progress = 1.0f - (rotationToTarget / m_fRotationToTargetAtEaseStart);
		if (m_fPreviousProgress > progress)
		{
			m_bComplete = true;
			return rotationToTarget * GetDirectionScalar();
		}
		m_fPreviousProgress = progress;
		m_fNextRotation = (m_fSpeedInitial +
			m_interpFunction (m_fSpeedDelta, progress)) * GetFrameScalar(deltaT);

		Debug.LogFormat ("WheelANimINterpolateRotateToTarget.GetSpeedRemaining()\n" +
		"NextRotation: {0}\n"+
		"SpeedInitial: {1}\n"+
		"SpeedFinal: {2}\n"+
		"SpeedDelta: {3}\n"+
		"FrameScalar: {4}\n"+
		"progress: {5}\n" +
		"RotationToTarget: {6}", 
		new object[] { m_fNextRotation, m_fSpeedInitial, m_fSpeedFinal, m_fSpeedDelta,
			GetFrameScalar(deltaT), progress, rotationToTarget });

		if (System.Math.Abs(m_fNextRotation) >= rotationToTarget)
		{
			m_bComplete = true;
			return (rotationToTarget * GetDirectionScalar());
		} else {
			return m_fNextRotation;
		}
	}

	private float ReverseLinearInterp(float speed, float progress)
	{
		return speed * CapSpeedMult(progress);
	}

	private float QuadraticOutInterp(float speed, float progress)
	{
		return speed * CapSpeedMult(progress * progress);
	}

	private float CubicOutInterp(float speed, float progress)
	{
		return speed * CapSpeedMult(
			progress * progress * progress);
	}

	private float CapSpeedMult(float mult)
	{
		if (mult > m_fMaxSpeedMult) {
			mult = m_fMaxSpeedMult;
		} else if (mult < m_fMinSpeedMult) {
			mult = m_fMinSpeedMult;
		}
		return mult;
	}

	private InterpolationDelegate GetInterpFunctionFromString(object interpType)
	{
		if (interpType is string)
		{
			switch((string)interpType)
			{
			case ConfigKeys.INTERP_TYPE_CUBIC_OUT:
				return CubicOutInterp;
			case ConfigKeys.INTERP_TYPE_QUAD_OUT:
				return QuadraticOutInterp;
			case ConfigKeys.INTERP_TYPE_LINEAR_OUT:
			default:
				return ReverseLinearInterp;
			}
		} 

		// default return
		return ReverseLinearInterp;
	}

	private void CalculateInterpRotationDistance()
	{
		// in preperation for this animation, lets calculate the distance we will 
		// travel during the entire interpolation duration and subtract it from our
		// final rotation destination, so we have that distance we travel before we have
		// normalized. In the update() method once our rotation distance at the current speed
		// gets longer than our distance to get to the target, we will switch to an easeout type
		// mode to get the wheel to a terminating point just in time
		m_fInterpRotationDistance = 0;
		long lFrameCount = m_lMinDuration / iEstimatedFrameLength;
		for (long i = 0; i < lFrameCount; ++i) {
			m_fInterpRotationDistance += (m_fSpeedInitial + 
				m_interpFunction(m_fSpeedDelta, (float)i/lFrameCount)) * 
				GetFrameScalar(iEstimatedFrameLength);
		}
		m_fInterpRotationDistance = System.Math.Abs(m_fInterpRotationDistance);
	}



}
}
