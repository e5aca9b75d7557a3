/*
 * Serializable pairing of an aspect ratio, 16:9 by default, with a grid scale and position.
 */
using UnityEngine;

[System.Serializable]
public class ScaleObject
{
    public int AspectWidth = 16;
    public int AspectHeight = 9;
    public Vector3 GridScale = Vector3.one;
    public Vector3 GridPosition = Vector3.zero;


}
