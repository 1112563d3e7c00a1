/*
 * Holds cup progress: current cup and level, won flag, locked flag.
 */
using System;

[Serializable]
public struct CupInfo
{
    public int currentCup;
    public int currentLevel;
    public bool HasWon;
    public bool IsLocked;
}
