using UnityEngine;

//the race progress bar of a player HUD: one indicator per player
public class Timeline : MonoBehaviour
{
    [SerializeField]
    private GameObject[] _indicators;

    //hides the indicator of a player who is out of the race, on every progress bar
    public static void DisableIndicator(int playerID)
    {
        foreach (Timeline timeline in FindObjectsOfType<Timeline>())
        {
            timeline._indicators[playerID].SetActive(false);
        }
    }
}
