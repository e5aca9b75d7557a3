/*
 * Tracks the player's win and loss streak and decides, by configured chances, whether and how the
 * next hand is boosted. Win and loss events update the shared static streak and report the
 * matching luck level. AICardHandler then calls LuckApplied, DefineBoost, BoostedPlayerCards and
 * BoostName in that order; the last two read the boost DefineBoost stored. Boosting stays
 * off until the config reports ready and the boost list is loaded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace MimeBex
{

    public class AICardHelper : MonoBehaviour
    {

        private static bool isTutorialActive = true;
        [SerializeField]
        protected static AICardConfig AiCardConfigRef;

        public delegate void OnPlayerHandEvent();
        public static OnPlayerHandEvent OnPlayerWinEvent;
        public static OnPlayerHandEvent OnPlayerLosevent;

        public delegate void OnPlayerHandEventWithParams(params string[] param);
        public static OnPlayerHandEventWithParams OnPlayerStreakChange;
        public static OnPlayerHandEventWithParams OnPlayerLuckChange;
        public static OnPlayerHandEventWithParams OnPlayerBoostApplied;

        /// <summary>
        /// Starts false and is set true only after InitProc has loaded the boost list, so
        /// AICardHandler makes no boost rolls before then.
        /// </summary>
        private static bool isHelpingHandNeeded = false;
        public static bool IsHelpingHandNeeded
        {
            get { return isHelpingHandNeeded; }
            set { isHelpingHandNeeded = value; }
        }

        //adjustible players hand outcome
        //- necessary clarifications -
        //advanced hands are those which can bring enough credits if won such as "royal flush, 5 of a kind, straight flush, wild royal flush, 4 of a kind with 2 or A"
        protected static int _playersStreak = 0; // Winning streak affects >> probability of an advanced hand to occur || Lost streak affects >> probability of not an advanced hands to occur
        
        /// <summary>
        /// Boost picked by the last successful DefineBoost. BoostName and BoostedPlayerCards read
        /// it, so they are valid only after DefineBoost has returned true.
        /// </summary>
        protected static AICardConfig.AICardsLuckyBoostType currentHandBoost;
        private static List<AICardConfig.AICardsLuckyBoostType> aICardConfigsList;

        private void OnEnable()
        {
            OnPlayerWinEvent += AICardHelper_OnPlayerWinEvent;
            OnPlayerLosevent += AICardHelper_OnPlayerLosevent;

        }

        private void OnDisable()
        {
            OnPlayerWinEvent -= AICardHelper_OnPlayerWinEvent;
            OnPlayerLosevent -= AICardHelper_OnPlayerLosevent;

        }

        private void Awake()
        {
            AiCardConfigRef = FindObjectOfType<AICardConfig>();
            _playersStreak = 0;
            OnPlayerStreakChange("init");
        }

        private void Start()
        {
            Init();
        }

        private void Init()
        {
            StartCoroutine(InitProc());
        }

        private IEnumerator InitProc()
        {
            // Waits frame by frame until the config is ready, then copies its boost list.
            yield return new WaitWhile(() => !AiCardConfigRef.isReady);

            aICardConfigsList = new List<AICardConfig.AICardsLuckyBoostType>(AiCardConfigRef.GetPossibleBoostForApplying());
            isHelpingHandNeeded = true;
        }

        /// <summary>
        /// Positive streaks count wins and negative ones count losses. A loss after wins resets the
        /// streak to 0 rather than -1, so streak 3 then a loss gives 0, and a second loss gives -1.
        /// </summary>
        private void AICardHelper_OnPlayerLosevent()
        {
            if (_playersStreak > 0)
                _playersStreak = 0;
            else
                _playersStreak--;

            OnPlayerStreakChange(_playersStreak.ToString());

            DetectLuck();
        }

        /// <summary>
        /// Mirror of the loss handler: streak -2 then a win gives 0, and the next win gives 1.
        /// </summary>
        private void AICardHelper_OnPlayerWinEvent()
        {
            if (_playersStreak < 0)
                _playersStreak = 0;
            else
                _playersStreak++;
            OnPlayerStreakChange(_playersStreak.ToString());

            DetectLuck();
        }

        /// <summary>
        /// Reports the first luck level whose stagemin to stagemax range, both ends inclusive,
        /// contains the streak; if no level matches, nothing is reported.
        /// </summary>
        private void DetectLuck()
        {
            var allLucks = AiCardConfigRef.GetPossibleLuckLevels();
            foreach (var item in allLucks)
            {
                if (_playersStreak >= item.stagemin && _playersStreak <= item.stagemax)
                {
                    OnPlayerLuckChange(item.stagename, item.boostchancepercent.ToString());
                    break;
                }
            }
        }

        /// <summary>
        /// Uses the same level lookup, then rolls 0 to 99 against boostchancepercent, so 30 gives a
        /// 30 in 100 chance. With no matching level it returns false.
        /// </summary>
        public static bool LuckApplied()
        {

            bool lucky = false;
            var allLucks = AiCardConfigRef.GetPossibleLuckLevels();
            foreach (var item in allLucks)
            {
                if (_playersStreak >= item.stagemin && _playersStreak <= item.stagemax)
                {  
                    Debug.Log(item.stagename);
                    Debug.Log(item.boostchancepercent);
                    OnPlayerLuckChange(item.stagename, item.boostchancepercent.ToString());
                    if (UnityEngine.Random.Range(0,100) < item.boostchancepercent)
                        lucky=true;
                    else
                        lucky=false;
                    Debug.Log("IsLucky::" + lucky);
                    break;
                }
            }
            return lucky;
        }

        /// <summary>
        /// Uses cumulative bands: with boost chances 10 and 20, rolls 0 to 10 pick the first, 11 to
        /// 30 the second, and 31 to 99 no boost. Each band includes its upper bound, which is also
        /// the next band's start, so the earlier entry wins the shared value. Chances summing under
        /// 100 leave room for no boost.
        /// </summary>
        public static bool DefineBoost()
        {
            var boostChanceVal = Random.Range(0, 100);

            Debug.Log("boostChanceVal: " + boostChanceVal);
            var prevChance = 0;
            foreach (var item in aICardConfigsList)
            {
                if (boostChanceVal >= prevChance && boostChanceVal <= (item.boostchance + prevChance))
                {
                    Debug.Log(item.boostname);
                    currentHandBoost = item;
                    OnPlayerBoostApplied("boost-" + currentHandBoost.boostname);
                    return true;
                }

                prevChance += item.boostchance;
            }
            OnPlayerBoostApplied("no boost");
            return false;

        }

        public static string BoostName()
        {
            return currentHandBoost.boostname;
        }

        /// <summary>
        /// Picks a card pattern from the current boost's hands with the same cumulative bands as
        /// DefineBoost, and returns null when the roll passes every band.
        /// </summary>
        public static string[] BoostedPlayerCards()
        {
            var handChanceVal = Random.Range(0, 100);

            var prevChance = 0;

            foreach (var item in currentHandBoost.hands)
            {
                if (handChanceVal >= prevChance && handChanceVal <= (item.chance + prevChance))
                {
                    Debug.Log(item.cards);
                    return item.cards;
                }

                prevChance += item.chance;
            }
            return null;
        }

    }
}
