/*
 * A configurable pop-up that builds its close, cancel and confirm buttons and its header and body
 * content from prefabs the first time Awake runs, and optionally shows a dimming shade. Button
 * clicks route to Cancel or Confirm, which raise C# events and inspector UnityEvents and then pass
 * the request to the required BaseDialogAnimator. DisableDialog raises the close notifications and
 * deactivates the object. Every enable replays the open animation through AnimationOnEnable and
 * raises OnOpening.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

namespace EldaTra
{
    [RequireComponent(typeof(BaseDialogAnimator))]
    public class Dialog : MonoBehaviour
    {
        [SerializeField]
        private Image Shade;
        [SerializeField]
        private Transform CloseButtonAnchor;
        [SerializeField]
        private Button CloseButtonPrefab;

        [SerializeField]
        private Transform CancelButtonAnchor;
        [SerializeField]
        private Button CancelButtonPrefab;

        [SerializeField]
        private Transform ConfirmButtonAnchor;
        [SerializeField]
        private Button ConfirmButtonPrefab;

        /// <summary>
        /// Applied to Shade.enabled once, in Awake.
        /// </summary>
        [SerializeField]
        private bool ShowShade;

        [Serializable]
        public class DialogEvent : UnityEvent { }
        [SerializeField]
        private DialogEvent m_OnConfirm = new DialogEvent();
        [SerializeField]
        private DialogEvent m_OnCancel = new DialogEvent(); 
        [SerializeField]
        private DialogEvent m_OnClose = new DialogEvent();

        [SerializeField]
        private GameObject HeaderPrefab;
        [SerializeField]
        private Transform HeaderParent;

        [SerializeField]
        private GameObject BodyPrefab;
        [SerializeField]
        protected Transform BodyParent;

        protected Button CancelButton;
        protected Button ConfirmButton;

        private BaseDialogAnimator m_anim;
        /// <summary>
        /// Caches the animator on first access. RequireComponent ensures the component exists on
        /// this GameObject.
        /// </summary>
        public BaseDialogAnimator Anim
        {
            get
            {
                if(m_anim == null)
                {
                    m_anim = GetComponent<BaseDialogAnimator>();
                }
                return m_anim;
            }
        }

        protected bool AwakeCalled = false;
        protected virtual void Awake()
        {
            // The guard stops a second call from instantiating the buttons and content a second
            // time.
            if(AwakeCalled)
            {
                return;
            }
            AwakeCalled = true;

            // With false, each instance keeps its prefab layout relative to its anchor rather than
            // its world placement.
            bool worldPositionStays = false;

            if (CloseButtonPrefab != null)
            {
                // The close button is wired to Cancel, so closing raises the same cancel events
                // and exit animation as the cancel button. m_OnClose fires only from
                // DisableDialog.
                Instantiate(CloseButtonPrefab, CloseButtonAnchor, worldPositionStays)
                    .onClick.AddListener(Cancel);
            }
            if(CancelButtonPrefab != null)
            {
                CancelButton = Instantiate(CancelButtonPrefab, CancelButtonAnchor, worldPositionStays);
                CancelButton.onClick.AddListener(Cancel);
            }
            if(ConfirmButtonPrefab != null)
            {
                ConfirmButton = Instantiate(ConfirmButtonPrefab, ConfirmButtonAnchor, worldPositionStays);
                ConfirmButton.onClick.AddListener(Confirm);
            }

            if(HeaderPrefab != null)
            {
                InstantiateAndPosition(HeaderPrefab, HeaderParent);
            }
            if(BodyPrefab != null)
            {
                InstantiateAndPosition(BodyPrefab, BodyParent);
            }

            Shade.enabled = ShowShade;
        }

        /// <summary>
        /// Places the instance exactly at its parent's origin with unit scale and no rotation,
        /// whatever transform the prefab had.
        /// </summary>
        protected GameObject InstantiateAndPosition(GameObject prefab, Transform parent)
        {
            bool worldPositionStays = false;
            GameObject instance = Instantiate(prefab, parent, worldPositionStays);
            Transform instanceTransform = instance.transform;
            instanceTransform.localPosition = Vector3.zero;
            instanceTransform.localScale = Vector3.one;
            instanceTransform.localRotation = Quaternion.identity;

            return instance;
        }

        protected virtual void OnEnable()
        {
            // The animation starts before OnOpening listeners run, so they see the dialog already
            // in its starting pose.
            AnimationOnEnable();
            if(OnOpening != null)
            {
                OnOpening();
            }
        }

        protected virtual void OnDisable()
        {
        }

        public void Opened()
        {
            if(OnOpen != null)
            {
                OnOpen();
            }
        }

        protected virtual void AnimationOnEnable()
        {
            Anim.Open();
        }

        /// <summary>
        /// Subscribers to OnClose run before the inspector UnityEvent. Both run before the object
        /// is deactivated.
        /// </summary>
        public void DisableDialog()
        {
            if(OnClose != null)
            {
                OnClose();
            }
            m_OnClose.Invoke();
            gameObject.SetActive(false);
        }

        public delegate void Opening();
        public event Opening OnOpening;

        public delegate void Open();
        public event Open OnOpen;

        public delegate void Closed();
        public event Closed OnClose;

        public delegate void Canceled();
        public event Canceled OnCancel;
        /// <summary>
        /// Order matters: the C# event, then the UnityEvent, then the exit animation.
        /// </summary>
        public void Cancel()
        {
            if (OnCancel != null)
            {
                OnCancel();
            }
            m_OnCancel.Invoke();
            Anim.Cancel();
        }

        public delegate void Confirmed();
        public event Confirmed OnConfirm;
        /// <summary>
        /// This is protected, so outside code reaches it only through the confirm button's click
        /// listener.
        /// </summary>
        protected void Confirm()
        {
            if (OnConfirm != null)
            {
                OnConfirm();
            }
            m_OnConfirm.Invoke();
            Anim.Confirm();
        }
    }
}
