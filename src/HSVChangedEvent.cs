/*
 * UnityEvent type that passes three float values to its listeners.
 */
using UnityEngine.Events;
using UnityEngine;

public class HSVChangedEvent : UnityEvent<float, float, float> { }
