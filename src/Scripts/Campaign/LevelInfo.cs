/*
 * Holds a level's PBRecord and WRRecord maps from strings to floats.
 */
using System;
using System.Collections.Generic;

[Serializable]
public struct LevelInfo
{
    public Dictionary<string, float> PBRecord;
    public Dictionary<string, float> WRRecord;
}
