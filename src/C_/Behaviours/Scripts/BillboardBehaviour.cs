/*
 * Starts the Animator's current state at a random point in its clip and sets its playback speed,
 * so separate billboards do not animate in step.
 */
using UnityEngine;

public class BillboardBehaviour : MonoBehaviour
{
    #region Private Methods

    private void Start()
    {
        _animator = GetComponent<Animator>();

        AnimatorStateInfo stateInfo = _animator.GetCurrentAnimatorStateInfo(0);
        // Normalized time 0..1 is a position within the clip; layer -1 lets the Animator find the
        // state by its hash.
        _animator.Play(stateInfo.fullPathHash, -1, Random.Range(0f, 1f));
        _animator.speed = _playbackSpeed;
    }

    #endregion Private Methods

    #region Private Fields

    [SerializeField] private float _playbackSpeed = 1.0f;
    private Animator _animator;
    private AnimatorStateInfo _state;

    #endregion Private Fields
}
