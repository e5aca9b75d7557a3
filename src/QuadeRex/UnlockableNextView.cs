/*
 * Shows the locked unlockable the player is closest to, with its sprite and the number of wins
 * still needed. UnlockablesController picks the type with the smallest positive remaining count.
 * UpdateView runs in Start and whenever the static UnlockableNextViewUpdateEvent is invoked. It
 * pulses the icon when the remaining count changes.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using QuadeRex;

namespace QuadeRex
{
    public class UnlockableNextView : MonoBehaviour
    {
        [SerializeField] protected Image NextUnlockables_Image;
        [SerializeField] protected TextMeshProUGUI NextUnlockables_Text;
        [SerializeField] protected List<NextUnlockableViewObj> NextUnlockablesViewObj;

        private NextUnlockableViewObj _currentViewObj;
        private UnlockablesController.UNLOCKTYPES _currentUnType;
        private int _currentWinReqs, _lastWinReqs;
        public static System.Action UnlockableNextViewUpdateEvent;

        protected void Start()
        {
            // -1 makes the first real count differ from _lastWinReqs, so the first update with a
            // type also pulses the icon.
            _lastWinReqs = _currentWinReqs = -1;
            UpdateView();
            // Plain assignment rather than +=, so the last instance to start replaces any earlier
            // handler.
            UnlockableNextViewUpdateEvent = UpdateView;
        }

        protected void UpdateView()
        {

            GenericSingleton<UnlockablesController>.Instance.UnlockWidgetInfoReceive(
                out _currentUnType, out _currentWinReqs);

            if(_currentUnType == UnlockablesController.UNLOCKTYPES.NULL)
            {
                NextUnlockables_Image.gameObject.SetActive(false);
                return;
            }
            NextUnlockables_Image.gameObject.SetActive(true);

            // Needs one entry per type that can be reported; because the element is a struct, a
            // missing entry gives a default value with no sprite rather than null.
            _currentViewObj = NextUnlockablesViewObj.Find((un=>un.UnlockableType == _currentUnType));
            NextUnlockables_Image.sprite = _currentViewObj.UnlockableSprite;
            NextUnlockables_Text.text = _currentWinReqs.ToScoringFormat();

            if (_currentWinReqs != _lastWinReqs)
            {
                // Scales to 1.2 and back over two yoyo loops; each loop lasts 20 frame times,
                // about 0.33 s at 60 fps.
                NextUnlockables_Image.rectTransform.DOScale(
                    new Vector3(1.2f,1.2f,1.2f), Time.smoothDeltaTime * 20f).SetLoops(2, LoopType.Yoyo).SetEase(Ease.InOutBack);
            }

            _lastWinReqs = _currentWinReqs;


        }

        [System.Serializable]
        public struct NextUnlockableViewObj
        {
            public UnlockablesController.UNLOCKTYPES UnlockableType;
            public Sprite UnlockableSprite;
        }
    }
}
