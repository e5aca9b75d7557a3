/*
 * Page bookkeeping for a PagedDialog: how many pages there are and which one shows. Next moves to
 * the following page, wrapping to the first after the last, and raises OnPageChange(from, to) so
 * the dialog can swap page content. Show and Hide toggle the paging controls (they cannot hide this
 * GameObject, which is the dialog itself). Disabling resets to the first page, matching the
 * dialog, which opens on its first page at every enable.
 */
using System;
using UnityEngine;

namespace EldaTra {
    public class Pagination : MonoBehaviour {
        /// <summary>
        /// Root of the paging controls (page indicator, next button).
        /// </summary>
        [SerializeField]
        private GameObject Controls;

        public event Action<int, int> OnPageChange;

        private int pageCount;

        /// <summary>
        /// Setting a smaller count keeps CurrentPage in range.
        /// </summary>
        public int PageCount {
            get { return pageCount; }
            set {
                pageCount = Math.Max(0, value);
                CurrentPage = Math.Min(CurrentPage, Math.Max(0, pageCount - 1));
            }
        }

        public int CurrentPage { get; private set; }

        public bool ShowingLastPage {
            get { return CurrentPage >= PageCount - 1; }
        }

        public void Next() {
            if (PageCount < 2) {
                return;
            }

            int from = CurrentPage;
            CurrentPage = (CurrentPage + 1) % PageCount;

            if (OnPageChange != null) {
                OnPageChange(from, CurrentPage);
            }
        }

        public void Show() {
            if (Controls != null) {
                Controls.SetActive(true);
            }
        }

        public void Hide() {
            if (Controls != null) {
                Controls.SetActive(false);
            }
        }

        private void OnDisable() {
            CurrentPage = 0;
        }
    }
}
