/*
 * Shows and hides the UI element on this object when loading code invokes two static delegates at
 * the start and end of a scene load. The hide is deferred by delayForHideEvent seconds so prefabs
 * still out of place are covered until they settle.
 */
using UnityEngine;
using QuadeRex;
using DoozyUI;

namespace QuadeRex
{
    public class LoadingScreenUI : MonoBehaviour
    {
        [Header("Useful for when scene is loaded, but some prefabs still out of place")]
        public float delayForHideEvent = 0.5f;
        protected UIElement thisUIElement;

        public static System.Action ShowLoadingScreenOnLoadingStartEvent;
        public static System.Action HideLoadingScreenOnLoadingFinishEvent;

        protected void Awake()
        {
            thisUIElement = GetComponent<UIElement>();
            gameObject.SetActive(true);
        }


        //custom event subscription
        protected void OnEnable()
        {
            ShowLoadingScreenOnLoadingStartEvent += ShowLoadingScreenOnLoadingStart;
            HideLoadingScreenOnLoadingFinishEvent += HideLoadingScreenOnLoadingFinish;
        }

        protected void OnDisable()
        {
            ShowLoadingScreenOnLoadingStartEvent -= ShowLoadingScreenOnLoadingStart;
            HideLoadingScreenOnLoadingFinishEvent -= HideLoadingScreenOnLoadingFinish;
        }

        //event calls
        void ShowLoadingScreenOnLoadingStart()
        {
            thisUIElement.Show(false);
        }

        void HideLoadingScreenOnLoadingFinish()
        {
            // Invoke looks the method up by its name, so renaming HideLoading stops the screen
            // from ever hiding.
            Invoke("HideLoading", delayForHideEvent);
        }

        void HideLoading()
        {
            thisUIElement.Hide(false);
        }
    }
    
}
