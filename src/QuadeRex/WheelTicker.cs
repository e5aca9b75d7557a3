using UnityEngine;

namespace QuadeRex
{
    /// <summary>
    /// The pointer at the top of the wheel.
    /// </summary>
    public class WheelTicker : MonoBehaviour
    {
    }
}
