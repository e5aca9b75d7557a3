/*
 * Serializable wheel setup: an animation type name, its steps and its wedges.
 */
using System;
using UnityEngine;

namespace QuadeRex
{
    [Serializable]
    public struct WheelConfig
    {
        public string animationType;
        public AnimationStep[] animation;
        public WedgeData[] wedges;
    }
}
