using UnityEngine;

public class TriggerState : MonoBehaviour
{
    // tells whether the collider is currently touching a Environment
    public bool TouchingWall;
    /// <summary>
    /// The counter handles overlapping walls: TouchingWall stays true until the last one exits. The
    /// clamp keeps an exit without a matching enter from going negative.
    /// </summary>
    private int _wallCount;
    
    /// <summary>
    /// Made for triggers. If the hit is a wall this object will flip TouchingWall
    /// to true. Else all other hits will just return.
    /// </summary>
    /// <param name="hit">the object the collision hit</param>
    private void OnTriggerEnter(Collider hit)
    {        
        // Hits not tagged Environment are ignored both on entry and on exit.
        if (!hit.transform.CompareTag("Environment"))
            return;
        _wallCount++;
        TouchingWall = true;
    }

    /// <summary>
    /// Destroyer that will reset the TouchingWall
    /// </summary>
    /// <param name="hit">the object the collider hit</param>
    private void OnTriggerExit(Collider hit)
    {
        if (!hit.transform.CompareTag("Environment"))
            return;
        _wallCount = Mathf.Max(0, _wallCount - 1);
        TouchingWall = _wallCount > 0;
    }

}
