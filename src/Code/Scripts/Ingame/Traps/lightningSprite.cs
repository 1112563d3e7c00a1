using UnityEngine;

/// <summary>
/// Stretches itself between two objects each frame and destroys itself after _lifetime seconds,
/// whether or not both are set.
/// </summary>
public class lightningSprite : MonoBehaviour {
    [SerializeField]
    private float _lifetime = 4.0f;
    private GameObject _p1 = null;
    private GameObject _p2 = null;

	void Start () {
	}
	
	void Update () {
        // Unity's bool conversion treats destroyed objects as missing, so following stops if
        // either end is destroyed.
        if (_p1 && _p2)
        {
            Stretch(_p1.transform.position, _p2.transform.position);
        }

        _lifetime -= Time.deltaTime;
        if (_lifetime <= 0.0f)
        {
            Destroy(gameObject);
        }
    }

    void Stretch(Vector3 startPos, Vector3 endPos)
    {
        // calculate a vector in the direction from start to end
        Vector3 dir = endPos - startPos;

        // a vector halfway between start and end
        // this is our position, since unity spawns objects in the middle
        // of their mesh. So if we divide by 2 we should make it spawn exactly
        // in between those two vectors
        Vector3 newPos = startPos + (dir / 2);

        // set the position
        transform.position = newPos;

        float distance = dir.magnitude;

        // Z scale is a tenth of the distance; e.g. ends 30 units apart give a Z scale of 3.
        transform.localScale = new Vector3(0.5f, 0.5f, distance / 10);

        // LookAt turns local Z toward the end, so the stretched axis lies along the segment.
        transform.LookAt(endPos);
    }

    public void SetPositions(GameObject p1, GameObject p2)
    {
        _p1 = p1;
        _p2 = p2;
    }
}
