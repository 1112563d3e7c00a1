/*
 * Serializable contestant subclass for the player, with no fields of its own.
 */
using System;
using UnityEngine;

[Serializable]
public class CampaignPlayer : CampaignContestant
{

}
