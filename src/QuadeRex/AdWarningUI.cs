/*
 * Shows a short warning before each ad. While enabled it listens for AdManager.ShowAdBreak and
 * then runs two coroutines at once. One shows the panel, fires AdManager.ShowAd after WarningTime
 * and hides the panel half a WarningTime later (at 1.75 s and 2.625 s with the default). The other
 * types out the warning text over about half of WarningTime.
 */
using System;
using System.Collections;
using DoozyUI;
using TMPro;
using UnityEngine;

namespace QuadeRex {
	public class AdWarningUI : BaseUI {
		public static Action ShowAdBreak;
		
		public float WarningTime = 1.75f;
		public static string WarningText => GameConstants.AdWarningText;

		public TextMeshProUGUI WarningTextComp;

		protected void OnEnable(){
			AdManager.ShowAdBreak += ShowAdWarning;
			WarningTextComp.text = WarningText;
		}

		protected void OnDisable(){
			AdManager.ShowAdBreak -= ShowAdWarning;
		}

		private void RevealTextTest(){
			ShowAdWarning();
		}

		protected void ShowAdWarning(){
			StartCoroutine(ShowAdWarningSeq());
			StartCoroutine(RevealText());
		}

		protected IEnumerator ShowAdWarningSeq(){
			myUIElement.Show(false);
			yield return new WaitForSeconds(WarningTime);
			AdManager.ShowAd?.Invoke();
			yield return new WaitForSeconds(WarningTime/2f);
			myUIElement.Hide(false);
		}

		protected IEnumerator RevealText(){
			WarningTextComp.ForceMeshUpdate();

			int totalVisibleCharacters = WarningTextComp.textInfo.characterCount;
			
			int counter = 0;
			int visibleCount = 0;

			bool isProcessing = true;

			while(isProcessing){
				// The modulo keeps the count within 0..total, and the loop ends on the step where
				// every character is shown.
				visibleCount = counter % (totalVisibleCharacters + 1);

				WarningTextComp.maxVisibleCharacters = visibleCount;

				if(visibleCount >= totalVisibleCharacters){
					isProcessing = false;
				}
				counter += 1;

				yield return new WaitForSeconds(WarningTime/totalVisibleCharacters/2f);
			}

		}
	}
}
