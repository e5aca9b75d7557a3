/*
 * Serializable UnityEvent carrying a Color, so listeners can be wired in the inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class ColorChangedEvent : UnityEvent<Color> { }
