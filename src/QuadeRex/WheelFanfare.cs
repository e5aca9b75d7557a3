using UnityEngine;
using DoozyUI;
using TMPro;

namespace QuadeRex
{
	/// <summary>
	/// Class handling display of the wheel's fanfare
	/// </summary>
	public class WheelFanfare : MonoBehaviour
	{
		[SerializeField]
		protected UIElement FanfareUI;
		[SerializeField]
		protected TextMeshProUGUI FanfareText;

		[SerializeField]
		protected string FanfareSFXDefault;
		[SerializeField]
		protected string FanfareSFXBigWin;

		public void ShowFanfare()
		{
			FanfareUI.Show(false);
		}

		public void HideFanfare()
		{
			FanfareUI.Hide(false);
		}

		/// <summary>
		/// Sets the fanfare event to play when showing. Is called from callbacks 
		/// registered on the wheel.
		/// </summary>
		/// <param name="isbigwin">If set to <c>true</c> isbigwin.</param>
		/// <param name="text">Text.</param>
		public void SetFanfareEvent(bool isbigwin, string text)
		{
			FanfareUI.inAnimationsSoundAtStart = isbigwin ? FanfareSFXBigWin : FanfareSFXDefault;
			FanfareText.text = text;
		}
	}
}
