using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QuadeRex
{
	/// <summary>
	/// One bulb on the wheel rim. LightOn lights it fully and lets it fade out over FadeTime, so
	/// LightAnimator only has to light the next bulb; LightOff puts it out at once.
	/// </summary>
	public class WheelLight : MonoBehaviour
	{
		[SerializeField] Image LightImage;

		public float FadeTime = 0.5f;

		void Awake()
		{
			if (!LightImage)
			{
				LightImage = GetComponent<Image>();
			}
			SetBrightness(0f);
		}

		public void LightOn()
		{
			StopAllCoroutines();
			SetBrightness(1f);
			StartCoroutine(FadeOut());
		}

		public void LightOff()
		{
			StopAllCoroutines();
			SetBrightness(0f);
		}

		IEnumerator FadeOut()
		{
			float time = 0f;
			while (time < FadeTime)
			{
				yield return null;
				time += Time.deltaTime;
				SetBrightness(1f - time / FadeTime);
			}
			SetBrightness(0f);
		}

		void SetBrightness(float alpha)
		{
			Color color = LightImage.color;
			color.a = Mathf.Clamp01(alpha);
			LightImage.color = color;
		}
	}
}
