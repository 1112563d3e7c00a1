using UnityEngine;

/// <summary>
/// Holds no logic of its own; both Unity callbacks are empty.
/// </summary>
public class IcingTrapObject : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
