/*
 * Hides the mesh at start by turning off its MeshRenderer; the object itself stays active.
 */
using UnityEngine;

public class HideThisObjectAtStart : MonoBehaviour
{
    #region Private Methods

    private void Start()
    {
        GetComponent<MeshRenderer>().enabled = false;
    }

    #endregion Private Methods
}
