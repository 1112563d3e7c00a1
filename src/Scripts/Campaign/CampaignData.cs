/*
 * Persistent singleton holding the campaign setup: points per finishing place, the cups and the
 * bot contestants.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampaignData : MonoBehaviour {
    public static CampaignData Instance;

    /// <summary>
    /// Indexed by finishing place minus one: 1st earns 15 and 8th earns 1.
    /// </summary>
    public int[] PointScoring = new int[] { 15, 12, 10, 8, 6, 4, 2, 1 };
    public List<CampaignCup> CampaignCups = new List<CampaignCup>();
    public List<CampaignBot> CampaignBots = new List<CampaignBot>();


    private void Awake()
    {
        // Runs before the duplicate check, so the surviving instance persists across scene loads.
        DontDestroyOnLoad(this);

        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }
}
