/*
 * Each frame, projects this object onto a spline and samples the spline direction a fixed world
 * distance ahead and behind. It then tints its material red by the angle between the two
 * directions. When a follow target is set, it also keeps a fixed offset from that target.
 */
using UnityEngine;
using Dreamteck.Splines;

public class CurvatureCheck : MonoBehaviour {

    [SerializeField]
    private SplineComputer _spline;
    private double _length;
    [SerializeField]
    private float _precisionLength = 1;

    Vector3 _offset = Vector3.zero;
    Vector3 _tempVector = Vector3.zero;

    [SerializeField]
    private GameObject _followGameObject;

    Renderer _rnd;

    void Start()
    {
        _length = _spline.CalculateLength(0, 1);
        _rnd = GetComponent<Renderer>();
    }

	void Update ()
    {
        _tempVector = transform.position;
        double d = _spline.Project(_tempVector);

        // Dividing by the total length turns a world distance into a spline percent; for example,
        // 1 unit on a 200-unit spline gives an offset of 0.005.
        SplineResult _left = _spline.Evaluate(d + (_precisionLength / _length));
        SplineResult _right = _spline.Evaluate(d - (_precisionLength / _length));

        float angle = Vector3.Angle(_left.direction, _right.direction);

        // The angle is in degrees, so any bend over one degree puts the red channel above 1.
        _rnd.material.color = new Color(angle, 0, 0);

        if (_followGameObject != null)
        {
            // The offset is captured the first frame a target is present; an offset that is
            // exactly zero is captured again on every frame.
            if (_offset == Vector3.zero)
            {
                _offset = transform.position - _followGameObject.transform.position;

            }

            transform.position = _followGameObject.transform.position + _offset;
        }

	}
}
