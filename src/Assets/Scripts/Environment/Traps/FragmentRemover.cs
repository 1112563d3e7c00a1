using UnityEngine;

public class FragmentRemover : MonoBehaviour
{
    private float _timer;

    private bool _started;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // The countdown starts only after RemoveIn is called. At zero, the children are destroyed
        // first, then this object. RemoveIn(0) removes everything on the next frame.
        if(_started)
        {
            if(_timer <= 0)
            {
                foreach (Transform child in gameObject.transform)
                {
                    Destroy(child.gameObject);
                }
                Destroy(gameObject);
            }
            else
            {
                _timer -= Time.deltaTime;
            }
        }
       
    }

    public void RemoveIn(float time)
    {
        _timer = time;
        _started = true;
    }
}
