/*
 * Re-renders the assigned reflection probe on every physics step, and does nothing when none is
 * assigned.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class FixedUpdateReflectionProbe : MonoBehaviour
{
    [SerializeField]
    ReflectionProbe _probe;
	// Use this for initialization
	void Start () {
		
	}
	
	void FixedUpdate () {
        if (_probe != null)
            _probe.RenderProbe();
	}
}
