/*
 * Sets the cursor's visibility every frame from a serialized flag, hidden by default.
 */
using UnityEngine;

public class HideMouse : MonoBehaviour
{
    [SerializeField]
    private bool _hideMouse = true;

    void Start()
    {
    }

    /// <summary>
    /// Runs every frame, so changing the flag at runtime takes effect on the next frame.
    /// </summary>
    void Update()
    {
        if (!_hideMouse)
        {
            Cursor.visible = true;
        } else
        {
            Cursor.visible = false;
        }

    }

}
