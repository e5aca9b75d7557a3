/*
 * Opens the URL assigned by the More Games list when its Button is clicked. Awake attaches the
 * click listener, and the list fills the loading background fields while icons download.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

namespace QuadeRex
{
    public class MoreGamesButton : MonoBehaviour
    {
        protected Button _thisButton;
        public string URL { get; set; }
        public Button ThisButton { get { return _thisButton; } }

        public GameObject LoadingBackgroundImage;
        public TextMeshProUGUI LoadingBackgroundLabel;
        
        public void ButtonPress()
        {
            Debug.Log("More Games btn_press: " + URL);
            Application.OpenURL(URL);
        }

        protected void Awake()
        {
            _thisButton = GetComponent<Button>();
            _thisButton.onClick.AddListener(ButtonPress);
        }
    }
}
