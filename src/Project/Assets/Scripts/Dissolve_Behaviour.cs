using System.Collections;
using UnityEngine;

/**
 * class Dissolve_Behaviour
 * Dissolves the menu ship in and out ("_DissolveAmount" on its renderers' materials: 1 visible .. 0 gone).
 * While ActivateDisolveSwitcher is set (the hangar's dissolve colour group) the ship keeps dissolving away and back
 * so the dissolve colour shows.
 */
public class Dissolve_Behaviour : MonoBehaviour
{
    public bool ActivateDisolveSwitcher;
    public bool hideAtStart;

    [SerializeField]
    private Renderer[] _renderers;
    [SerializeField]
    private float _switcherTime = 1.5f;

    private Coroutine _dissolveRoutine;
    private float _dissolveAmount = 1;
    private bool _isDissolving;
    private bool _hasStarted;

    private void Start()
    {
        if (hideAtStart && !_hasStarted && !_isDissolving)
        {
            SetDissolveAmount(0);
        }
        _hasStarted = true;
    }

    private void Update()
    {
        if (ActivateDisolveSwitcher && !_isDissolving)
        {
            Dissolve(_dissolveAmount > 0.5f, _switcherTime);
        }
    }

    /// <summary>
    /// Dissolves the ship away (true) or back in (false) over time seconds, after delay seconds.
    /// </summary>
    public void Dissolve(bool dissolve, float time, float delay = 0f)
    {
        if (hideAtStart && !_hasStarted)
        {
            _hasStarted = true;
            SetDissolveAmount(0);
        }
        if (_dissolveRoutine != null)
        {
            StopCoroutine(_dissolveRoutine);
        }
        _isDissolving = true;
        _dissolveRoutine = StartCoroutine(DissolveOverTime(dissolve ? 0 : 1, time, delay));
    }

    //stops any dissolving and shows the whole ship
    public void MakeVisible()
    {
        if (_dissolveRoutine != null)
        {
            StopCoroutine(_dissolveRoutine);
            _dissolveRoutine = null;
        }
        _isDissolving = false;
        SetDissolveAmount(1);
    }

    private IEnumerator DissolveOverTime(float target, float time, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        float start = _dissolveAmount;
        float timer = 0;
        while (timer < time)
        {
            timer += Time.deltaTime;
            SetDissolveAmount(Mathf.Lerp(start, target, Mathf.Clamp01(timer / time)));
            yield return null;
        }
        SetDissolveAmount(target);
        _isDissolving = false;
        _dissolveRoutine = null;
    }

    private void SetDissolveAmount(float amount)
    {
        _dissolveAmount = amount;
        if (_renderers == null || _renderers.Length == 0)
        {
            _renderers = GetComponentsInChildren<Renderer>();
        }
        for (int i = 0; i < _renderers.Length; i++)
        {
            if (_renderers[i] == null)
            {
                continue;
            }
            foreach (Material material in _renderers[i].materials)
            {
                material.SetFloat("_DissolveAmount", amount);
            }
        }
    }
}
