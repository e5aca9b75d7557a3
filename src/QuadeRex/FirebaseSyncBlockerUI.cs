/*
 * Blocking overlay driven by three static events. ShowBlockerEvent shows it instantly,
 * ShowBlockerEventWithParams only replaces its status text, and HideBlockerEvent hides it after
 * the given delay in seconds. The handlers are attached in Start and detached in OnDestroy, so the
 * panel only responds once Start has run.
 */
using System;
using TMPro;
using UnityEngine;

namespace QuadeRex {
	public class FirebaseSyncBlockerUI : BaseUI {
		public static Action ShowBlockerEvent;
		public static Action<string> ShowBlockerEventWithParams;
		public static Action<float> HideBlockerEvent;

		[SerializeField]
		protected TextMeshProUGUI _LoadingText;

		protected void Start(){
			ShowBlockerEvent += ShowBlocker;
			HideBlockerEvent += HideBlocker;
			ShowBlockerEventWithParams += UpdateState;
		}

		protected void OnDestroy(){
			ShowBlockerEvent -= ShowBlocker;
			HideBlockerEvent -= HideBlocker;
			ShowBlockerEventWithParams -= UpdateState;
		}

		public void ShowBlocker(){
			myUIElement.Show(true);
		}

		public void HideBlocker(float timer = 0.0f){
			Invoke("HideElement", timer);
		}

		public void UpdateState(string state){
			_LoadingText.text = state;
		}

		protected void HideElement(){
			Hide();
		}

	}
}
