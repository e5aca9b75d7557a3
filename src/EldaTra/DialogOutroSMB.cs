/*
 * Animator state behaviour for the outro state: on state exit it tells the AnimationDialogAnimator
 * on the same object, if there is one, that closing finished.
 */
using UnityEngine;

namespace EldaTra {
    public class DialogOutroSMB : StateMachineBehaviour {
        override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            AnimationDialogAnimator dialogAnimator = animator.GetComponent<AnimationDialogAnimator>();

            if (dialogAnimator != null) {
                dialogAnimator.DialogOutroComplete();
            }
        }
    }
}
