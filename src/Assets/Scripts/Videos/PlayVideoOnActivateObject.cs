/*
 * Ties the attached VideoPlayer to the object's active state: the video is stopped in Awake,
 * played on enable and stopped on disable.
 */
using UnityEngine;
using UnityEngine.Video;


public class PlayVideoOnActivateObject : MonoBehaviour
{
    private void Awake()
    {
        GetComponent<VideoPlayer>().Stop();
    }

    void OnEnable()
    {
        GetComponent<VideoPlayer>().Play();
    }

    void OnDisable()
    {
        GetComponent<VideoPlayer>().Stop();
    }

	private void Update ()
    {
		
	}
}
