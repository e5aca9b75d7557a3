/*
 * Fills the More Games scroll list from a JSON config. LoadConfig asks ConfigManager for the
 * config and falls back to the bundled asset. PopulateList then creates one button per entry and
 * downloads each icon in turn, using a bundled texture or the game's name when a download fails.
 * When the panel's show animation finishes, FixList and FixLayout toggle the list objects off and
 * on, reset the scroll position and rescale each button.
 */
using System.Collections;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.Networking;
using TMPro;
using DoozyUI;

namespace QuadeRex
{
    public class MoreGamesUI : BaseUI
    {
        [SerializeField]
        private GameObject ButtonGameRef;
        [SerializeField]
        private GameObject ScrollListContentRef;

        [SerializeField]
        private ScrollRect scrollRect;

        [Header("Config Files")]
        [SerializeField]
        private TextAsset ConfigWeb;
        [SerializeField]
        private TextAsset ConfigGP;
        [SerializeField]
        private TextAsset ConfigIOS;

        private MoreGamesModel myData;

        [Header("Fallback Data")]
        public System.Collections.Generic.List<Texture2D> fallbackTextures;

        protected override void Awake()
        {
            base.Awake();
            LoadConfig();
            myUIElement.OnInAnimationsFinish.AddListener(FixList);
            myUIElement.OnInAnimationsFinish.AddListener(FixLayout);
        }

        private void Start() {
            
        }

        void FixLayout()
        {
            // A vertical scrollbar value of 1 is the top, so 0.985 leaves the list just below it.
            scrollRect.verticalScrollbar.value = 0.985f;
            scrollRect.gameObject.SetActive(false);
            scrollRect.gameObject.SetActive(true);

            // The myData check covers calls made before the config arrives. Once it is set,
            // PopulateList has already created every button, since the coroutine instantiates them
            // all before its first yield.
            for (int i = 0; myData != null && i < myData.MoreGamesList.Length; i++)
            {
                ScrollListContentRef.transform.GetChild(i).GetComponent<ScaleListGrid>().Scale();
            }

        }

        void FixList()
        {
            // Waits about one and a half frames based on the last frame's duration, and Invoke
            // finds FixList__ by name, so renaming it breaks the delay.
            Invoke("FixList__", Time.deltaTime * 1.5f);
        }

        void FixList__()
        {
            
            ScrollListContentRef.gameObject.SetActive(false);
            ScrollListContentRef.gameObject.SetActive(true);
        }
        

        void LoadConfig()
        {
            ConfigManager.Instance.GetConfig(ConfigGP.name, 
                ConfigManager.EXTENSION.JSON,
                delegate (string c) {
                    // A successful request may still deliver null, in which case the bundled
                    // ConfigGP text is used.
                    myData = JsonUtility.FromJson<MoreGamesModel>(c ?? ConfigGP.text);
                    StartCoroutine(PopulateList());
                }, delegate () {
                    myData = JsonUtility.FromJson<MoreGamesModel>(ConfigGP.text);
                    StartCoroutine(PopulateList());
                });
        }
        
        IEnumerator PopulateList()
        {
            Debug.Log("Populating MoreGamesUI ScrollList: version=" + myData.Version +
                                                    ", numObjects=" + myData.MoreGamesList.Length);

            for (int i = 0; i < myData.MoreGamesList.Length; i++)
            {             
                // All buttons are created before any icon loads. The next loop reads them back as
                // children 0 to n-1, which requires the content object to start with no other
                // children.
                GameObject obj = Instantiate(ButtonGameRef,
                                    ScrollListContentRef.transform,
                                    worldPositionStays:true);
                obj.name = "ButtonGame" + i.ToString();
            }

            for (int i = 0; i < myData.MoreGamesList.Length; ++i)
            {
                DoozyUI.UIButton tempButton = ScrollListContentRef.transform.GetChild(i).GetComponent<DoozyUI.UIButton>();
                MoreGamesButton moreGameButton = tempButton.GetComponent<MoreGamesButton>();
                // Copied into a per-iteration local because the for variable i is shared across
                // iterations, so a click lambda capturing i would see its final value.
                string gameName = myData.MoreGamesList[i].GameName;
                
                UnityWebRequest www = UnityWebRequest.Get(myData.MoreGamesList[i].ImageURL);
                tempButton.RectTransform.localScale = Vector3.one;


                // Icons download one at a time; each request finishes before the next one begins.
                yield return www.SendWebRequest();

                if (www.error == null)
                {
                    moreGameButton.LoadingBackgroundLabel.text = string.Empty;
                    Texture2D myTexture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
                    myTexture.LoadImage(www.downloadHandler.data);
                    myTexture.Apply();
                    myTexture.Compress(false);

                    tempButton.Button.image.sprite = Sprite.Create(myTexture, new Rect(0.0f, 0.0f, myTexture.width, myTexture.height), Vector2.zero);
                }
                else
                {
                    // The fallback is matched by the icon URL's file name without extension; for
                    // example, a URL ending in "/poker.png" picks a texture named "poker". With no
                    // match, the label shows the game name.
                    Texture2D fallBackTexture = this.fallbackTextures.Find((Texture2D t) => t.name == System.IO.Path.GetFileNameWithoutExtension(myData.MoreGamesList[i].ImageURL));

                    if (fallBackTexture != null)
                    {
                        moreGameButton.LoadingBackgroundLabel.text = string.Empty;
                        tempButton.Button.image.sprite = Sprite.Create(fallBackTexture, new Rect(0.0f, 0.0f, fallBackTexture.width, fallBackTexture.height), Vector2.zero);
                    }
                    else
                    {
                        moreGameButton.LoadingBackgroundLabel.text = myData.MoreGamesList[i].GameName;
                    }
                }

                // This listener runs after the one MoreGamesButton added in Awake, which opens the
                // URL.
                moreGameButton.ThisButton.onClick.AddListener(() => OnMoreGamesButtonClick(gameName));
                moreGameButton.URL = myData.MoreGamesList[i].GameURL;

                www.Dispose();
                www = null;
            }
        }

        void OnMoreGamesButtonClick(string gameName)
        {
            VeilManager.HideVeilForced(true);
            myUIElement.Hide(true);
            AnalyticsController.instance.LogMenuEvent(gameName, "More Games UI");
        }
        public void OnButtonClick_Close()
        {
            AnalyticsController.instance.LogMenuEvent("Close Menu", "More Games UI");
        }
    }

}
