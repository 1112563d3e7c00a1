/*
 * Moves this object toward Target along the line from the target, shrinking the distance linearly
 * over FlyTime seconds, then destroys it.
 */
using UnityEngine;

public class OrbFlyToTarget : MonoBehaviour
{
    public Transform Target;
    public float FlyTime;

    private float _startDist;
    private float _eta;

    void Start ()
    {
        _startDist = Vector3.Distance(Target.position, transform.position);
        _eta = FlyTime;
	}
	
	void Update ()
    {
        // Example: FlyTime 2 and a start distance of 10 give a distance of 5 after 1 second; the
        // direction is re-read each frame, so a moving Target is followed.
        float Ratio = _eta / FlyTime;

        float CurrentDist = _startDist * Ratio;

        Vector3 Direction = transform.position - Target.position;

        transform.position = Target.position + Direction.normalized * CurrentDist;

        _eta -= Time.deltaTime;

        if (_eta < 0.0f)
        {
            Destroy(gameObject);
        }

    }
}
