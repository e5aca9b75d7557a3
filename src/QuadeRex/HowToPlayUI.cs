/*
 * How-to-play pager. A horizontal scroll snap holds the pages, and a label shows the current page
 * out of numPages. Each time the panel starts animating in, the page texts are refilled from the
 * current game type's data.
 */
using DoozyUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace QuadeRex {
	public class HowToPlayUI : BaseUI {
		
		[SerializeField]
		private GameObject ScrollListContentRef;
		[SerializeField]
		private ScrollRect scrollRect;
		[SerializeField]
		private TextMeshProUGUI textPageInfo;
		[SerializeField]
		private int numPages;

		private HorizontalScrollSnap myScrollList;

		protected override void Awake() {
			base.Awake();
			myScrollList = ScrollListContentRef.GetComponent<HorizontalScrollSnap>();
			SetPageText(myScrollList.CurrentPage+1);
			myUIElement.OnInAnimationsStart.AddListener(OnHelpTextUpdate);
		}

		void OnHelpTextUpdate() {
			HorizontalScrollSnap scrollSnap = scrollRect.GetComponent<HorizontalScrollSnap>();
			for(int i = 0; i < scrollSnap.ChildObjects.Length; i++)
				scrollSnap.ChildObjects[i].transform.localScale = Vector3.one;

			// Without a game type manager, or before its config has loaded, the pages keep their
			// existing text.
			MimeBex.GameTypeManager gameTypeManager = FindObjectOfType<MimeBex.GameTypeManager>();
			if(gameTypeManager == null)
				return;

			if(gameTypeManager.ConfigLoaded) {
				for(int i = 0; i < scrollSnap.ChildObjects.Length; i++) {
					string text = string.Empty;
					// Page 1 joins every help entry from index 1 up, while other pages take the
					// entry with their own index; with 4 help pages, page 1 shows entries 1, 2 and
					// 3.
					if(i == 1) {
						for(int j = 1; j < gameTypeManager.GetCurrentGameTypeData().NumHowToPlayPages; j++)
							text += gameTypeManager.GetCurrentGameTypeData().GetHowToPlayText(j);
					} else {
						text = gameTypeManager.GetCurrentGameTypeData().GetHowToPlayText(i);
					}

					var textBox = scrollSnap.ChildObjects[i].GetComponentInChildren<TextMeshProUGUI>();
					if(text != null)
						textBox.text = text;
				}
			}
		}

		public void OnHelpPageChanged() {
			// CurrentPage counts from zero, hence the +1 for display and logging.
			int page = myScrollList.CurrentPage + 1;
			SetPageText(page);
			AnalyticsController.instance.LogMenuEvent("Page "+page.ToString(), "How to Play UI");
		}

		void SetPageText(int page)
		{
			textPageInfo.SetText(page.ToString() + "/" + numPages);
		}

		public void OnButtonClose_Click() {
			AnalyticsController.instance.LogMenuEvent("Close Menu", "How to Play UI");
		}
	}
}
