/*
 * Decides at startup, and on each return to the main menu, whether to show the terms dialog, the
 * first-time welcome dialog with free chips, or the bust-out flow. Start goes through the terms
 * check first. Once terms are accepted, CheckForWelcomeOrBustOut reads the "FirstTimeUser" pref,
 * which defaults to 1; for logged-in users it first waits for SocialProfileManager to finish login
 * and sync. AwardFreeChips grants the starting balance, clears the pref and refreshes the main
 * menu.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

namespace QuadeRex
{
    public class WelcomeUI : BaseUI
    {
        public TextMeshProUGUI TextChipAmtObj;
        public int FreeChipsAmount { get; set; }

        protected override void Awake()
        {
            base.Awake();
        }

        void OnEnable()
        {
            // Subscribed only while enabled; a switch to the main-menu scene reruns the
            // welcome/bust-out decision but not the terms check.
            SceneManager.activeSceneChanged += SceneManager_activeSceneChanged;
        }

        void OnDisable()
        {
            SceneManager.activeSceneChanged -= SceneManager_activeSceneChanged;
        }

        void SceneManager_activeSceneChanged(Scene current, Scene next)
        {
            // Checks the build index of the newly active scene; the previous scene is ignored.
            if (next.buildIndex == (int)GameScenes.MainMenu)
                CheckForWelcomeOrBustOut();
        }

        void Start()
        {
            FreeChipsAmount = GameConstants.StartingBalance;
            // The amount is appended to whatever label the text field already holds, not written
            // over it.
            TextChipAmtObj.text += FreeChipsAmount.ToScoringFormatNoK();

            CheckForTermsService();
        }

        protected void CheckForTermsService()
        {
            if (PlayerManager.Instance.IsAcceptedTerms)
            {
                CheckForWelcomeOrBustOut();
                return;
            }

            // If no terms dialog exists in the scene, the flow continues as if terms were
            // accepted, without setting the flag.
            TermsOfServiceUI termsUI = FindObjectOfType<TermsOfServiceUI>();
            if (termsUI == null)
            {
                CheckForWelcomeOrBustOut();
                return;
            }

            // Assigning with = replaces any handler already set on the dialog.
            termsUI.OnAcceptEvent = ActionEventAfterToS;
            termsUI.Show(0.1f);
            VeilManager.ShowVeilForced();
        }

        public void ActionEventAfterToS()
        {
            // Invoke looks up the method by its name string, so a rename must update this string
            // too; the next step runs 0.75 seconds after acceptance.
            Invoke("CheckForWelcomeOrBustOut", 0.75f);
        }

        protected void CheckForWelcomeOrBustOut()
        {
            //Normal Welcome Dialog
            if (PlayerPrefsManager.GetInt("FirstTimeUser", 1) == 1)
            {
                if (PlayerManager.Instance.IsLoggedIn)
                {
                    // Logged-in users wait for online data, because the online profile decides
                    // whether they are really new.
                    StartCoroutine(WaitingForOnlineDataResponse());
                }
                else
                {
                    DisplayWelcomeDialog();
                }
            }
            else //Bust Out Dialog
            {
                DisplayBustOutDialog();
            }
        }

        public void AwardFreeChips()
        {
            BalanceManager.ModifyBalance(FreeChipsAmount, false);

            BalanceWidget.GetActiveBalanceWidget().OnPlayerAwardedChips(FreeChipsAmount, transform);

            // Clearing and saving the pref immediately means the next check takes the bust-out
            // branch.
            PlayerPrefsManager.SetInt("FirstTimeUser", 0);
            PlayerPrefsManager.Save();

            RefreshMenu();

            AnalyticsController.instance.LogAchievementEvent("Collect First Chips");
        }

        void RefreshMenu()
        {
            FindObjectOfType<MainMenu>().RefreshMenu();
        }

        private IEnumerator WaitingForOnlineDataResponse()
        {
            // Checks every frame until IsDoneLogAndSync is true. If it never becomes true, no
            // dialog is shown, and disabling the object stops the coroutine.
            yield return new WaitWhile(() => SocialProfileManager.Instance.IsDoneLogAndSync == false);

            if (!PlayerManager.Instance.IsFirstTimeUserOnline)
            {
                //so not first timer, throw a bust out
                PlayerPrefsManager.SetInt("FirstTimeUser", 0);
                PlayerPrefsManager.Save();
                DisplayBustOutDialog();
            }
            else //Normal Welcome dialog
            {
                DisplayWelcomeDialog();
            }

            // Reset after either branch, so the online first-time flag is honoured only once.
            PlayerManager.Instance.IsFirstTimeUserOnline = false;

            RefreshMenu();
        }

        private void DisplayWelcomeDialog()
        {
            // Tweens the position to its current value over 0.5 s, so nothing moves; the tween
            // serves only as a delay before the veil and the dialog appear.
            DOTween.To(() => transform.localPosition, x => transform.localPosition = x,
                                transform.localPosition, 0.5f).OnComplete(() =>
                                {
                                    VeilManager.ShowVeilForced();
                                    ShowElement();
                                });
        }

        private void DisplayBustOutDialog()
        {
            // The bust-out event fires only when the balance is below BustOutMinBalance, after a 1
            // s tween to the current position that serves as a delay; otherwise nothing happens.
            if (PlayerManager.Instance.PlayerBalance < GameConstants.BustOutMinBalance)
                DOTween.To(() => transform.localPosition, x => transform.localPosition = x,
                                transform.localPosition, 1f).OnComplete(() =>
                               {
                                   BustOutManager.PlayerOutOfChips.Invoke();
						       });
        }
    }

}
