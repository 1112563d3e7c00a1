/*
 * Sets the Animator's "Cycle Offset" float parameter once, at start, to the inspector value
 * _cycleOffset.
 */
using UnityEngine;

public class AnimationOffset : MonoBehaviour
{
    #region Private Methods

    private void Start()
    {
        GetComponent<Animator>().SetFloat("Cycle Offset", _cycleOffset);
    }

    #endregion Private Methods

    #region Private Fields

    [SerializeField] private float _cycleOffset;

    #endregion Private Fields
}
