/*
 * While the game is not paused, accumulates a scaled time value and writes it to the _TimeEffect
 * property of every listed material each frame.
 */
using UnityEngine;

public class SetShaderTime : MonoBehaviour {


    public Material[] materials = null;

    private float T = 0.0f;

    [Range(1.0f, 10.0f)]
    public float TimeSpeed = 3.0f; 

    private void Update()
    {
        if (GameManager.Instance.GameIsPaused == false)
        {
            // Uses fixedDeltaTime inside Update, so T grows by a fixed amount per rendered frame,
            // for example 0.02 × 3 = 0.06, whatever the frame rate.
            T += Time.fixedDeltaTime * TimeSpeed;

            for (int i = 0; i < materials.Length; i++)
            {
                materials[i].SetFloat("_TimeEffect", T);
            }
        }
    }

}
