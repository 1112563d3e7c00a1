/*
 * Pulses a CanvasGroup's alpha on a sine wave whose peak grows as health drops, and freezes while
 * the game is paused.
 */
using UnityEngine;


public class HealthOverlay : MonoBehaviour 
{
	float _timer = 0f;

	public float Health = 1f;
	public float MaxHealth = 1f;
	public float Interval = 0.5f;

	CanvasGroup _img;

	// Use this for initialization
	void Start () 
	{
		_img = GetComponent<CanvasGroup>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(GameManager.Instance.GameIsPaused == false)
        {
            // Missing health is tripled and capped at 1. With MaxHealth 1 and Health 0.8 the
            // effect is 0.6; below about 0.67 health it is full.
            float effect = Mathf.Min(1, (MaxHealth - Health) * 3);
            _timer += Time.deltaTime;
            // The sine is shifted into 0..1, so alpha swings between 0 and effect. Interval scales
            // the angular speed, and 0.5 gives a period of about 12.6 seconds.
            _img.alpha = 0.5f * (Mathf.Sin(_timer * Interval) + 1) * effect;
        }
	}

    /// <summary>
    /// Stretches an attached SpriteRenderer so its sprite fills the main camera's orthographic
    /// view. A 2-unit-tall sprite with orthographicSize 5 gets a y scale of 10 / 2 = 5.
    /// </summary>
    void ResizeSpriteToScreen()
    {
        var sr = GetComponent<SpriteRenderer>();
        if (sr == null) return;

        transform.localScale = new Vector3(1, 1, 1);

        var width = sr.sprite.bounds.size.x;
        var height = sr.sprite.bounds.size.y;

        var worldScreenHeight = Camera.main.orthographicSize * 2.0f;
        var worldScreenWidth = worldScreenHeight / Screen.height * Screen.width;
		
        transform.localScale = new Vector3(
            worldScreenWidth / width,
            worldScreenHeight / height,
            1f);
    }
}
