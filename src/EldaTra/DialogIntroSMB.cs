/*
 * Animator state behaviour for the intro state: on state exit it tells the AnimationDialogAnimator
 * on the same object, if there is one, that opening finished.
 */
using UnityEngine;

namespace EldaTra {
    public class DialogIntroSMB : StateMachineBehaviour {
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            AnimationDialogAnimator dialogAnimator = animator.GetComponent<AnimationDialogAnimator>();

            if (dialogAnimator != null) {
                dialogAnimator.DialogIntroComplete();
            }
        }
    }
}
