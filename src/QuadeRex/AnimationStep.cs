/*
 * Serializable settings for one wheel animation step, kept as plain public fields: speeds,
 * duration, direction, stop audio, interpolation and target values, with the type and
 * interpolation given as strings.
 */
using System;
using DG.Tweening;

namespace QuadeRex
{
    /// <summary>
    /// Animation step.
    /// </summary>
    [Serializable]
    public struct AnimationStep
    {
        public string type;
        public float speedInitial;
        public float speedFinal;
        public float speed;
        public int duration;
        public bool clockwise;
        public bool playWheelStopAudio;
        public string interpolationType;
        public string targetType;
        public float roationOffset;
        public float targetRotation;
    }
}
