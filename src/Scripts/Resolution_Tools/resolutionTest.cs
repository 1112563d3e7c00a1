using UnityEngine;
using System.Runtime.CompilerServices;

public class resolutionTest : MonoBehaviour
{



    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Reapplied every frame. The viewport starts at the screen centre and is clipped, so only
        // the top-right quarter is drawn.
        GetComponent<Camera>().rect = new Rect(0.5f, 0.5f, 1, 1);        
    }
}
