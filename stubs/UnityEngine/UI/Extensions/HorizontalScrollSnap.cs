// Stand-in for UI Extensions' HorizontalScrollSnap: pages are the children of the ScrollRect's content
// (or of this object), one current page, a page-change event; scene buttons call Next/PreviousScreen.
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions {
	public class HorizontalScrollSnap : MonoBehaviour {
		[System.Serializable] public class SelectionPageChangedEvent : UnityEvent<int> { }
		public SelectionPageChangedEvent OnSelectionPageChangedEvent = new SelectionPageChangedEvent();
		public int CurrentPage { get; private set; }

		Transform Container {
			get { ScrollRect r = GetComponent<ScrollRect>(); return r != null && r.content != null ? r.content : transform; }
		}
		public GameObject[] ChildObjects => Container.Cast<Transform>().Select(t => t.gameObject).ToArray();

		public void GoToScreen(int screenIndex) {
			int page = Mathf.Clamp(screenIndex, 0, Mathf.Max(0, Container.childCount - 1));
			if (page == CurrentPage) return;
			CurrentPage = page;
			OnSelectionPageChangedEvent.Invoke(page);
		}
		public void NextScreen() => GoToScreen(CurrentPage + 1);
		public void PreviousScreen() => GoToScreen(CurrentPage - 1);
	}
}
