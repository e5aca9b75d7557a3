/*
 * Rotates the wheel toward a target angle in two phases. It turns at the constant initial speed
 * until the remaining angle falls inside an estimated braking distance. Then it switches to a
 * speed shaped by a chosen ease-out curve over the share of that distance covered, and ends by
 * returning exactly the angle left. The braking distance is estimated once, at construction, by
 * simulating the curve over the minimum duration in 19 ms frames, and is capped at 330 degrees.
 * Update returns the degrees to turn this frame from the elapsed milliseconds and the current
 * rotation.
 */
using System;
using UnityEngine;

namespace QuadeRex 
{
    public class WheelAnimEaseOutToTarget : WheelAnimRotateToTarget 
    {
        /// <summary>
        /// Braking distance in degrees, always non-negative and at most 330.
        /// </summary>
        private float m_fMinimumRotationDistance = 0.0f;
        private bool m_bEaseOut = false;
        /// <summary>
        /// Remaining angle when easing began; it is the denominator of the ease progress.
        /// </summary>
        private float m_fRotationToTargetAtEaseStart = 0.0f;
        
        /// <summary>
        /// Bounds for the curve's output. The share of the speed delta never drops below 0.1 and
        /// never exceeds 1.
        /// </summary>
        private float m_fMinSpeedMult = 0.1f;
        private float m_fMaxSpeedMult = 1.0f;

        protected float m_fSpeedFinal;
        protected float m_fSpeedInitial;
        protected float m_fSpeedDelta;
        private WheelAnimation.InterpolationDelegate m_interpFunction;
        
        /// <summary>
        /// The curve must be chosen before InterpInit, because the braking estimate calls it.
        /// </summary>
        public WheelAnimEaseOutToTarget(AnimationStep config, WheelSpinner.SpinResultData result) : base(config, result) 
        {
            m_interpFunction = GetInterpFunctionFromString(config.interpolationType);
            InterpInit(config);
        }
        
        protected void InterpInit(AnimationStep config) 
        {
            Init(config);
            
            m_fSpeedFinal = Math.Abs(config.speedFinal);
            m_fSpeedInitial = Math.Abs(config.speedInitial);
            // Negative when the final speed is lower than the initial speed.
            m_fSpeedDelta = m_fSpeedFinal - m_fSpeedInitial;

            // The estimate carries the direction's sign (negative when clockwise), so only its
            // magnitude is kept.
            m_fMinimumRotationDistance = Math.Abs(EstimateMinimumRotation());
            if (m_fMinimumRotationDistance > 330f)
            {
                m_fMinimumRotationDistance = 330f;
            }
        }
        
        public override float Update(int deltaT, float curRotation) 
        {
            if (m_bFirstUpdate) 
            {
                if (m_bUseCurrentAsTarget) 
                {
                    m_fRotationTarget += curRotation;
                }

                // With no initial speed or no braking distance, easing starts on the first frame.
                if (m_fSpeedInitial == 0.0f || m_fMinimumRotationDistance <= 0.0f) 
                {
                    m_bEaseOut = true;
                    m_fRotationToTargetAtEaseStart = GetRotationToTarget(curRotation);
                }
                
                m_bFirstUpdate = false;
            }

            m_iTime += deltaT;
            m_fRotationToTarget = GetRotationToTarget(curRotation);

            if (m_bEaseOut) 
            {
                // Example: 300 degrees left at the start of easing and 75 left now gives a
                // progress of 0.75.
                float progress = 1.0f - (m_fRotationToTarget / m_fRotationToTargetAtEaseStart);
                // Curve output: at progress 0.5, linear gives 0.5, quadratic 0.25 and cubic 0.125
                // of the delta. Quadratic at 0.9 gives 0.01, which is raised to 0.1.
                float rotation = (m_fSpeedInitial + m_interpFunction(m_fSpeedDelta, progress)) * GetFrameScalar(deltaT);

                // When this frame's step would reach or pass the target, the exact remaining angle
                // is returned, signed for direction, so the wheel stops on the target.
                if (Math.Abs(rotation) >= m_fRotationToTarget) 
                {
                    m_bComplete = true;
                    return m_fRotationToTarget * GetDirectionScalar();
                }
                
                return rotation;
            } 
            
            // Easing takes effect from the next call; this frame still moves at the initial speed.
            if (m_fMinimumRotationDistance > m_fRotationToTarget) 
            {
                m_bEaseOut = true;
                m_fRotationToTargetAtEaseStart = m_fRotationToTarget;
            }
            
            // Example: 540 degrees per second over a 20 ms frame, turning clockwise, gives -10.8.
            return m_fSpeedInitial * GetFrameScalar(deltaT);
        }
        
        private float ReverseLinearInterp(float speed, float progress) 
        {
            return speed * CapSpeedMult(1.0f - progress);
        }
        
        private float QuadraticOutInterp(float speed, float progress) 
        {
            return speed * CapSpeedMult((1.0f - progress) * (1.0f - progress));
        }
        
        private float CubicOutInterp(float speed, float progress) 
        {
            return speed * CapSpeedMult((1.0f - progress) * (1.0f - progress) * (1.0f - progress));
        }
        
        private float CapSpeedMult(float mult) 
        {
            if (mult > m_fMaxSpeedMult) 
            {
                mult = m_fMaxSpeedMult;
            } 
            else if (mult < m_fMinSpeedMult) 
            {
                mult = m_fMinSpeedMult;
            }
            
            return mult;
        }
        
        private WheelAnimation.InterpolationDelegate GetInterpFunctionFromString(System.Object interpType) 
        {
            string interpString = interpType as string;

            if (interpString != null) 
            {
                switch (interpString) 
                {
                    case ConfigKeys.INTERP_TYPE_CUBIC_OUT:
                        return new WheelAnimation.InterpolationDelegate(CubicOutInterp);

                    case ConfigKeys.INTERP_TYPE_QUAD_OUT:
                        return new WheelAnimation.InterpolationDelegate(QuadraticOutInterp);

                    case ConfigKeys.INTERP_TYPE_LINEAR_OUT:
                    default:
                        return new WheelAnimation.InterpolationDelegate(ReverseLinearInterp); // default to linear
                }
            }

            return new WheelAnimation.InterpolationDelegate(ReverseLinearInterp); // default to linear
        }
        
        // time in milliseconds
        private static readonly int iEstimatedFrameLength = 19;
        
        private float EstimateMinimumRotation() 
        {
            float rotation = 0;
            // Example: a 2000 ms minimum gives 2000 / 19 + 1 = 106 simulated frames, with progress
            // running from 0 to just under 1.
            long numIterations = m_lMinDuration / iEstimatedFrameLength + 1;

            for (long i = 0 ; i < numIterations ; i++) 
            {
                rotation += ((m_fSpeedInitial + m_interpFunction(m_fSpeedDelta, i / (float) numIterations)) 
                    * GetFrameScalar(iEstimatedFrameLength));
            }
            
            return rotation;
        }
    }
}
