using UnityEngine;

//on a loading screen tip: how long the loading screen shows at least while this tip is shown
public class LoadingScreenTime : MonoBehaviour
{
    public float LoadingTime = 5f;
}
