/*
 * Serializable group of one integer and three float tuning values for a bot.
 */
using UnityEngine;

[System.Serializable]
public class BotStats{
    public int PrefsValue;
    public float BaseLevel;
    public float BehindRange;
    public float InfrontRange;
}
