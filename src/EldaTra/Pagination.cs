/*
 * Page bookkeeping for a PagedDialog: how many pages there are and which one shows. Next moves to
 * the following page, wrapping to the first after the last (so one page stays on itself), and
 * raises OnPageChange(from, to) so the dialog can swap page content. Show and Hide toggle the paging
 * controls (they cannot hide this GameObject, which is the dialog itself). Each enable starts on the
 * first page, as the dialog does.
 */
using System;
using UnityEngine;

namespace EldaTra {
    public class Pagination : MonoBehaviour {
        /// <summary>
        /// Root of the paging controls (its next button's click calls Next).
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

        public int CurrentPage { get; set; }

        public bool ShowingLastPage {
            get { return CurrentPage >= PageCount - 1; }
        }

        public void Next() {
            if (PageCount == 0) {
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

        private void OnEnable() {
            CurrentPage = 0;
        }
    }
}
