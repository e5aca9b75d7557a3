/*
 * Internal contract for scroll snaps to change or report the current page and toggle lerping;
 * NavigationMode chooses between automatic and manual navigation.
 */
namespace UnityEngine.UI.Extensions
{
    interface IScrollSnap
    {
        void ChangePage(int page);
        void SetLerp(bool value);
        int CurrentPage();
        void StartScreenChange();
    }

    public enum NavigationMode
    {
        Auto,
        Manual
    }
}
