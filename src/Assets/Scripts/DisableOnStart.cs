/*
 * Deactivates each non-null GameObject in the list during Awake, so they are already hidden before
 * any Start runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class DisableOnStart : MonoBehaviour
{
    public List<GameObject> ObjectToDisable = new List<GameObject>();

	void Awake ()
    {
        foreach (GameObject Object in ObjectToDisable)
        {
            if (Object != null)
                Object.SetActive(false);
        }
	}
}
