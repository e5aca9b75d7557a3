using System;
using UnityEngine;

namespace QuadeRex 
{
    public abstract class WheelAnimation 
    {
        public delegate float InterpolationDelegate (float speed, float progress);

        protected float m_fSpeed = 540f; // 1.5 rotations per second
        protected bool m_bClockwise = true;
        protected int m_iTime = 0;

        public bool PlayWheelStopAudio { get; protected set; }

        /// <summary>
        /// Checks if the animation is complete
        /// </summary>
        /// <returns></returns>
        public abstract bool Complete();

        /// <summary>
        /// Updates the animation
        /// </summary>
        /// <returns>The amount to rotate in degrees</returns>
        /// <param name="deltaT"> delta t </param>
        public abstract float Update(int deltaT, float rotation);

        protected void Init(AnimationStep config) 
        {
            m_fSpeed = Math.Abs(config.speed);
            m_bClockwise = config.clockwise;
            PlayWheelStopAudio = config.playWheelStopAudio;
            m_iTime = 0;
        }
        
        protected float GetFrameScalar(int deltaT) 
        {
            return GetDirectionScalar() * deltaT / 1000f;
        }
        
        protected float GetDirectionScalar() 
        {
            return m_bClockwise ? -1 : 1;
        }
    }
}
