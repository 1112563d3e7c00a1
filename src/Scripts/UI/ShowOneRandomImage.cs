/*
 * Shows one randomly chosen tip object, hides the rest, and passes that tip's display time to
 * LoadingScreenManager as the minimum loading time. A tip without a LoadingScreenTime component
 * falls back to 5 seconds.
 */
using UnityEngine;

public class ShowOneRandomImage : MonoBehaviour
{
    [SerializeField] private GameObject[] _tips;

    private int usedImage = -1;
    private float _loadingTime = 5f;

    // Use this for initialization
    void Start()
    {
        // The integer form of Random.Range excludes its upper bound, so r is always a valid index
        // into a non-empty array.
        int r = Random.Range(0, _tips.Length);

        for (int i = 0; i < _tips.Length; i++)
        {
            if (i == r)
            {
                _tips[i].SetActive(true);

                if (_tips[i].GetComponent<LoadingScreenTime>() != null)
                {
                    _loadingTime = _tips[i].GetComponent<LoadingScreenTime>().LoadingTime;
                }
                else
                {
                    _loadingTime = 5f;
                }
            }
            else
            {
                _tips[i].SetActive(false);
            }
        }

        usedImage = r;

        LoadingScreenManager.Instance.SetMinimumLoadingTime(_loadingTime);
    }

    public void HideImage()
    {
        if (usedImage >= 0)
        {
            _tips[usedImage].SetActive(false);
        }
    }
}
