using UnityEngine;

namespace QuadeRex
{
	/// <summary>
	/// The pointer at the top of the wheel. Each time the spinning wheel carries another wedge
	/// boundary past it, it flicks aside by FlickAngle and swings back to rest.
	/// </summary>
	public class WheelTicker : MonoBehaviour
	{
		[SerializeField] float FlickAngle = 20f;
		[SerializeField] float ReturnSpeed = 240f;

		WheelSpinner spinner;
		int lastWedge = -1;
		float angle;
		float restAngle;

		void Start()
		{
			spinner = transform.parent.GetComponentInChildren<WheelSpinner>();
			restAngle = transform.localEulerAngles.z;
		}

		void LateUpdate()
		{
			int wedgeCount = spinner ? spinner.GetComponentsInChildren<WheelWedge>().Length : 0;
			if (wedgeCount > 0)
			{
				int wedge = Mathf.FloorToInt(spinner.transform.localEulerAngles.z / (360f / wedgeCount));
				if (lastWedge >= 0 && wedge != lastWedge)
				{
					angle = FlickAngle;
				}
				lastWedge = wedge;
			}

			angle = Mathf.MoveTowards(angle, 0f, ReturnSpeed * Time.deltaTime);
			transform.localEulerAngles = new Vector3(0f, 0f, restAngle + angle);
		}
	}
}
