/*
 * Sizes a letterbox bar every frame to the full screen width and 11.5% of the screen height,
 * pinned to the top or bottom edge.
 */
using UnityEngine;
using UnityEngine.UI;

public class CinematicBarsScaling : MonoBehaviour
{
    [SerializeField] bool isTop;
    float screenHeight, screenWidth;
    private Image bar;

    private void Start()
    {
        bar = GetComponent<Image>();
    }

    private void Update()
    {
        screenHeight = Screen.height;
        screenWidth = Screen.width;

        RectTransform rtrans = (bar.transform as RectTransform);
        rtrans.sizeDelta = new Vector2(screenWidth, screenHeight * .115f);
        if (isTop)
        {
            // The local position is measured from the centre. On a 1080-high screen the bar is
            // 124.2 tall and sits at y = 540 - 62.1 = 477.9, touching the top edge; the bottom bar
            // mirrors it.
            rtrans.localPosition = new Vector2(0, screenHeight / 2 - rtrans.sizeDelta.y / 2);
        }
        else
        {
            rtrans.localPosition = new Vector2(0, -(screenHeight / 2 - rtrans.sizeDelta.y / 2));
        }


    }
}
