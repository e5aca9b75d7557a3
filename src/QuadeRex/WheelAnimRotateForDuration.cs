/*
 * Spins at the step's constant speed, scaled per frame, until elapsed milliseconds reach the
 * configured duration.
 */
using UnityEngine;

namespace QuadeRex
{
public class WheelAnimRotateForDuration : WheelAnimation
{
	private long m_lDuration = 1000;



	public WheelAnimRotateForDuration(AnimationStep config)
	{
		m_lDuration = config.duration;
		Init(config);
	}

	public override bool Complete()
	{
		return (m_iTime >= m_lDuration);
	}

	public override float Update(int deltaT, float rotation)
	{
		m_iTime += deltaT;
		return GetFrameScalar(deltaT) * m_fSpeed;
	}
}
}
