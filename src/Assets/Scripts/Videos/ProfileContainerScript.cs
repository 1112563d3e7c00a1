/*
 * Holds four post-processing profiles set in the inspector and hands one out by index.
 */
using UnityEngine.PostProcessing;
using UnityEngine;

public class ProfileContainerScript : MonoBehaviour
{
    [SerializeField] private PostProcessingProfile _profile0;
    [SerializeField] private PostProcessingProfile _profile1;
    [SerializeField] private PostProcessingProfile _profile2;
    [SerializeField] private PostProcessingProfile _profile3;

    public PostProcessingProfile GetProfile(int i)
    {
        // Indices 0 to 3 map to the four fields, and any other value, negatives included, returns
        // null, so callers must check the result.
        switch (i)
        {
            case 0:
                return _profile0;

            case 1:
                return _profile1;

            case 2:
                return _profile2;

            case 3:
                return _profile3;

            default:
                return null;
        }
    }
}
