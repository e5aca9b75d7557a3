/*
 * Rotates the wheel for a fixed number of milliseconds while blending its speed from the step's
 * initial speed toward its final speed along a chosen curve. The constructor picks the curve from
 * the interpolation string, then Init and InterpInit store the base settings and the absolute
 * speeds. Each Update adds elapsed time, uses time over duration as progress, and scales the
 * curved speed by the frame scalar. Complete turns true once elapsed time reaches the duration.
 */
using UnityEngine;

namespace QuadeRex
{
public class WheelAnimInterpolateRotateForDuration : WheelAnimation
{
	private long m_lDuration = 1000;
	private InterpolationDelegate m_interpFunction;
	/// <summary>
	/// Curve multipliers are clamped to [0.01, 1], so at progress 0 the speed is already initial
	/// plus 1% of the delta.
	/// </summary>
	private float m_fMinSpeedMult = 0.01f;
	private float m_fMaxSpeedMult = 1.0f;

	protected float m_fSpeedFinal;
	protected float m_fSpeedInitial;
	protected float m_fSpeedDelta;



	public WheelAnimInterpolateRotateForDuration(AnimationStep config)
	{
		m_lDuration = config.duration;
		m_interpFunction = GetInterpFunctionFromString(config.interpolationType);
		Init(config);
		InterpInit(config);
	}
	protected void InterpInit(AnimationStep config)
	{
		// Signs are dropped, so with initial 1 and final 3 the delta is 2.
		m_fSpeedFinal = System.Math.Abs(config.speedFinal);
		m_fSpeedInitial = System.Math.Abs(config.speedInitial);
		m_fSpeedDelta = m_fSpeedFinal - m_fSpeedInitial;
	}

	public override bool Complete()
	{
		return (m_iTime >= m_lDuration);
	}

	public override float Update(int deltaT, float rotation)
	{
		m_iTime += deltaT;
		// Example: duration 1000, elapsed 500, quadratic curve gives 0.25 × 2 = 0.5, so the speed
		// is 1.5 before the frame scalar; progress past 1 clamps to 1.
		return (m_fSpeedInitial + m_interpFunction(m_fSpeedDelta, (float)m_iTime / m_lDuration)) * 
			GetFrameScalar(deltaT);
	}

	private float LinearInterp(float speed, float progress)
	{
		return speed * CapSpeedMult(progress);
	}
	private float ReverseLinearInterp(float speed, float progress)
	{
		return speed * CapSpeedMult(1.0f - progress);
	}

	private float QuadraticEaseIn(float speed, float progress)
	{
		return speed * CapSpeedMult(
			progress * progress);
	}
	private float QuadraticEaseOut(float speed, float progress)
	{
		return speed * CapSpeedMult(
			(1.0f - progress) * (1.0f - progress));
	}

	private float CubicEaseIn(float speed, float progress)
	{
		return speed * CapSpeedMult(
			(float)System.Math.Pow(progress, 3f));
	}
	private float CubicEaseOut(float speed, float progress)
	{
		return speed * CapSpeedMult(
			(float)System.Math.Pow((1.0f - progress), 3f));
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
		if (interpType != null)
		{
			if (interpType is string)
			{
				switch((string)interpType)
				{
				// Both quadratic keys select QuadraticEaseIn and both cubic keys select
				// CubicEaseIn; linear, unknown, non-string and null values fall back to
				// LinearInterp.
				case ConfigKeys.INTERP_TYPE_QUAD_IN:
				case ConfigKeys.INTERP_TYPE_QUAD_OUT:
					return QuadraticEaseIn;
				case ConfigKeys.INTERP_TYPE_CUBIC_IN:
				case ConfigKeys.INTERP_TYPE_CUBIC_OUT:
					return CubicEaseIn;
				case ConfigKeys.INTERP_TYPE_LINEAR_IN:
				case ConfigKeys.INTERP_TYPE_LINEAR_OUT:
				default:
					return LinearInterp;
				}
			}

		}

		return LinearInterp;
	}
}
}
