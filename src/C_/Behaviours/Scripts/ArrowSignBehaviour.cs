/*
 * Flashes the child arrow signs one after another in a repeating chase, reversed on reverse
 * tracks. Start collects each child's MeshRenderer material. It takes the direction from the race
 * track manager and flips it when _reverseOrder is set, then starts ArrowsFlash. ArrowsFlash
 * launches an ArrowFlash for the current index, steps the index, waits _delay seconds and starts
 * itself again. ArrowFlash plays a blink sound and drives that material's _Opacity along
 * _animation for timeclip seconds.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class ArrowSignBehaviour : MonoBehaviour
{
    #region Private Methods

    private void Start()
    {
        thisObject = gameObject;
        // add all child materials to a list
        foreach (Transform child in transform)
        {
            // Every direct child needs a MeshRenderer; reading .material gives each renderer its
            // own material instance, so setting opacity on one sign does not change the others.
            _arrowSignsList.Add(child.GetComponent<MeshRenderer>().material);
        }

        // check for the current track
        if (ObjectManager.Instance.RaceTrackManager.isReverseTrack())
        {
            _isReverseTrack = true;
        }

        if (_reverseOrder)
        {
            // _reverseOrder inverts whatever the track gave, so a sign placed facing the other way
            // still chases in the right direction.
            _isReverseTrack = !_isReverseTrack;
        }

        StartCoroutine(ArrowsFlash());
    }

    private IEnumerator ArrowsFlash()
    {
        if (_arrowSignsList.Count > 0)
        {
            if (GameManager.Instance.GameIsPaused)
            {
                yield return null;
            }

            if (_isReverseTrack)
            {
                StartCoroutine(ArrowFlash(_index));
                // Adding Count before the modulo keeps the index from going negative: with 5
                // signs, index 0 steps to (0 - 1 + 5) % 5 = 4.
                _index = (_index - 1 + _arrowSignsList.Count) % _arrowSignsList.Count;
            }
            else
            {
                StartCoroutine(ArrowFlash(_index));
                _index = (_index + 1) % _arrowSignsList.Count;
            }

            yield return new WaitForSeconds(_delay);
            // Each pass starts a fresh coroutine instead of looping; with no materials the first
            // pass does nothing and the chain ends.
            StartCoroutine(ArrowsFlash());
        }
    }

    private IEnumerator ArrowFlash(int index)
    {
        AudioManager.Instance.PlayArrowBlink(timeclip, ref thisObject);
        float t = 0.0f;
        while (t < timeclip)
        {
            if (GameManager.Instance.GameIsPaused)
            {
                yield return null;
            }

            t += Time.deltaTime;
            // t / timeclip maps elapsed time onto 0..1 along the curve, e.g. 0.1 s of 0.25 s
            // evaluates the curve at 0.4.
            _arrowSignsList[index].SetFloat(OpacityID, _animation.Evaluate(t / timeclip));
            yield return null;
        }
    }

    #endregion Private Methods

    #region Private Fields

    private static readonly int OpacityID = Shader.PropertyToID("_Opacity");
    private int _index;
    private readonly List<Material> _arrowSignsList = new List<Material>();

    [SerializeField] private string _ParameterName = "ArrowSignFlash";
    [SerializeField] private float _delay = 0.1f;
    [SerializeField] private AnimationCurve _animation;
    private bool _isReverseTrack;
    [SerializeField] private bool _reverseOrder;
    private GameObject thisObject;
    private float timeclip = 0.25f;

    #endregion Private Fields
}
