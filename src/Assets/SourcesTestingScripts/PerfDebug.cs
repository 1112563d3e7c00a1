/*
 * A debug toggle for two groups of lights. A press of Fire1 flips every object in TubeLights, and
 * a press of Fire2 flips every object in Lights.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class PerfDebug : MonoBehaviour
{
    private Rewired.Player _player;

    public List<GameObject> Lights = new List<GameObject>();
    public List<GameObject> TubeLights = new List<GameObject>();

    void Update()
    {
        if (Input.GetButtonDown("Fire1"))
        {
            for (int i = 0; i < TubeLights.Count; i++)
            {
                // Each object flips from its own activeSelf, so a group with mixed states stays
                // mixed, only inverted.
                TubeLights[i].SetActive(!TubeLights[i].activeSelf);
            }
        }

        if (Input.GetButtonDown("Fire2"))
        {
            for (int i = 0; i < Lights.Count; i++)
            {
                Lights[i].SetActive(!Lights[i].activeSelf);
            }
        }
    }

}
