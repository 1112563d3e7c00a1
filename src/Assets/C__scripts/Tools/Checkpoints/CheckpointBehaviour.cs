/*
 * Records, per player, which checkpoints of a chain have been passed in order. Each checkpoint
 * links to its predecessor and only marks a player once that predecessor has marked them, unless
 * it is flagged as the first checkpoint. Resets walk back along the links.
 */
using UnityEngine;

public class CheckpointBehaviour : MonoBehaviour 
{
    private bool HasP2passed = false;
    private bool HasP1passed = false;
    GameObject _leadPlayer = null;

    [SerializeField]
    CheckpointBehaviour _previousCheckPoint = null;

    [SerializeField]
    private bool _isFirstCheckPoint;

    private void OnTriggerEnter(Collider other)
    {
        if (!other.transform.CompareTag("Player"))
            return;
            
        // Player number 0 uses HasP1passed and 1 uses HasP2passed; any other number sets neither
        // flag but still reaches the _leadPlayer toggle.
        if (other.gameObject.GetComponentInParent<PlayerID>().PlayerNumber == 0){
            // Entering out of order returns early, so neither this flag nor _leadPlayer changes.
            if (_previousCheckPoint != null && !_isFirstCheckPoint)
            {
                if (!_previousCheckPoint.HasP1passed)
                    return;
            }
            else
            {
                // With no predecessor on a non-first checkpoint the pass is still recorded; the
                // gap is only logged.
                if (!_isFirstCheckPoint)
                    Debug.Log("No PreviousCheckpoint given: cheating possibility!");
            }



            HasP1passed = true;
        }

        if (other.gameObject.GetComponentInParent<PlayerID>().PlayerNumber == 1)
        {
            if (_previousCheckPoint != null && !_isFirstCheckPoint)
            {
                if (!_previousCheckPoint.HasP2passed)
                    return;
            }
            else
            {
                if (!_isFirstCheckPoint)
                    Debug.Log("No PreviousCheckpoint given: cheating possibility!");
            }

            HasP2passed = true;
        }


        // _leadPlayer alternates: the first recorded entry stores the object, and the next one,
        // from either player, clears it again.
        if (_leadPlayer == null)
            _leadPlayer = other.gameObject;
        else
            _leadPlayer = null;

        
    }

    public bool HasP1Passed()
    {
        return HasP1passed;
    }

    public bool HasP2Passed()
    {
        return HasP2passed;
    }

    /// <summary>
    /// Recursing into the predecessor means a reset on the last checkpoint clears this player's
    /// flag on every earlier checkpoint too.
    /// </summary>
    public void ResetP1Checkpoint()
    {
        HasP1passed = false;
        if (_previousCheckPoint != null)
            _previousCheckPoint.ResetP1Checkpoint();
    } 

    public void ResetP2Checkpoint()
    {
        HasP2passed = false;

        if (_previousCheckPoint != null)
            _previousCheckPoint.ResetP2Checkpoint();
    }
}
