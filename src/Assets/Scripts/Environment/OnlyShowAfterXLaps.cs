/*
 * Hides all child objects at start, then shows them once player 0's lap count equals
 * ShowAfterLaps. After that it disables itself so Update stops polling.
 */
using UnityEngine;

public class OnlyShowAfterXLaps : MonoBehaviour
{
    [SerializeField]
    int ShowAfterLaps = 2;

    void Start()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }

    void Update()
    {
        int playerlaps = ObjectManager.Instance.RaceTrackManager.GetLaps(0);

        // Only an exact match triggers; a count that passes ShowAfterLaps without ever equalling
        // it leaves the children hidden.
        if (ShowAfterLaps == playerlaps)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }

            enabled = false;
        }
    }
}
