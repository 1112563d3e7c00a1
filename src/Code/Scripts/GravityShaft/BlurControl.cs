/*
 * Drives the "_blurSizeXY" float on this object's material from the Up and Down buttons, starting
 * at 0, and shows the current value on screen.
 */
using UnityEngine;

public class BlurControl : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
        value = 0.0f;
        transform.GetComponent<Renderer>().material.SetFloat("_blurSizeXY", value);

    }
	
	// Update is called once per frame
	void Update ()
    {
		if (Input.GetButton("Up"))
        {
            // Holding Up adds one unit per second, so holding it for three seconds gives 3, capped
            // at 20; Up wins over Down because Down is an else branch.
            value += Time.deltaTime;
            if(value > 20)
                value = 20;
            transform.GetComponent<Renderer>().material.SetFloat("_blurSizeXY", value);
        }

        else if (Input.GetButton("Down"))
        {
            value = (value - Time.deltaTime) %20;
            // Floors the value at 0 after Down has lowered it at the same rate.
            if (value < 0)
                value = 0;
            transform.GetComponent<Renderer>().material.SetFloat("_blurSizeXY", value);
        }
	}

    private void OnGUI()
    {
        GUI.TextArea(new Rect(10,10,200,50), "Press the 'Up' and 'Down' arrows \nto interact with the blur plane\nCurrent value: " + value);
    }
    private float value;
}
