/*
 * Survives scene loads and toggles cursor visibility with window focus: the cursor is shown when
 * focus is lost and hidden when focus returns.
 */
using UnityEngine;

public class LostFocusManager : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        if(!hasFocus && Cursor.visible == false)
        {
            Cursor.visible = true;
        }
        else if(hasFocus && Cursor.visible == true)
        {
            Cursor.visible = false;
        }
    }

    private void Update()
    {
        // Runs each frame, so outside game scenes it undoes the hiding done when focus returns.
        if(GameSetupScript.Instance != null &&
            GameSetupScript.Instance.IsThisAGameScene() == false)
        {
            Cursor.visible = true;
        }
    }
}
