/*
 * When the animator leaves this state, destroys the animator's parent GameObject along with
 * everything beneath it.
 */
using UnityEngine;

public class DestroyOnAnimationExit : StateMachineBehaviour
{

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Destroy(animator.transform.parent.gameObject);
    }
}
