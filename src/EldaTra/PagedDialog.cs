/*
 * Turns a dialog into a set of content pages, one instantiated object per prefab, all placed under
 * the body parent. The sibling Pagination component holds the page count and current page and
 * raises OnPageChange. That event swaps which pages are active and refreshes the cancel and
 * confirm buttons. Pages are built once in Awake, and each enable resets the dialog to the first
 * page. The paginator is shown and subscribed only while there are two or more pages, and AddPage,
 * RemovePageAt and Clear keep its count and subscription in step with the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EldaTra {
    /// <summary>
    /// A dialog that is really a collection of dialog pages. Must have a paginator attached.
    /// </summary>
    [RequireComponent(typeof(Pagination))]
    public class PagedDialog : Dialog {
        /// <summary>
        /// ON_LAST_PAGE_ONLY hides cancel and confirm until the paginator reports the last page, so
        /// the user must reach the end before dismissing.
        /// </summary>
        private enum DismissButtonsDisplayBehavior {
            ON_ALL_PAGES,
            ON_LAST_PAGE_ONLY
        }

        public enum SetPageResult {
            PAGE_SET,
            PAGE_NOT_SET
        }

        /// <summary>
        /// Each prefab becomes one page in Awake, in array order; later page changes do not touch
        /// this array.
        /// </summary>
        [SerializeField]
        private GameObject[] PagePrefabs;

        /// <summary>
        /// Dictates whether dismiss buttons are shown on all pages or only on the last page.
        /// </summary>
        [SerializeField]
        private DismissButtonsDisplayBehavior ShowDismissButtons;

        // use to toggle active state of pages for swipeable diailog
        [SerializeField]
        private bool isSwipeableDialog = false;

        protected Pagination Pagination;

        /// <summary>
        /// Holds the instantiated pages, indexed to match the paginator's page numbers; entries are
        /// destroyed when replaced or removed.
        /// </summary>
        protected List<GameObject> Pages;

        protected override void Awake() {
            // Returns early if Awake already ran, so the prefabs are instantiated only once.
            if (AwakeCalled) {
                return;
            }

            base.Awake();

            Pagination = GetComponent<Pagination>();
            // Chained assignment: the paginator gets the prefab count, and the same value sizes
            // the list.
            int numPages = Pagination.PageCount = PagePrefabs.Length;
            Pages = new List<GameObject>(numPages);

            // Pages start inactive; OnEnable decides which ones to show.
            Array.ForEach(PagePrefabs, p => AddPageIgnoringPagination(p));
        }

        protected override void OnEnable() {
            base.OnEnable();

            // Every enable resets to the first page. For a swipeable dialog with pages [A, B, C],
            // A and B become active and C stays hidden.
            Pages.ForEach(p => p.SetActive(false));

            if (Pages.Count > 0) {
                Pages[0].SetActive(true);
                // enable active state for current page and NEXT page if dialog is swipeable
                if (isSwipeableDialog && Pages.Count > 1) {
                    Pages[1].SetActive(true);
                }
            }

            // A single page needs no paging controls, so the paginator is hidden and no handler is
            // attached.
            if (Pages.Count > 1) {
                Pagination.Show();
                Pagination.OnPageChange += SwapDialogContent;
            } else {
                Pagination.Hide();
            }

            UpdateDismissButtons();
        }

        protected override void OnDisable() {
            // Removing a handler that was never added does nothing for C# events, so this also
            // runs unchanged for single-page dialogs.
            Pagination.OnPageChange -= SwapDialogContent;

            base.OnDisable();
        }

        /// <summary>
        /// Called by Pagination with the old and new indices. Only those two pages change, so a
        /// swipeable dialog's extra active page is left as it is.
        /// </summary>
        protected void SwapDialogContent(int pageFrom, int pageTo) {
            Pages[pageFrom].SetActive(false);
            Pages[pageTo].SetActive(true);

            UpdateDismissButtons();
        }

        protected void UpdateDismissButtons() {
            // With ON_ALL_PAGES the buttons always show. With ON_LAST_PAGE_ONLY they are hidden on
            // page 2 of 3 and shown on page 3 of 3.
            if (ShowDismissButtons == DismissButtonsDisplayBehavior.ON_LAST_PAGE_ONLY &&
                !Pagination.ShowingLastPage) {
                DisableDismissButtons();
            } else {
                EnableDismissButtons();
            }
        }

        private void DisableDismissButtons() {
            if (CancelButton != null) {
                CancelButton.gameObject.SetActive(false);
            }

            if (ConfirmButton != null) {
                ConfirmButton.gameObject.SetActive(false);
            }
        }

        private void EnableDismissButtons() {
            if (CancelButton != null) {
                CancelButton.gameObject.SetActive(true);
            }

            if (ConfirmButton != null) {
                ConfirmButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The number of pages in the PagedDialog.
        /// </summary>
        public int PageCount {
            get { return Pages.Count; }
        }

        /// <summary>
        /// Updates an existing page with a new content prefab.
        /// Will only update a page if it exists and will gracefully fail if not.
        /// </summary>
        /// <param name="page">Page index to update.</param>
        /// <param name="prefab">Dialog content prefab to apply to the page on the dialog.</param>
        /// <returns>SetPageResult indicating success or failure.</returns>
        public SetPageResult SetPage(int page, GameObject prefab) {
            // Rejects out-of-range indices instead of throwing; with 3 pages, only 0, 1 and 2 are
            // accepted.
            if (page < 0 || page >= PageCount) {
                return SetPageResult.PAGE_NOT_SET;
            }

            GameObject oldPage = Pages[page];
            // The list entry is replaced before the old object is destroyed, so the list never
            // refers to a destroyed page.
            GameObject newPage = Pages[page] = InstantiateAndPosition(prefab, BodyParent);

            if (oldPage != null) {
                // The replacement takes the old page's own active flag, so a visible page stays
                // visible and a hidden one stays hidden.
                newPage.SetActive(oldPage.activeSelf);
                Destroy(oldPage);
            }

            return SetPageResult.PAGE_SET;
        }

        /// <summary>
        /// Adds a page to the paged dialog.
        /// If this changes the number of pages in the dialog to 2 it turns on
        /// the paginator. If there was already 2 or more pages it has no paginator
        /// update.
        /// </summary>
        /// <param name="prefab">Dialog content prefab to apply to the new page.</param>
        public void AddPage(GameObject prefab) {
            // The count is taken before adding, because only the step from 1 page to 2 shows the
            // paginator and subscribes. Going from 0 to 1 leaves it hidden, and from 2 or more no
            // second handler is added.
            int numPages = Pages.Count;

            AddPageIgnoringPagination(prefab);

            // Set after the add so the paginator's count matches the list.
            Pagination.PageCount = PageCount;

            if (numPages == 1) {
                Pagination.Show();
                Pagination.OnPageChange += SwapDialogContent;
            }

            // A first page added while the dialog shows is shown at once, as OnEnable would.
            if (numPages == 0 && isActiveAndEnabled) {
                Pages[0].SetActive(true);
                UpdateDismissButtons();
            }
        }

        private void AddPageIgnoringPagination(GameObject prefab) {
            GameObject content = InstantiateAndPosition(prefab, BodyParent);
            content.SetActive(false);

            Pages.Add(content);
        }

        /// <summary>
        /// Removes a page to the paged dialog.
        /// If this changes the number of pages in the dialog to 1 it turns off
        /// the paginator. If there was already 1 page it has no paginator update.
        /// </summary>
        /// <param name="page">Page index to remove.</param>
        public void RemovePageAt(int page) {
            if (page >= 0 && page < PageCount) {
                GameObject pageContent = Pages[page];
                // Compared before the new count, which pulls a removed last page's index back.
                bool removedCurrent = page == Pagination.CurrentPage;

                // If the removed page was the current one, the paginator is asked to move on with
                // Next while the page is still listed, so the handler hides it and shows the next.
                if (removedCurrent) {
                    Pagination.Next();
                }

                Pages.RemoveAt(page);
                // The pages after the removed one, the current one among them, move down a slot.
                if (page < Pagination.CurrentPage) {
                    Pagination.CurrentPage--;
                }

                Pagination.PageCount = PageCount;

                // Dropping to one page hides the paginator and detaches the handler, mirroring
                // AddPage's step from 1 to 2. The one page left is the last, so the dismiss
                // buttons show.
                if (PageCount == 1) {
                    Pagination.Hide();
                    Pagination.OnPageChange -= SwapDialogContent;
                    UpdateDismissButtons();
                }

                // Destroyed last, after the list and the paginator no longer count it.
                Destroy(pageContent);
            }
        }

        /// <summary>
        /// Hides the paginator and deletes any page content.
        /// </summary>
        public void Clear() {
            // Leaves zero pages and no handler; afterwards AddPage shows the paginator again only
            // when the count goes from 1 to 2.
            Pagination.Hide();

            Pages.ForEach(p => Destroy(p));
            Pages.Clear();

            Pagination.PageCount = 0;
            Pagination.OnPageChange -= SwapDialogContent;
        }
    }
}
