/*
 * Orbits the object around the world vertical axis through the origin at speed degrees per second,
 * keeping its starting distance and height.
 */
using UnityEngine;

public class Rotating : MonoBehaviour
{
    Vector3 startPosition;
    float t;
    public float speed = 10f;

    void Start()
    {
        startPosition = transform.position;
    }

    void Update()
    {
        t += Time.deltaTime;
        transform.position = Quaternion.AngleAxis(speed * t, Vector3.up) * startPosition;
    }
}
