using UnityEngine;
using TMPro;

namespace QuadeRex
{
	/// <summary>
	/// Wheel wedge. Class that is responsible for the Wedge display on the wheel. 
	/// It will dispatch the breaking up of each wedge based on a linked sprite graphic
	/// </summary>
	public class WheelWedge: MonoBehaviour
	{
		[SerializeField]
		protected Transform wedgeObj;
		[SerializeField]
		protected Transform wedgePeg;

		[SerializeField]
		private TextMeshProUGUI wedgeText;
		[SerializeField]
		private Sprite[] WedgeSpritesRef;		// available sprites we can display for Wedge
		private UnityEngine.UI.Image wedgeImage;

		public float RotationAroundWheel
		{
			get;
			protected set;
		}

		void Awake()
		{
			wedgeImage = wedgeObj.GetComponent<UnityEngine.UI.Image>();
		}

		/// <summary>
		/// Setups up wedge. We take in command to set up a particular sprite
		/// and value to display
		/// </summary>
		/// <param name="spriteIndex">Sprite index.</param>
		/// <param name="winAmount">Win amount.</param>
		public void SetupWedge(int spriteIndex, string winAmount)
		{
			wedgeImage.sprite = WedgeSpritesRef [spriteIndex];

			wedgeText.SetText(winAmount);
		}

		/// <summary>
		/// Dispatch this so that doesn't rotate with the rest of the parent
		/// this is needed so that we can align the sprite with the wheel on the last wedge.
		/// </summary>
		public void SetLastPeg()
		{
			Vector3 pegLocalPos = wedgePeg.transform.localPosition;
			wedgePeg.transform.SetParent(transform.parent,true);
			wedgePeg.transform.SetAsLastSibling();
			wedgePeg.transform.localScale = Vector3.one;
			wedgePeg.transform.localPosition = new Vector3(-pegLocalPos.x, pegLocalPos.y, 0);

		}

		/// <summary>
		/// Rotates the wedge around. Save Where we were in our rotation for later.
		/// </summary>
		/// <param name="point">Point.</param>
		/// <param name="axis">Axis.</param>
		/// <param name="angle">Angle.</param>
		public void RotateAround (Vector3 point, Vector3 axis, float angle)
		{
			RotationAroundWheel = angle;
			transform.RotateAround(point, axis, RotationAroundWheel);
		}
	}
}
